/// <summary>
/// The static code field holds the first instance to awake; later instances are ignored.
/// </summary>
[System.Serializable]
public class ArmyGenGroup : UnityEngine.MonoBehaviour {
    [System.NonSerialized]
    public static ArmyGenGroup code;
    public virtual void Awake() {
        if (!(bool) code) code = this;
    }
}
