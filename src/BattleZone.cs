/// <summary>
/// Awake always overwrites code with this instance, then calls the empty Initiate.
/// </summary>
[System.Serializable]
public class BattleZone : UnityEngine.MonoBehaviour {
    [System.NonSerialized]
    public static BattleZone code;
    public virtual void Awake() {
        code = this;
        Initiate();
    }
    public virtual void Initiate() {
    }
}
