/*
 * Help window with one page per topic; each button hides every page with ResetAllPages and then
 * shows its own. Start hides the window and selects the World page, so that page is showing the
 * first time the window opens.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class UIInstruction : MonoBehaviour 
{
    public		RawImage		pic;
	public		GameObject 		panelGeneral;
	public		GameObject 		panelHints;
	public		GameObject 		panelWorld;
	public		GameObject		panelStrategy;
	public		GameObject		panelCombat;
	public		GameObject		panelParty;
	public		Transform		holder;
	public		Transform		textPrefab;
    static public UIInstruction code;
	
	public void Awake()
	{
		if (!code) code = this;
	}
	
	public void Start()
	{
		this.gameObject.SetActive(false);
		ResetAllPages();
		ButtonWorld();
	}
	
	public void ResetAllPages()
	{
		// General and Hints are optional and null-checked; the other four panels must be assigned.
		if (panelGeneral) panelGeneral.SetActive(false);
		if (panelHints) panelHints.SetActive(false);
		panelCombat.SetActive(false);
		panelParty.SetActive(false);
		panelStrategy.SetActive(false);
		panelWorld.SetActive(false);
	}
	
	/// <summary>
	/// Clears holder. Destroy takes effect at the end of the frame, so the children are still
	/// counted until then.
	/// </summary>
	public void ResetInstructions()
	{
		foreach (Transform _child in holder)
		{
			if (_child)
			{
				Destroy(_child.gameObject);
			}
		}
	}
	
	public void ButtonGeneral()
	{
		ResetAllPages();
		panelGeneral.SetActive(true);
	}
	
	public void ButtonCombat()
	{
		ResetAllPages();
		panelCombat.SetActive(true);
	}

	public void ButtonStrategy()
	{
		ResetAllPages();
		panelStrategy.SetActive(true);
	}

	public void ButtonWorld()
	{
		ResetAllPages();
		panelWorld.SetActive(true);
	}
	
	public void ButtonHints()
	{
		ResetAllPages();
		panelHints.SetActive(true);
	}

	public void ButtonParty()
	{
		ResetAllPages();
		panelParty.SetActive(true);
	}
}
