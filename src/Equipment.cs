/*
 * Holds armor, camouflage and health values for a piece of equipment.
 */
using UnityEngine;

[System.Serializable]
public class Equipment : MonoBehaviour {

	public int armor;
	public int camouflage;
	public int health;

	public void Start () {
	}

	public void Main() {

	}

}
