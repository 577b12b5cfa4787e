/*
 * On click, opens the quest in UIData if one is set, and also the faction if one is set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityScript.Lang;

[System.Serializable]
public class QuestButton : MonoBehaviour {
	
	public Text text;
	public Quest quest;
	public Faction faction;
	
	//Open quest
	public virtual void Clicked(){
		
		if(quest)
			UIData.code.ShowQuest(quest);
		
		if(faction)
			UIData.code.ShowFaction(faction);
				
	}
}
