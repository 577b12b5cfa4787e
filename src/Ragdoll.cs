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

	/// <summary>
	/// Poses each bone like the dying character's bone of the same name, so the body falls from
	/// where the character stood.
	/// </summary>
	public virtual void Die(Character character){
		Transform[] characterBones = character.GetComponentsInChildren<Transform>();
		foreach(Transform bone in bones){
			if(!bone) continue;
			foreach(Transform characterBone in characterBones){
				if(characterBone.name == bone.name){
					bone.position = characterBone.position;
					bone.rotation = characterBone.rotation;
					break;
				}
			}
		}
	}
}
