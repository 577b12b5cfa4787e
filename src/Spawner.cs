/*
 * Spawns its configured items when the player comes within range and destroys them once the player
 * moves away, checking the distance every 2 seconds.
 */
using UnityEngine;

[System.Serializable]
public class Spawner : MonoBehaviour {

	private bool contact;
	public CommonArray spawnedItems;
	public SpawnItem[] spawnItems;
	
	// Min dist
	public float range;

	public void Start () {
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
				// Clearing needs 1.2 times the range, so with range 100 items appear under 100
				// units and are removed only past 120. The gap keeps a player at the edge from
				// spawning them again on every check.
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
		Transform spawned;
		foreach (SpawnItem entry in spawnItems) {
			if (entry != null) {
				// Only entries with an item set and a cd of zero or less are spawned. Each one is
				// placed at its sp position and tracked for later removal.
				if (entry.item && entry.cd <= 0) {
					spawned = Utility.Instantiate(entry.item);
					spawned.position = entry.sp.position;
					spawnedItems.AddItem(spawned);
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
