/// <summary>
/// Once a second, while MapAgent.code exists and amount is positive, spawns a random item from
/// possibleItems under this transform, records it in spawnedItems and decrements amount. A
/// coroutine then moves each item to a random x and z offset from the spawner, retrying every 0.1
/// seconds while that point is within 50 units of MapAgent.code, and places it via
/// TerrainControl.code.GetPointOnMap. DestroyArmies destroys every tracked item and refills amount
/// from maxAmount.
/// </summary>
[System.Serializable]
public class ArmySpawner : UnityEngine.MonoBehaviour {
    public UnityEngine.Transform[] possibleItems;
    public CommonArray spawnedItems;
    public float range;
    public int amount;
    public int maxAmount;
    private int originalAmount;
    private int regenCD;
    private bool contact;
    public virtual void Start() {
        // A zero maxAmount gets a random value from 5 to 14, because the int overload of Range
        // excludes its upper bound.
        if (maxAmount == 0) maxAmount = UnityEngine.Random.Range(5, 15);
        amount = maxAmount;
        originalAmount = maxAmount;
        InvokeRepeating("CS", 1, 1);
    }
    private void CS() {
        if (MapAgent.code && UnityScript.Lang.Extensions.get_length(possibleItems) > 0 && amount > 0) {
            UnityEngine.Transform item = possibleItems[UnityEngine.Random.Range(0, UnityScript.Lang.Extensions.get_length(possibleItems))];
            if (item) {
                item = Utility.Instantiate(item);
                item.parent = this.transform;
                item.localPosition = UnityEngine.Vector3.zero;
                spawnedItems.AddItem(item);
                amount--;
                StartCoroutine(this.SetPosition(item));
            }
        }
    }
    public virtual void DestroyArmies() {
        spawnedItems.ArrangeItems();
        foreach (UnityEngine.Transform item in spawnedItems.items) {
            if (item) UnityEngine.Object.Destroy(item.gameObject);
        }
        amount = maxAmount;
        spawnedItems.ClearItems();
    }
    private System.Collections.IEnumerator SetPosition(UnityEngine.Transform item) {
        UnityEngine.Vector3 pos;
        // With range 10, each offset falls between -6 and 6.
        pos = item.position + new UnityEngine.Vector3(UnityEngine.Random.Range(-range * 0.6f, range * 0.6f), 0, UnityEngine.Random.Range(-range * 0.6f, range * 0.6f));
        if (!(UnityEngine.Vector3.Distance(MapAgent.code.transform.position, pos) <= 50)) {
            pos = TerrainControl.code.GetPointOnMap(pos);
            item.position = pos;
        } else {
            yield return new UnityEngine.WaitForSeconds(0.1f);
            StartCoroutine(SetPosition(item));
        }
    }
    private void OnDrawGizmos() {
        UnityEngine.Gizmos.color = UnityEngine.Color.magenta;
        UnityEngine.Gizmos.DrawWireSphere(this.transform.position, range);
    }
}
