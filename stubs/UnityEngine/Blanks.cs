// Stand-in for the art and the scene slots that the engine's scene files would fill: every unset
// reference to an engine object gets a blank object of that type (a scene whose slots hold blank
// art). The start and the tests use it on what they build.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Blanks
    {
        /// <summary>Fills the unset engine references of every component under root. Blank scene
        /// objects become children of the component's object; with assets set they are assets.
        /// Transform slots are filled only where asked (a screen's holders and prefabs): elsewhere
        /// they hold what the game equips or picks, which a scene leaves empty.</summary>
        public static void Fill(GameObject root, bool assets = false, bool transforms = false)
        {
            foreach (var c in root.GetComponentsInChildren<Component>(true))
                if (c.GetType().Assembly != typeof(Blanks).Assembly || c is UI.UIBehaviour)
                    FillObject(c, c.gameObject, assets, transforms, 0);
        }

        /// <summary>Fields that hold what the game picks at run time (a selection, the current
        /// target, the last place...), which a scene leaves empty.</summary>
        static readonly string[] stateNames = { "selected", "cur", "target", "dragging", "hover", "last", "temp", "prev", "next" };

        static void FillObject(object obj, GameObject holder, bool assets, bool transforms, int depth)
        {
            if (depth > 4) return;
            foreach (var f in Host.SerializedFields(obj.GetType()))
            {
                if (stateNames.Any(n => f.Name.StartsWith(n) || f.Name.StartsWith("_" + n))) continue;
                if (!transforms && typeof(Transform).IsAssignableFrom(f.FieldType)) continue;
                var v = f.GetValue(obj);
                var t = f.FieldType;
                if (v == null || (v is Object o && !o))
                {
                    var blank = Make(t, f.Name, holder, assets);
                    if (blank != null) f.SetValue(obj, blank);
                }
                else if (!(v is Object) && !(v is string) && !(v is IEnumerable) && t.IsClass && t.IsDefined(typeof(SerializableAttribute), false))
                    FillObject(v, holder, assets, transforms, depth + 1);
            }
        }

        /// <summary>A blank engine object of the given type, or null for the game's own types.</summary>
        public static object Make(Type t, string name, GameObject holder, bool assets = false)
        {
            if (!typeof(Object).IsAssignableFrom(t) || t.Assembly != typeof(Blanks).Assembly || t == typeof(Object)) return null;
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                var go = new GameObject(name, t == typeof(RectTransform) ? typeof(RectTransform) : typeof(Transform));
                if (holder != null && !holder.isAsset && !assets) go.transform.SetParent(holder.transform, false);
                Object result = go;
                if (t == typeof(Transform) || t == typeof(RectTransform) || t == typeof(GameObject) || t.Namespace == "UnityEngine.UI")
                {
                    // a blank slot is a blank widget: its image, text, button and mesh hold their values
                    foreach (var w in new[] { typeof(UI.RawImage), typeof(UI.Image), typeof(UI.Text), typeof(UI.Button), typeof(MeshRenderer) })
                        if (w != t) go.AddComponent(w);
                }
                if (t == typeof(Transform) || t == typeof(RectTransform)) result = go.transform;
                else if (typeof(Component).IsAssignableFrom(t))
                {
                    var ct = t.IsAbstract ? (t == typeof(Collider) ? typeof(BoxCollider) : null) : t;
                    if (ct == null) { Host.DestroyNow(go); return null; }
                    var comp = go.AddComponent(ct);
                    if (comp is Collider col) col.enabled = false;
                    result = comp;
                }
                if (assets || holder != null && holder.isAsset) Host.MakeAsset(go);
                return result;
            }
            if (t.IsAbstract) return null;
            var blank = (Object)Activator.CreateInstance(t, true);
            blank.name = name;
            return blank;
        }
    }
}
