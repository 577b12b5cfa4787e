/*
 * Faction and character creation, run after the game-mode screen. Enabling it shows the faction
 * panel and rebuilds one button per flag texture in RM.code.flags. FlagButtonClicked and the name
 * inputs fill the fields that FinishFactionCreation checks before it shows the character panel.
 * FinishCharacterCreation writes the choices into the player's faction and MapAgent, marks the
 * game started and closes the panel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class UIGovernment : MonoBehaviour 
{
	public		Transform		flagButtonPref;
	public		Transform		flagButtonGroup;
	public 		RawImage 		flagDisplay;
	public		string			playerGuildName;
	public 		Texture2D 		playerGuildIcon;
	public		string			playerName;
	public		GameObject		panelFactionCreation;
	public		GameObject		panelCharacterCreation;
	public 		bool 			female;
	
	
	static public UIGovernment code;
	
	public void Awake()
	{
		if (!code) code = this;
	}
	
	public void Start() => this.gameObject.SetActive(false);

	public void OnEnable()
	{
		if (RM.code)
		{
			Cursor.SetCursor(RM.code.cursorNormal, Vector2.zero, CursorMode.Auto);
			panelFactionCreation.SetActive(true);
			panelCharacterCreation.SetActive(false);
			
			// Old flag buttons are destroyed before new ones are spawned, so reopening the panel
			// does not duplicate them.
			foreach (Transform _child in flagButtonGroup)
			{
				if (_child)
				{
					Destroy(_child.gameObject);
				}
			}
			
			Transform _spawn;
			
			foreach(Texture2D flag in RM.code.flags)
			{
				_spawn = Utility.Instantiate(flagButtonPref);
				_spawn.SetParent(flagButtonGroup);
				_spawn.localScale = Vector3.one;
				_spawn.GetComponent<RawImage>().texture = flag;
			}
		}
	}
	
	public void FinishFactionCreation()
	{
		// Needs both a logo and a non-empty name. When both are missing, the name prompt is the
		// one shown.
		if (playerGuildIcon && playerGuildName != null && playerGuildName != "")
		{
			panelFactionCreation.SetActive(false);
			panelCharacterCreation.SetActive(true);
		}
		else if (playerGuildName == null || playerGuildName == "")
			UICombat.code.AddPrompt("You need a name for your faction.");
		else if (!playerGuildIcon)
			UICombat.code.AddPrompt("Please choose a logo.");
	}
	
	public void FinishCharacterCreation()
	{
		if (playerName != null && playerName != "")
		{
			UIParty.code.gameObject.SetActive(false);
			UIInventory.code.gameObject.SetActive(false);
			UIData.code.gameObject.SetActive(false);
			UITrading.code.gameObject.SetActive(false);
			
			Global.code.GetFactionByIndex(FactionIndex.player).icon = playerGuildIcon;
			Global.code.GetFactionByIndex(FactionIndex.player).SetName(playerGuildName);
			Global.code.GetFactionByIndex(FactionIndex.player).dontShowOnPDA = false;
			// Alpha 1 makes the fader image fully opaque while keeping its colour.
			Fader.code.img.color = new Color(Fader.code.img.color.r, Fader.code.img.color.g, Fader.code.img.color.b, 1);
			Mainframe.code.gameStarted = true;
			// The name and portrait are written to MapAgent.code.gen after ResetMapAgent has run.
			Global.code.ResetMapAgent();
			MapAgent.code.GetComponent<Army>().immuneOfAttack = 30;
			MapAgent.code.gen.characterName = playerName;
			
			if(female)
				MapAgent.code.gen.icon = RM.code.iconFemale;
			else
				MapAgent.code.gen.icon = RM.code.iconMale;
			
			this.gameObject.SetActive(false);
		}
		else if (playerName == null || playerName == "")
			UICombat.code.AddPrompt("You need a name for your character.");
	}
	
	public void ButtonBack()
	{
		panelFactionCreation.SetActive(true);
		panelCharacterCreation.SetActive(false);
	}
	
	public void FlagButtonClicked(Texture2D flag)
	{
		playerGuildIcon = flag;
		flagDisplay.texture = flag;
		// A white tint shows the chosen flag in its own colours.
		flagDisplay.color = Color.white;
	}

	public void InputFactionName(string factionName) => playerGuildName = factionName;

	public void InputCharacterName(string characterName) => playerName = characterName;

	public void ButtonCancel()
	{
		UIGameMode.code.gameObject.SetActive(true);
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// Toggle callbacks. Turning one toggle off flips female without touching gen.sex, which is set
	/// only by the toggle that turns on.
	/// </summary>
	public void SelectFemale(bool stats)
	{
		female = stats;
		
		if (female)
			MapAgent.code.gen.sex = Sex.female;
	}

	public void SelectMale(bool stats)
	{
		female = !stats;
		
		if (!female)
			MapAgent.code.gen.sex = Sex.male;
	}
}
