/*
 * Carries one hit's damage points, piercing value and source Transform.
 */
using UnityEngine;

[System.Serializable]
public class Damage{
	public float pd;
	public float piercing;
	public Transform source;

	public Damage(float _pd, float _piercing, Transform _source){
		pd=_pd;
		piercing=_piercing;
		source=_source;
	}
}
