/*
 * Builds a grid of InventorySlot cells for one Storage and fills them with item icons. OnEnable
 * destroys every existing child of the inventory container, links the storage back to this
 * component, and starts Initiate. After one frame, Initiate replaces the slots with
 * storage.maxSlots fresh cells and then calls Refresh. Refresh clears every cell and copies the
 * items in order, so item i always shows in slot i.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.UI;
using UnityScript.Lang;

[Serializable]
public class Inventory : MonoBehaviour
{
	public Transform[] slots;
	public Storage storage;
	public Transform inventory;
	public Inventory()
	{
	}

	public virtual void OnEnable()
	{
		Transform child;
		// Every child of the container is destroyed here. Unity's Destroy takes effect at the end
		// of the frame, which is why Initiate yields once before building new slots.
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(inventory);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			if (!(current is Transform))
			{
				current = RuntimeServices.Coerce(current, typeof(Transform));
			}
			child = (Transform) current;
			UnityEngine.Object.Destroy(child.gameObject);
			UnityRuntimeServices.Update(enumerator, child);
		}
		if ((bool) storage)
		{
			// Gives the Storage a reference back to this Inventory.
			storage.inventory = this;
		}
		StartCoroutine(Initiate());
	}

	public virtual void OnDisable()
	{
		Transform slot;
		int i = 0;
		Transform[] currentSlots = slots;
		for (int length = currentSlots.Length; i < length; i++)
		{
			slot = currentSlots[i];
			if ((bool) slot)
			{
				UnityEngine.Object.Destroy(slot.gameObject);
			}
		}
	}

	public virtual IEnumerator Initiate()
	{
		// Waits one frame so the destroyed children are gone before new ones are parented.
		yield return null;
		// If RM.code or storage is missing, the slots are left untouched, but Refresh still runs
		// on them.
		if ((bool) RM.code && (bool) storage)
		{
			int i = 0;
			Transform[] oldSlots = slots;
			for (int length = oldSlots.Length; i < length; i++)
			{
				Transform oldSlot = oldSlots[i];
				if ((bool) oldSlot)
				{
					UnityEngine.Object.Destroy(oldSlot.gameObject);
				}
			}
			// The items are sorted by name before display, so grid order follows SortName.
			storage.items.SortName();
			UnityScript.Lang.Array tempArr = new UnityScript.Lang.Array();
			int slotIndex = 0;
			// Creates exactly maxSlots cells, and a value of zero or less leaves slots empty.
			while (slotIndex < storage.maxSlots)
			{
				Transform newSlot = UnityEngine.Object.Instantiate(RM.code.inventorySlot, Vector3.zero, Quaternion.identity);
				newSlot.SetParent(inventory);
				newSlot.localScale = Vector3.one;
				tempArr.Push(newSlot);
				((InventorySlot) newSlot.GetComponent(typeof(InventorySlot))).storage = storage;
				// A slot is marked for trading only if the trading panel is active when the slot
				// is built.
				if (UITrading.code.gameObject.activeSelf)
				{
					((InventorySlot) newSlot.GetComponent(typeof(InventorySlot))).isTradingSlot = true;
				}
				slotIndex++;
			}
			slots = (Transform[]) tempArr.ToBuiltin(typeof(Transform));
			tempArr = null;
		}
		Refresh();
	}

	public virtual void Refresh()
	{
		// An empty slots array makes Refresh do nothing.
		if (slots.Length > 0)
		{
			int itemIndex;
			int index = 0;
			Transform[] currentSlots = slots;
			for (int length = currentSlots.Length; index < length; index++)
			{
				Transform slot = currentSlots[index];
				if ((bool) slot)
				{
					((RawImage) slot.GetChild(0).GetComponent(typeof(RawImage))).texture = null;
					Color color = ((RawImage) slot.GetChild(0).GetComponent(typeof(RawImage))).color;
					color.a = 0;
					((RawImage) slot.GetChild(0).GetComponent(typeof(RawImage))).color = color;
					((InventorySlot) slot.GetComponent(typeof(InventorySlot))).item = null;
					slot.name = "slot";
					((InventorySlot) slot.GetComponent(typeof(InventorySlot))).discountText.text = string.Empty;
				}
			}
			if ((bool) storage && storage.items.items.Length > 0)
			{
				// Items map to slots by index. Items past slots.Length are not shown, so 12 items
				// in 10 slots leave items 10 and 11 hidden.
				for (itemIndex = 0; itemIndex < storage.items.items.Length; itemIndex++)
				{
					if (itemIndex < slots.Length && (bool) slots[itemIndex])
					{
						((RawImage) slots[itemIndex].GetChild(0).GetComponent(typeof(RawImage))).texture = ((Item) storage.items.items[itemIndex].GetComponent(typeof(Item))).icon;
						Color iconColor = ((RawImage) slots[itemIndex].GetChild(0).GetComponent(typeof(RawImage))).color;
						iconColor.a = 1;
						((RawImage) slots[itemIndex].GetChild(0).GetComponent(typeof(RawImage))).color = iconColor;
						((InventorySlot) slots[itemIndex].GetComponent(typeof(InventorySlot))).item = storage.items.items[itemIndex];
						slots[itemIndex].name = storage.items.items[itemIndex].name;
						// If the storage is a Merchant, a slot holding an item whose name equals
						// needItem's name is labelled "Demand".
						if ((bool) (Merchant) storage.GetComponent(typeof(Merchant)) && (bool) ((Merchant) storage.GetComponent(typeof(Merchant))).needItem && storage.items.items[itemIndex].name == ((Merchant) storage.GetComponent(typeof(Merchant))).needItem.name)
						{
							((InventorySlot) slots[itemIndex].GetComponent(typeof(InventorySlot))).discountText.text = "Demand";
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
