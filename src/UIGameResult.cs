/*
 * End-of-game result panel, hidden at Start. Desktop closes it and opens the main menu; OK just
 * closes it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class UIGameResult : MonoBehaviour 
{
	public Text desc;


	static public UIGameResult code;
	
	public void Awake()
	{
		if (!code) code 	= this;
	}
	
	public void Start()
	{
		this.gameObject.SetActive(false);
	}
	
	public void ButtonDesktop()
	{
		UIDesktop.code.gameObject.SetActive(true);
		this.gameObject.SetActive(false);
	}
	
	public void ButtonOK()
	{
		this.gameObject.SetActive(false);
	}
}
