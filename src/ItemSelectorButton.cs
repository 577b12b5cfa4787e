/*
 * A button in UICombat's item selector. It assigns its item through UIParty only while that panel
 * is active, closes the selector in either case, and shows item info on hover.
 */
using System;
using UnityEngine;

[Serializable]
public class ItemSelectorButton : MonoBehaviour
{
	public Transform item;
	public bool init;
	public ItemSelectorButton()
	{
	}

	public virtual void Click()
	{
		if (UIParty.code.gameObject.activeSelf)
		{
			UIParty.code.AssignEquipment(item);
		}
		UICombat.code.itemSelectorPanel.gameObject.SetActive(false);
	}

	public virtual void OnPointerEnter()
	{
		UICombat.code.ShowInfo(item);
		init = true;
	}

	public virtual void OnPointerExit()
	{
		UICombat.code.HideInfo();
		init = false;
	}

	public virtual void Main()
	{
	}
}
