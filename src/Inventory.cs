using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.UI;
using UnityScript.Lang;

/// <summary>
/// Grid view of a Storage: it builds one slot per storage.maxSlots and fills them in the order of
/// the sorted item list.
/// </summary>
[Serializable]
public class Inventory : MonoBehaviour
{
	public Transform[] slots;
	public Storage storage;
	public Transform inventory;
	public Inventory()
	{
	}

	/// <summary>
	/// Clears any leftover children of the grid container before the slots are built again.
	/// </summary>
	public virtual void OnEnable()
	{
		Transform transform;
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(inventory);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			if (!(current is Transform))
			{
				current = RuntimeServices.Coerce(current, typeof(Transform));
			}
			transform = (Transform) current;
			UnityEngine.Object.Destroy(transform.gameObject);
			UnityRuntimeServices.Update(enumerator, transform);
		}
		if ((bool) storage)
		{
			// Back-link so the storage can reach the view showing it.
			storage.inventory = this;
		}
		StartCoroutine(Initiate());
	}

	public virtual void OnDisable()
	{
		Transform transform;
		int i = 0;
		Transform[] array = slots;
		for (int length = array.Length; i < length; i++)
		{
			transform = array[i];
			if ((bool) transform)
			{
				UnityEngine.Object.Destroy(transform.gameObject);
			}
		}
	}

	/// <summary>
	/// Waits one frame, which gives the Destroy calls queued in OnEnable time to take effect before
	/// new slots are made.
	/// </summary>
	public virtual IEnumerator Initiate()
	{
		yield return null;
		if ((bool) RM.code && (bool) storage)
		{
			int i = 0;
			Transform[] array = slots;
			for (int length = array.Length; i < length; i++)
			{
				Transform transform = array[i];
				if ((bool) transform)
				{
					UnityEngine.Object.Destroy(transform.gameObject);
				}
			}
			// Items are sorted by name before being laid out, so slot i shows items[i] of the
			// sorted list.
			storage.items.SortName();
			UnityScript.Lang.Array tempArr = new UnityScript.Lang.Array();
			int num = 0;
			while (num < storage.maxSlots)
			{
				Quaternion identity = Quaternion.identity;
				Transform inventorySlot = RM.code.inventorySlot;
				Transform transform2 = UnityEngine.Object.Instantiate(inventorySlot, Vector3.zero, identity) as Transform;
				transform2.SetParent(inventory);
				transform2.localScale = Vector3.one;
				tempArr.Push(transform2);
				((InventorySlot) transform2.GetComponent(typeof(InventorySlot))).storage = storage;
				// Slots built while the trading screen is open move items between player and
				// merchant instead of to the cursor.
				if (UITrading.code.gameObject.activeSelf)
				{
					((InventorySlot) transform2.GetComponent(typeof(InventorySlot))).isTradingSlot = true;
				}
				num++;
			}
			slots = (Transform[]) tempArr.ToBuiltin(typeof(Transform));
			tempArr = null;
		}
		Refresh();
	}

	/// <summary>
	/// Empties every slot and then refills slot i from items[i]; items past the slot count are not
	/// shown.
	/// </summary>
	public virtual void Refresh()
	{
		if (slots.Length > 0)
		{
			int num1;
			int index = 0;
			Transform[] array = slots;
			for (int length = array.Length; index < length; index++)
			{
				Transform transform = array[index];
				if ((bool) transform)
				{
					((RawImage) transform.GetChild(0).GetComponent(typeof(RawImage))).texture = null;
					Color color = ((RawImage) transform.GetChild(0).GetComponent(typeof(RawImage))).color;
					// The icon's alpha is 0 for an empty slot and 1 for a filled one instead of
					// switching the image off.
					color.a = 0;
					((RawImage) transform.GetChild(0).GetComponent(typeof(RawImage))).color = color;
					((InventorySlot) transform.GetComponent(typeof(InventorySlot))).item = null;
					transform.name = "slot";
					((InventorySlot) transform.GetComponent(typeof(InventorySlot))).discountText.text = string.Empty;
				}
			}
			if ((bool) storage && storage.items.items.Length > 0)
			{
				for (num1 = 0; num1 < storage.items.items.Length; num1++)
				{
					if (num1 < slots.Length && (bool) slots[num1])
					{
						((RawImage) slots[num1].GetChild(0).GetComponent(typeof(RawImage))).texture = ((Item) storage.items.items[num1].GetComponent(typeof(Item))).icon;
						Color color3 = ((RawImage) slots[num1].GetChild(0).GetComponent(typeof(RawImage))).color;
						color3.a = 1;
						((RawImage) slots[num1].GetChild(0).GetComponent(typeof(RawImage))).color = color3;
						((InventorySlot) slots[num1].GetComponent(typeof(InventorySlot))).item = storage.items.items[num1];
						slots[num1].name = storage.items.items[num1].name;
						// Marks the item that the merchant owning this storage wants with
						// "Demand".
						if ((bool) (Merchant) storage.GetComponent(typeof(Merchant)) && (bool) ((Merchant) storage.GetComponent(typeof(Merchant))).needItem && storage.items.items[num1].name == ((Merchant) storage.GetComponent(typeof(Merchant))).needItem.name)
						{
							((InventorySlot) slots[num1].GetComponent(typeof(InventorySlot))).discountText.text = "Demand";
						}
					}
				}
			}
		}
	}

	public virtual void Update()
	{
	}

	public virtual void Main()
	{
	}
}
