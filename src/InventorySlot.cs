/*
 * One cell of an Inventory grid. Outside trading, a click moves items between the cell's Storage
 * and UICombat's carried item. In trading, a click moves the item to the other party's storage,
 * and the source removes it only after the target accepts. A right-click release equips through
 * gen or acts like a click.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class InventorySlot : MonoBehaviour
{
	public Storage storage;
	public Transform item;
	public int index;
	public Text discountText;
	public bool isTradingSlot;
	public bool init;
	public InventorySlot()
	{
	}

	public virtual void Start()
	{
		init = false;
	}

	public virtual void OnEnable()
	{
		init = false;
	}

	public virtual void Select()
	{
		if (!isTradingSlot)
		{
			if ((bool) UICombat.code.selectedItem)
			{
				// The hand is cleared only if the storage accepts the item.
				if (storage.AddItem(UICombat.code.selectedItem))
				{
					print("dd");
					UICombat.code.selectedItem = null;
				}
			}
			else
			{
				UICombat.code.selectedItem = item;
				storage.RemoveItem(item);
			}
		}
		else
		{
			Storage storage = null;
			// A storage with a MapAgent sends its items to the merchant, and any other storage
			// sends them to the player.
			if ((bool) (MapAgent) this.storage.GetComponent(typeof(MapAgent)))
			{
				storage = UITrading.code.merchantInventory.storage;
			}
			else
			{
				storage = UITrading.code.playerInventory.storage;
			}
			if (storage.AddItem(item))
			{
				this.storage.RemoveItem(item);
			}
		}
	}

	public virtual void Update()
	{
		if (init && (bool) item && Input.GetMouseButtonUp(1))
		{
			if (!isTradingSlot)
			{
				// The item leaves storage only after AutoAddItem succeeds.
				if (UIInventory.code.gen.AutoAddItem(item))
				{
					init = false;
					storage.RemoveItem(item);
					StartCoroutine(UIInventory.code.RefreshEquipment());
				}
			}
			else
			{
				init = false;
				Select();
			}
		}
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
