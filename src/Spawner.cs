using UnityEngine;

[System.Serializable]
public class Spawner : MonoBehaviour {

	private bool contact;
	public CommonArray spawnedItems;
	public SpawnItem[] spawnItems;
	
	// Min dist
	public float range;

	public void Start () {
		// The distance is checked every 2 seconds, not every frame.
		InvokeRepeating("CS", 2, 2);
	}
	
	// Core
	public void CS () {
		if (Player.code) {
			var dist = Vector3.Distance(Player.code.transform.position, transform.position);
			// Distance changes
			if (!contact) {
				if (dist < range) {
					contact = true;
					GenerateItems();
				}
			} else {
				// Clearing waits until the player is past 1.2 × range, so a player at the edge
				// does not cause repeated spawns. With range 100, items spawn under 100 and clear
				// beyond 120.
				if (dist > range * 1.2f) {
					// Common actions
					contact=false;
					foreach (Transform t in spawnedItems.items) {
						Destroy(t.gameObject);
					}
					spawnedItems.ClearItems();
				}
			}
		}
	}
	
	public void GenerateItems() {
		Transform sp;
		foreach (SpawnItem i in spawnItems) {
			if (i != null) {
				// Entries without an item, or with cd above zero, are skipped.
				if (i.item && i.cd <= 0) {
					sp = Utility.Instantiate(i.item);
					sp.position = i.sp.position;
					spawnedItems.AddItem(sp);
				}
			}
		}
	}

}

[System.Serializable]
public class SpawnItem {
	
	public Transform item;
	public Transform sp;
	public int cd;

}
