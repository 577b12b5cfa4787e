/*
 * Binds a UI entry to an item transform: Initiate stores the transform and shows its Item
 * component's icon and its name.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class SquadBoughtItemButton : MonoBehaviour
{
	public Transform item;

	public RawImage icon;

	public Text txt;

	public SquadBoughtItemButton()
	{
	}

	public virtual void Initiate(Transform squadItem)
	{
		item = squadItem;
		icon.texture = ((Item)squadItem.GetComponent(typeof(Item))).icon;
		txt.text = squadItem.name;
	}

	public virtual void Main()
	{
	}
}
