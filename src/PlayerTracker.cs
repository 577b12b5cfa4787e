/*
 * Follows a target by easing toward its position each frame, moves itself under Global one frame
 * after starting, and destroys itself once the target no longer exists.
 */
using System;
using UnityEngine;
using System.Collections;

[System.Serializable]
public class PlayerTracker : MonoBehaviour {
	
	public Transform target;
	
	//Start
	public virtual void Start(){
		
		StartCoroutine(Initiate());	
		
	}
	
	//Attach to the global object
	public virtual IEnumerator Initiate(){
		
		//Wait one frame
		yield return null;
		
		transform.parent = Global.code.transform;
		
	}
	
	//Update
	public virtual void Update(){
		
		if(!target)
			GameObject.Destroy(gameObject);
		
		if(target)
			transform.position = Vector3.Lerp(transform.position, target.position, Time.deltaTime * 6);
		
	}
}
