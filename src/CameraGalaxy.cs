/// <summary>
/// Each physics step eases this object's y, then x, toward target, and z stays unchanged.
/// </summary>
[System.Serializable]
public class CameraGalaxy : UnityEngine.MonoBehaviour {
    public UnityEngine.Transform target;
    public virtual void Start() {
    }
    public virtual void FixedUpdate() {
        // At a 0.02 second step, deltaTime times 3 closes 6 percent of the remaining y gap; x uses
        // 2, so 4 percent.
        float y1 = UnityEngine.Mathf.Lerp(this.transform.position.y, target.position.y, UnityEngine.Time.deltaTime * 3);
        UnityEngine.Vector3 v1 = this.transform.position;
        v1.y = y1;
        this.transform.position = v1;
        float x1 = UnityEngine.Mathf.Lerp(this.transform.position.x, target.position.x, UnityEngine.Time.deltaTime * 2);
        UnityEngine.Vector3 v3 = this.transform.position;
        v3.x = x1;
        this.transform.position = v3;
    }
}
