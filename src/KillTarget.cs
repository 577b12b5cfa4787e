/*
 * After Do, checks every two seconds whether all targets are tagged "D"; once they are, it sends
 * NextStep to the parent and stops checking.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class KillTarget : MonoBehaviour {
	
	public CommonArray targets;
	
	//Do
	public virtual void Do(){
		
		InvokeRepeating("CS", 2, 2);
		
	}
	
	//Check status
	public virtual void CS(){
		
		var isDone = true; 

		foreach(var target in targets.items)
			if(target.tag != "D"){
				
				isDone = false;
				break; 
				
			}
		
		if(isDone){
			
			transform.parent.SendMessage("NextStep");
			CancelInvoke("CS");
			
		}
		
	}
}
