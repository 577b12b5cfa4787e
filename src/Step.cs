/*
 * Reports a quest step's progress and description from a ConquerTerritory on the same object,
 * otherwise from an EliminateFaction. With neither component, progress is 0 and the description is
 * null. Quest polls GetProgress to decide completion.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class Step : MonoBehaviour {
	
	public virtual int GetProgress () {
		
		if((ConquerTerritory)GetComponent(typeof(ConquerTerritory)))
			return ((ConquerTerritory)GetComponent(typeof(ConquerTerritory))).GetProgress();
		else if((EliminateFaction)GetComponent(typeof(EliminateFaction)))
			return ((EliminateFaction)GetComponent(typeof(EliminateFaction))).GetProgress();
		
		return 0;
		
	}
	
	public virtual String GetDescription () {

		if((ConquerTerritory)GetComponent(typeof(ConquerTerritory)))
			return ((ConquerTerritory)GetComponent(typeof(ConquerTerritory))).GetDescription();
		else if((EliminateFaction)GetComponent(typeof(EliminateFaction)))
			return ((EliminateFaction)GetComponent(typeof(EliminateFaction))).GetDescription();
		
		return null;
		
	}
}
