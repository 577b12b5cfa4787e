/*
 * Main menu panel that registers itself as the shared UIDesktop.code instance. Each time it is
 * shown, it sets which buttons appear from the game state and the save file. Resume and Save show
 * only once Mainframe reports a started game, and Load shows only when the save file exists. New
 * game, Load and Save go through UIConfirmation, which receives the action key in its stats field.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

[System.Serializable]
public class UIDesktop : MonoBehaviour 
{
	static public UIDesktop 	code;
	public	GameObject			btnResume;
	public	GameObject			btnLoadGame;
	public	GameObject			btnSaveGame;
	public	GameObject			btnSkip;
	public	string				version;
	public	Text				txtVersion;

	/// <summary>
	/// Only the first instance registers. Later copies skip all setup, including the Skip button
	/// and the coroutine.
	/// </summary>
	public void Awake()
	{
		if (!UIDesktop.code)
		{
			UIDesktop.code = this;

			if (Application.isEditor)
				btnSkip.SetActive(true);
			else
				btnSkip.SetActive(false);
			
			StartCoroutine(Initiate());
		}
	}

	public IEnumerator Initiate()
	{
		// Waiting one frame lets the other panels' Awake set their own code fields before
		// UIGameMode.code is used.
		yield return null;
		// A World loaded by New game opens on the new-game screens instead of the menu.
		if (Mainframe.code && Mainframe.code.newgamePressed)
		{
			UIGameMode.code.gameObject.SetActive(true);
			this.gameObject.SetActive(false);
		}
	}

	public void OnEnable()
	{
		btnResume.SetActive(false);
		btnSaveGame.SetActive(false);
		
		txtVersion.text = "Version " + version;
		
		if (RM.code)
			Cursor.SetCursor(RM.code.cursorNormal, Vector2.zero, CursorMode.Auto);
		
		if (Mainframe.code)
		{
			if (!Mainframe.code.gameStarted)
			{
				btnResume.SetActive(false);
				btnSaveGame.SetActive(false);
			}
			else
			{
				btnResume.SetActive(true);
				btnSaveGame.SetActive(true);
			}
		}

		if (ES2.Exists("Global.txt"))
			btnLoadGame.SetActive(true);
		else
			btnLoadGame.SetActive(false);
	}

	/// <summary>
	/// Marks the game as started without going through the new-game screens.
	/// </summary>
	public void Skip()
	{
		Mainframe.code.gameStarted = true;
		this.gameObject.SetActive(false);
	}

	public void ButtonResume()
	{
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// New game, Load and Save ask first; the confirmation runs the action under its key.
	/// </summary>
	public void ButtonNewGame()
	{
		Confirm("NewGame", "Start a new game? Progress that is not saved will be lost.");
	}

	public void ButtonLoadGame()
	{
		Confirm("LoadGame", "Load the saved game? Progress that is not saved will be lost.");
	}

	public void ButtonSaveGame()
	{
		Confirm("SaveGame", "Save the game? The previous save will be replaced.");
	}

	void Confirm(string stats, string question)
	{
		UIConfirmation.code.gameObject.SetActive(true);
		UIConfirmation.code.groupYesNo.SetActive(true);
		UIConfirmation.code.stats = stats;
		UIConfirmation.code.txt.text = question;
	}

	public void OnDisable()
	{
	}
}
