/*
 * Game-mode screen between the main menu and faction creation. Back clears both Mainframe start
 * flags and returns to the menu; OK moves on to UIGovernment.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class UIGameMode : MonoBehaviour 
{
	public Text 				desc;

	static public UIGameMode code;
	
	public void Awake()
	{
		if (!code) code 	= this;
	}
	
	public void Start()
	{
		this.gameObject.SetActive(false);
	}
	
	public void ButtonBack()
	{
		Mainframe.code.gameStarted = false;
		Mainframe.code.newgamePressed = false;
		UIDesktop.code.gameObject.SetActive(true);
		this.gameObject.SetActive(false);
	}
	
	public void ButtonOK()
	{
		UIGovernment.code.gameObject.SetActive(true);
		this.gameObject.SetActive(false);
	}
}
