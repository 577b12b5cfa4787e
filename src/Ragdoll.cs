using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using System;

[Serializable]
public class Ragdoll : MonoBehaviour {
	
	public Transform pelvis;
	public Transform[] bones;
	
	public virtual void Start(){

	}
}
