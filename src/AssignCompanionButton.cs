/// <summary>
/// Declares an empty serializable component with no fields or behaviour.
/// </summary>
[System.Serializable]
public class AssignCompanionButton : UnityEngine.MonoBehaviour {
}
