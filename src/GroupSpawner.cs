/*
 * Scatters a random number of randomly chosen prefabs around the spawner one frame after start.
 * Each copy gets a random horizontal offset within unitDist and a random yaw.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class GroupSpawner : MonoBehaviour {	

	public Transform[] possibleItems;
	public float unitDist;
	public int amount;
	public int rangeMin;
	public int rangeMax;

	public void Start(){
		// Random.Range on ints excludes the maximum, so rangeMin 2 and rangeMax 5 gives 2, 3 or 4;
		// a zero result falls back to 5 to 9.
		if(rangeMax!=0)
		amount=Random.Range(rangeMin,rangeMax);
		if(amount==0)
			amount=Random.Range(5,10);
		StartCoroutine(Initiate());
	}

	public IEnumerator Initiate(){
		yield return null;
		GenerateItems();
	}

	public virtual void GenerateItems (){
		Vector3 pos=new Vector3();

		for (int i = 0; i < amount; i++) {
			if(possibleItems.Length > 0){
				Transform selectedItem = possibleItems[Random.Range(0,possibleItems.Length)];
				
				if(selectedItem){
					selectedItem = Utility.Instantiate(selectedItem);

					selectedItem.parent = transform;
					selectedItem.localPosition = Vector3.zero;

					// The copy sits at the spawner's position, is offset and raised 2000 units,
					// and GetPointOnMap's result becomes its final position.
					pos = selectedItem.position + new Vector3(Random.Range(-unitDist, unitDist), 2000, Random.Range(-unitDist, unitDist));
					
					pos = TerrainControl.code.GetPointOnMap(pos);

					int randRotY = Random.Range (0, 360);
					Vector3 temp = selectedItem.localEulerAngles;
					temp.y = randRotY;
					selectedItem.localEulerAngles = temp;

					selectedItem.position = pos;
				}
			}

		}
	}
	
}
