/*
 * Publishes the latest enabled deployment zone as code, puts it on layer 16, and snaps it to the
 * map surface one frame after enabling and then once a second.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class DeploymentZone : MonoBehaviour {

	public static DeploymentZone code;

	public void OnEnable() {
		StartCoroutine(Initiate());
		gameObject.layer = 16;
	}

	public IEnumerator Initiate() {
		yield return null;
		code = this;
		InvokeRepeating("CS",1,1);
		transform.position = TerrainControl.code.GetPointOnMap(transform.position);	
	}

	public void CS () {
		transform.position = TerrainControl.code.GetPointOnMap(transform.position);	
	}

	public void Main() {

	}

}
