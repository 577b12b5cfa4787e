/*
 * Puts the point on Unity's Ignore Raycast layer, then one frame later hides its mesh, if present,
 * and makes its collider non-trigger.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class EVPoint : MonoBehaviour {
	public bool init;

	public void Start () {
		gameObject.layer = 2;
		StartCoroutine(Initiate());
	}

	public IEnumerator Initiate() {
		yield return null;
		if(GetComponent(typeof(MeshRenderer))) {
			((MeshRenderer) GetComponent(typeof(MeshRenderer))).enabled = false;
		}
		((Collider) GetComponent(typeof(Collider))).isTrigger = false;
	}

	public void Main() {

	}

}
