// Namespaces that src/ names with `using`, with the little that it takes from them.
namespace UnityEngine.Serialization
{
    [System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = true)]
    public class FormerlySerializedAsAttribute : System.Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}

namespace UnityEngine.Rendering
{
    /// <summary>src names this namespace with `using`; a namespace stands only with a type in it.</summary>
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}
