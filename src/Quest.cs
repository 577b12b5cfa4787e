/*
 * Runs a quest made of child objects that carry a Step. After one frame it polls each second until
 * the loaded level isn't "Desktop", then accepts the quest if it was already marked active.
 * Accepting lists the quest and checks every five seconds. Once every step reports at least 100,
 * Complete removes the quest, shows a hint and, for a winning quest, opens the result screen.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityScript.Lang;

[System.Serializable]
public class Quest : MonoBehaviour {
	
	public bool isWinner; 
	public String questName;
	public bool isActive;
	public bool isCompleted;
	public Transform[] subQuests; 

	//Register all quests on start
	public virtual void Start(){
		
		var quests = new UnityScript.Lang.Array();
		
		foreach(Transform subQuest in transform)
			if(subQuest && subQuest.GetComponent(typeof(Step)) as Step){
				
				quests.Add(subQuest);
				
			}
			
		subQuests = (Transform[])quests.ToBuiltin(typeof(Transform));
		quests = null;
			
		StartCoroutine(Initiate());
		
	}
	
	//Start checking after one frame
	public virtual IEnumerator Initiate(){
		
		//Wait one frame
		yield return null;
		
		InvokeRepeating("WaitForStart", 1, 1);
		
	}
	
	//Wait if it is in combat to start
	public virtual void WaitForStart(){
		
		if(Application.loadedLevelName != "Desktop"){
			
			if(isActive)
				Accept();
				
			CancelInvoke("WaitForStart");
			
		}
		
	}
	
	//Accept quest
	public virtual void Accept(){
		
		// The hint, the five-second check and the active flag follow only when
		// AddItemDifferentObject returns true.
		if(UIData.code.activeQuests.AddItemDifferentObject(transform)){
			
			UICombat.code.AddCornerHint("New Quest", 3);
			InvokeRepeating("CS5", 5, 5);
			isActive = true;
			
		}
		
	}
	
	//Complete quest
	public virtual void Complete(){
		
		// isCompleted stops the removal, hint and result screen from repeating.
		if(!isCompleted){
			
			UIData.code.activeQuests.RemoveItem(transform);
			UICombat.code.AddCornerHint("Quest Complete", 3);
			
			CancelInvoke("CS5");
			isCompleted = true;
			
			if(isWinner)
				UIGameResult.code.gameObject.SetActive(true);
			
		}
		
	}
	
	//CS
	public virtual void CS5(){
		
		var isDone = true;
		
		foreach(var subQuest in subQuests)
			if((subQuest && subQuest.GetComponent(typeof(Step)) as Step) && (subQuest.GetComponent(typeof(Step)) as Step).GetProgress() < 100)
				isDone = false;
				
		if(isDone)
			Complete();
		
	}
}
