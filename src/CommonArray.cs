/*
 * Keeps a list of transforms in items and rebuilds that array for each change through tempItems, a
 * UnityScript Array used as scratch. Adders copy items into tempItems and append, and removers
 * clear it and push the survivors. Both then convert back with ToBuiltin, so items refers to a new
 * array and references taken earlier keep the old contents. Lookups match by reference or by name.
 */
using System;
using Boo.Lang;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.UI;
using UnityScript.Lang;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;

[System.Serializable]
public class CommonArray
{
	public UnityScript.Lang.Array tempItems;

	public Transform[] items;

	private bool initialized;

	/// <summary>
	/// initialized is always false in a freshly constructed object, so the defaults are set and
	/// then replaced by _items, which becomes both the array and the scratch list.
	/// </summary>
	public CommonArray(Transform[] _items)
	{
		if (!initialized)
		{
			tempItems = new UnityScript.Lang.Array();
			items = new Transform[0];
			initialized = true;
		}
		tempItems = (UnityScript.Lang.Array) _items;
		items = _items;
	}

	public CommonArray()
	{
		if (initialized)
		{
			return;
		}
		tempItems = new UnityScript.Lang.Array();
		items = new Transform[0];
		initialized = true;
	}

	/// <summary>
	/// Reference test using Unity's equality, so passing null also matches an entry that is null or
	/// destroyed.
	/// </summary>
	public virtual bool CheckItem(Transform _item)
	{
		Transform[] list = items;
		int count = list.Length;
		for (int i = 0; i < count; i++)
		{
			if (list[i] == _item)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns false for an empty list or a null or destroyed _item; destroyed entries are skipped
	/// rather than read.
	/// </summary>
	public virtual bool CheckItemWithSameName(Transform _item)
	{
		if (items.Length == 0 || !_item)
		{
			return false;
		}
		Transform[] list = items;
		int count = list.Length;
		for (int i = 0; i < count; i++)
		{
			if (list[i] && list[i].name == _item.name)
			{
				return true;
			}
		}
		return false;
	}

	public virtual Transform GetItemWithName(string itemName)
	{
		Transform[] list = items;
		int count = list.Length;
		for (int i = 0; i < count; i++)
		{
			if (list[i] && list[i].name == itemName)
			{
				return list[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Null or destroyed items are ignored and duplicates are allowed, unlike the two
	/// AddItemDifferent methods, which return whether the item was added.
	/// </summary>
	public virtual void AddItem(Transform item)
	{
		tempItems = (UnityScript.Lang.Array) items;
		if (item)
		{
			tempItems.Add(item);
			items = (Transform[]) tempItems.ToBuiltin(typeof(Transform));
		}
	}

	public virtual bool AddItemDifferentObject(Transform _item)
	{
		if (!_item)
		{
			return false;
		}
		tempItems = (UnityScript.Lang.Array) items;
		Transform[] list = items;
		int count = list.Length;
		for (int i = 0; i < count; i++)
		{
			if (list[i] && list[i] == _item)
			{
				return false;
			}
		}
		tempItems.Add(_item);
		items = (Transform[]) tempItems.ToBuiltin(typeof(Transform));
		return true;
	}

	public virtual bool AddItemDifferentName(Transform _item)
	{
		if (!_item)
		{
			return false;
		}
		tempItems = (UnityScript.Lang.Array) items;
		Transform[] list = items;
		int count = list.Length;
		for (int i = 0; i < count; i++)
		{
			if (list[i] && list[i].name == _item.name)
			{
				return false;
			}
		}
		tempItems.Add(_item);
		items = (Transform[]) tempItems.ToBuiltin(typeof(Transform));
		return true;
	}

	/// <summary>
	/// Removes every entry equal to _item, not only the first; with null it also drops destroyed
	/// entries.
	/// </summary>
	public virtual void RemoveItem(Transform _item)
	{
		((System.Collections.CollectionBase) tempItems).Clear();
		Transform[] list = items;
		int count = list.Length;
		for (int i = 0; i < count; i++)
		{
			if (list[i] != _item)
			{
				tempItems.Push(list[i]);
			}
		}
		items = (Transform[]) tempItems.ToBuiltin(typeof(Transform));
	}

	/// <summary>
	/// Same removal as RemoveItem, then destroys _item's GameObject even when it was not in the
	/// list; _item must be non-null.
	/// </summary>
	public virtual void DestroyItem(Transform _item)
	{
		((System.Collections.CollectionBase) tempItems).Clear();
		Transform[] list = items;
		int count = list.Length;
		for (int i = 0; i < count; i++)
		{
			if (list[i] != _item)
			{
				tempItems.Push(list[i]);
			}
		}
		items = (Transform[]) tempItems.ToBuiltin(typeof(Transform));
		UnityEngine.Object.Destroy(_item.gameObject);
	}

	/// <summary>
	/// An index outside 0 to items.Length - 1 leaves the contents unchanged.
	/// </summary>
	public virtual void RemoveItemWithIndex(int index)
	{
		((System.Collections.CollectionBase) tempItems).Clear();
		int a;
		for (a = 0; a < items.Length; a++)
		{
			if (a != index)
			{
				tempItems.Push(items[a]);
			}
		}
		items = (Transform[]) tempItems.ToBuiltin(typeof(Transform));
	}

	/// <summary>
	/// Removes every entry sharing _item's name; _item and every entry must be non-null.
	/// </summary>
	public virtual void RemoveItemWithName(Transform _item)
	{
		((System.Collections.CollectionBase) tempItems).Clear();
		Transform[] list = items;
		int count = list.Length;
		for (int i = 0; i < count; i++)
		{
			if (list[i].name != _item.name)
			{
				tempItems.Push(list[i]);
			}
		}
		items = (Transform[]) tempItems.ToBuiltin(typeof(Transform));
	}

	public virtual void ClearItems()
	{
		if ((object) tempItems != null)
		{
			((System.Collections.CollectionBase) tempItems).Clear();
			items = (Transform[]) tempItems.ToBuiltin(typeof(Transform));
		}
	}

	public virtual void DeleteItems()
	{
		Transform[] list = items;
		int count = list.Length;
		for (int i = 0; i < count; i++)
		{
			if (list[i])
			{
				UnityEngine.Object.Destroy(list[i].gameObject);
			}
		}
		((System.Collections.CollectionBase) tempItems).Clear();
		items = (Transform[]) tempItems.ToBuiltin(typeof(Transform));
	}

	/// <summary>
	/// Compacts the list by dropping null and destroyed entries while keeping their order.
	/// </summary>
	public virtual void ArrangeItems()
	{
		tempItems = new UnityScript.Lang.Array();
		Transform[] list = items;
		int count = list.Length;
		for (int i = 0; i < count; i++)
		{
			if (list[i])
			{
				tempItems.Push(list[i]);
			}
		}
		items = (Transform[]) tempItems.ToBuiltin(typeof(Transform));
	}

	public virtual void SortName()
	{
		UnityScript.Lang.Array list = null;
		Transform[] sorted = null;
		Transform swap = null;
		list = (UnityScript.Lang.Array) items;
		int i;
		for (i = 0; i < list.length; i++)
		{
			if (!RuntimeServices.ToBool(list[i]))
			{
				list.splice(i, 1, new object[0]);
				// After a splice the index resets to -1 and the loop increment brings it to 0, so
				// the scan restarts and no entry is skipped; for example b, null, a becomes b, a.
				i = -1;
			}
		}
		sorted = (Transform[]) list.ToBuiltin(typeof (Transform));
		int first;
		// Exchange sort ascending by string CompareTo: with b, a the pair is swapped, giving a, b.
		for (first = 0; first < sorted.Length - 1; first++)
		{
			int next;
			for (next = first + 1; next < sorted.Length; next++)
			{
				if (sorted[next].name.CompareTo(sorted[first].name) < 0)
				{
					swap = sorted[next];
					sorted[next] = sorted[first];
					sorted[first] = swap;
				}
			}
		}
		items = sorted;
	}
}
