/*
 * Screen for moving squads between the player's party and a settlement garrison. ShowGarrison
 * rebuilds both lists of SquadMemberButton entries from the two armies' squad containers. A click
 * calls ButtonSelectSquad, which moves the squad to the other side if capacity allows and then
 * rebuilds the screen. The garrison army is kept in a field between these calls, so ShowGarrison
 * must run before any selection.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

[System.Serializable]
public class UIGarrison : MonoBehaviour 
{
	static public 	UIGarrison 		code;
	public 			Transform 		partySquadsGroup;
	public 			Transform		 garrisonSquadsGroup;
	public 			Transform 		selectedSquad;
	private			Squad			_Squad;
	private			Army			garrisonArmy;
	public			Text			title;
	public			Text			titleParty;
	
	public void Awake()
	{
		if(!code)
		{
			code = this;
			StartCoroutine(Initiate());
			
			// Clears any buttons placed in the groups in the scene before the first ShowGarrison.
			foreach (Transform child in partySquadsGroup)
			{
				if (child)
				{
					Destroy(child.gameObject);
				}
			}
			
			foreach (Transform child in garrisonSquadsGroup)
			{
				if (child)
				{
					Destroy(child.gameObject);
				}
			}
		}
	}
	
	public IEnumerator Initiate()
	{
		yield return null;
		this.gameObject.SetActive(false);
	}
	
	public void OnEnable()
	{
		if (RM.code)
			Cursor.SetCursor(RM.code.cursorNormal, Vector2.zero, CursorMode.Auto);
	}
	
	public void ShowGarrison(Army army)
	{
		if(MapAgent.code)
		{
			this.gameObject.SetActive(true);
			UITown.code.gameObject.SetActive(false);
			garrisonArmy = army;
			
			Transform child = null;
			
			title.text = army.name + " Garrison";
			// Shows units left against MapAgent's population cap, e.g. "Party: 40/50".
			titleParty.text = "Party: " + MapAgent.code.GetComponent<Army>().GetUnitsLeft() + "/" + MapAgent.code.GetPopulationCap();
			
			foreach (Transform _child in partySquadsGroup)
			{
				if (_child)
				{
					Destroy(_child.gameObject);
				}
			}
			
			foreach (Transform _child in garrisonSquadsGroup)
			{
				if (_child)
				{
					Destroy(_child.gameObject);
				}
			}
			
			// Both containers are arranged before buttons are built from their items; empty slots
			// are skipped.
			MapAgent.code.GetComponent<Army>().squads.ArrangeItems();
			army.squads.ArrangeItems();
			
			foreach (Transform _squad in MapAgent.code.GetComponent<Army>().squads.items)
			{
				if (_squad)
				{
					child = GameObject.Instantiate(RM.code.squadButton, this.transform.position, Quaternion.identity);
					child.GetComponent<SquadMemberButton>().Initiate(_squad);
					child.parent = partySquadsGroup;
					child.localScale = Vector3.one;
				}
			}
			
			foreach (Transform _squad in army.squads.items)
			{
				if (_squad)
				{
					child = GameObject.Instantiate(RM.code.squadButton, this.transform.position, Quaternion.identity);
					child.GetComponent<SquadMemberButton>().Initiate(_squad);
					child.parent = garrisonSquadsGroup;
					child.localScale = Vector3.one;
				}
			}
		}
	}
	
	public void ButtonSelectSquad(Transform squad)
	{
		// A squad found in the garrison moves to the party; any other squad moves to the garrison.
		// For example, 40 units left plus a 12-unit squad gives 52, which is refused against a cap
		// of 50.
		if (garrisonArmy.squads.CheckItem(squad))
		{
			if (MapAgent.code.GetComponent<Army>().GetUnitsLeft() + squad.GetComponent<Squad>().originalUnits.Length <= MapAgent.code.GetPopulationCap())
			{
				garrisonArmy.squads.RemoveItem(squad);
				MapAgent.code.GetComponent<Army>().squads.AddItem(squad);
				// Only squads joining the party change faction.
				squad.GetComponent<Squad>().SetFaction(FactionIndex.player);
				squad.GetComponent<Squad>().army = MapAgent.code.GetComponent<Army>();
				squad.parent = MapAgent.code.transform;
			}
			else
				UICombat.code.AddPrompt("You cannot take more squads!");
		}
		else
		{
			// A garrison holds at most 100 units: 95 plus a 6-unit squad gives 101 and is refused.
			if (garrisonArmy.GetUnitsLeft() + squad.GetComponent<Squad>().originalUnits.Length <= 100)
			{
				garrisonArmy.squads.AddItem(squad);
				MapAgent.code.GetComponent<Army>().squads.RemoveItem(squad);
				squad.GetComponent<Squad>().army = garrisonArmy;
				squad.parent = garrisonArmy.transform;
			}
			else
				UICombat.code.AddPrompt("Settlement cannot hold more garrison!");
		}
		
		ShowGarrison(garrisonArmy);
	}

	public void OnDisable()
	{
		// Returns to the town panel only when the current location is a Location in the World
		// scene.
		if (MapAgent.code && MapAgent.code.curLocation && MapAgent.code.curLocation.GetComponent<Location>() && Application.loadedLevelName == "World")
			UITown.code.gameObject.SetActive(true);
	}
}
