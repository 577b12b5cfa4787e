/// <summary>
/// Once a second, casts a ray down from 2000 units above the object and moves the object to the
/// first hit on the layer mask.
/// </summary>
[System.Serializable]
public class AutoSnapToTerrain : UnityEngine.MonoBehaviour {
    public virtual void Start() => InvokeRepeating("CS", 0, 1);
    public virtual void CS() {
        UnityEngine.Vector3 rayStart = this.transform.position + new UnityEngine.Vector3(0, 2000, 0);
        int layerMask = 1024;
        UnityEngine.RaycastHit hit;
        hit = new UnityEngine.RaycastHit();
        if (UnityEngine.Physics.Raycast(rayStart, UnityEngine.Vector3.down, out hit, 100000, layerMask)) this.transform.position = hit.point;
    }
}
