/*
 * Shows one item handed out through UIParty. Initiate sets the item and the icon on the first
 * child, falling back to emptyIcon. Clicking an empty slot opens the item selector, and clicking a
 * filled one unassigns its item. Hovering switches the cursor to the add or remove icon to match.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class IssuedEquipmentSlot : MonoBehaviour
{
	public Transform item;
	public bool init;
	public Texture2D emptyIcon;
	public IssuedEquipmentSlot()
	{
	}

	public virtual void Initiate(Transform _item)
	{
		if ((bool) _item)
		{
			item = _item;
			((RawImage) transform.GetChild(0).GetComponent(typeof(RawImage))).texture = ((Item) _item.GetComponent(typeof(Item))).icon;
		}
		else
		{
			item = null;
			((RawImage) transform.GetChild(0).GetComponent(typeof(RawImage))).texture = emptyIcon;
		}
	}

	/// <summary>
	/// OnPointerEnter runs again afterwards so the info and cursor follow the current item field.
	/// </summary>
	public virtual void Click()
	{
		if (!item)
		{
			UICombat.code.ShowItemSelector(transform.name);
		}
		else
		{
			UIParty.code.UnassignEquipment(item);
		}
		UICombat.code.HideInfo();
		OnPointerEnter();
	}

	public virtual void OnPointerEnter()
	{
		init = true;
		if (!item)
		{
			Cursor.SetCursor(RM.code.cursorAdd, Vector2.zero, CursorMode.Auto);
		}
		else
		{
			UICombat.code.ShowInfo(item);
			Cursor.SetCursor(RM.code.cursorRemove, Vector2.zero, CursorMode.Auto);
		}
	}

	public virtual void OnPointerExit()
	{
		UICombat.code.HideInfo();
		init = false;
		Cursor.SetCursor(RM.code.cursorNormal, Vector2.zero, CursorMode.Auto);
	}

	public virtual void Main()
	{
	}
}
