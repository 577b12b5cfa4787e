/*
 * Once a second, checks whether the player is within dist of this object; a zero dist becomes 1.
 */
using UnityEngine;

[System.Serializable]
public class DistanceTrigger : MonoBehaviour {

	public float dist;

	public void Start() {
		if(dist == 0)
			dist = 1;
		InvokeRepeating("CS",1,1);
	}

	public void CS() {
		if(Player.code) {
			if(Vector3.Distance(Player.code.transform.position, transform.position) < dist) {
			}
		}
	}

	public void Main() {

	}

}
