/*
 * Sizes and places a defend zone one frame after start, then registers it with the global list.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class DefendZone : MonoBehaviour {

	public float radius;

	public void Start() {
		// Integer overload, so radius is a whole number from 130 to 249.
		radius = Random.Range(130,250);
		StartCoroutine(Initiate());
	}

	public IEnumerator Initiate() {
		yield return null;
		transform.localScale = new Vector3(radius, radius, radius);
		transform.position = TerrainControl.code.GetPointOnMap(transform.position);
		Global.code.defendZones.AddItem(transform);
	}

	public void Main() {

	}

}
