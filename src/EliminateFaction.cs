/*
 * Tracks an elimination objective, where a faction counts as eliminated once its total units drop
 * to ten or fewer. Progress is the eliminated share as a percentage, and the description names
 * each listed faction.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class EliminateFaction : MonoBehaviour {
	
	public CommonArray factions;
	
	//Get progress 
	public virtual int GetProgress(){
		
		var eliminated = 0;
		
		foreach(var faction in factions.items)
			if((faction.GetComponent(typeof(Faction)) as Faction).GetTotalUnits() <= 10)
				eliminated ++;
			
		return (int)(((eliminated * 1f) / (factions.items.Length * 1f)) * 1f * 100);
		
	}
	
	//Description 
	public virtual String GetDescription () {
		
		// C# concatenation treats a null string as empty, so the first faction's text starts the
		// result.
		String result = null;

		foreach(var faction in factions.items)
			result += "Eliminate " + (faction.GetComponent(typeof(Faction)) as Faction).GetName() + ". ";

		result += " (" + GetProgress() + "% Complete)";
		
		return result;
		
	}
}
