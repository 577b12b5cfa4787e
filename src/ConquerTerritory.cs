/*
 * Measures a capture objective as the percentage of world locations whose Army belongs to the
 * player, compared against either all locations or a set target number. It also builds the
 * objective text with that percentage appended, and Step forwards its progress and description
 * queries here.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class ConquerTerritory : MonoBehaviour {
	
	public bool captureAll;
	public int captureNumbers;
	public CommonArray territories;
	
	//When created
	public virtual void Start(){
		
		
	}	
	
	//Get progress 
	public virtual int GetProgress(){
		
		var count = 0;
		var held = 0;
		
		if(captureAll)
			count = Global.code.locations.items.Length;
		else if(captureNumbers != 0)
			count = captureNumbers;
		
		foreach(var area in Global.code.locations.items)
			if((area.GetComponent(typeof(Army)) as Army).factionIndex == FactionIndex.player)
				held ++;
			
		// Example: a target of 5 towns with 2 held gives 2/5 × 100 = 40, and the int cast
		// truncates the result. Holding more than a numeric target gives values above 100.
		return (int)(((held * 1f) / (count * 1f)) * 1f * 100);
		
	}
	
	//Description 
	public virtual String GetDescription () {
		
		if(captureAll)
			return "Hold all towns in the world. (" + GetProgress() + "% Complete)";
			
		if(captureNumbers != 0){
			
			return "Hold " + captureNumbers + " towns. (" + GetProgress() + "% Complete)";
			
		}else
			return null;
		
	}
}
