/*
 * Spawns random items around itself while the player is near and clears them when the player
 * leaves. A check every two seconds starts spawning inside range and, beyond 1.2 × range, destroys
 * the spawned items and restores the stock. While in contact, one random item appears every half
 * second until the stock runs out. Each item is then moved to a random point within range that
 * lies over 30 units from the player.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class RandomItemSpawner : MonoBehaviour {
	
	public Transform[] possibleItems;
	public CommonArray spawnedItems;
	public float range;
	
	public int amount;
	public int maxAmount;
	
	bool contact;
	
	//Start
	public virtual void Start(){
		
		// A maxAmount of zero picks a stock from 5 to 19, because integer Range excludes its upper
		// bound.
		if(maxAmount == 0)
			maxAmount = UnityEngine.Random.Range(5, 20);
			
		amount = maxAmount;
		
		InvokeRepeating("CS", 2, 2);
		
	}
	
	//Draw
	public virtual void OnDrawGizmos(){
		
		Gizmos.color = Color.green;
		Gizmos.DrawWireSphere(transform.position, range);
		
	}
	
	//CS
	public virtual void CS(){
		
		if(Player.code){
			
			var distance = Vector3.Distance(Player.code.transform.position, transform.position);
			
			if(!contact){
						
				if(distance < range){
					
					contact = true;
					StartCoroutine(GenerateItems());
					
				}
								
			}else{
				
				// With a range of 50, spawning starts under 50 units and clearing happens only
				// past 60, so distances in between change nothing.
				if(distance > range * 1.2f){
					
					contact = false;
					
					foreach(var item in spawnedItems.items)
						GameObject.Destroy(item.gameObject);
					
					amount = maxAmount;
					spawnedItems.ClearItems();
					
				}
				
			}
			
		}
		
	}

	//Generate items 
	public virtual IEnumerator GenerateItems(){
		
		while(contact){

			if(possibleItems.Length > 0 && amount > 0){
				
				var item = possibleItems[UnityEngine.Random.Range(0, possibleItems.Length)];
				
				if(item){
					
					item = Utility.Instantiate(item) as Transform;
					item.parent = transform;
					item.localPosition = Vector3.zero;
					
					spawnedItems.AddItem(item);
					amount --;
					
					StartCoroutine(SetPosition(item));
					
				}
				
			}
			
			yield return new WaitForSeconds(0.5f);
			
		}
		
	}
	
	//Set position
	public virtual IEnumerator SetPosition(Transform item){
		
		var pos = new Vector3();

				pos = item.position + new Vector3(UnityEngine.Random.Range(-range, range), 0, UnityEngine.Random.Range(-range, range));
				
				// A point within 30 units of the player is rejected, and a new random point is
				// tried after 0.1 seconds.
				if(Vector3.Distance(Player.code.transform.position, pos) > 30){
			
				pos.y += 2000;
			
				pos = TerrainControl.code.GetPointOnMap(pos);
				
				item.position = pos;	
		
		}else{
			
			yield return new WaitForSeconds(0.1f);
			StartCoroutine(SetPosition(item));
			
		}
		
	}
}
