using UnityEngine;
using System.Collections;
using UnityScript.Lang;


/// <summary>
/// Holds items for players, animals and merchants, and moves the trade balance in UITrading as
/// items enter or leave a merchant.
/// </summary>
[System.Serializable]
// A Item holder
//
// Which be attached to player/animals/Merchants
public class Storage : MonoBehaviour
{
	public CommonArray items;			// Hold all the items
	public int maxSlots;				// The max slots
	public int credits;			// Credits for Storage like Merchants
	public ItemType[] forbiddenItemTypes;  //store所不接受的item类型
	public Transform[] forbiddenItems;		// Bans all acception to these items
	public Transform[] onlyAcceptItems;                      //在onlyAcceptItems不为空的时候store只接受存在于onlyAcceptItems里面的item
	public bool isLocked;							// Cannot take items out

	public Inventory inventory;			

	public Storage()
	{
		forbiddenItemTypes = new ItemType[0];     //初始化禁止的物品类型为0
	}

	//When the script is first loaded
	public virtual void Start()
	{
		if (maxSlots == 0)						//如果storage的slot数目为零，则设置为24
			maxSlots = 24;

		// Initiate waits one frame before copying items, so it runs after other Start calls.
		StartCoroutine(Initiate());
	}

	public virtual void OnDestroy()
	{
	}

	// Open inventory window
	public virtual void OpenStorage()
	{
		// The merchant inventory panel is reused for plain storage, so the storage link must be
		// set before the window is shown.
		UITrading.code.isTrading = false;									// Start a non-trading session
		UITrading.code.merchantInventory.storage = this;						// Link this storage to the Merchant Inventory in UITrading 
		inventory = UITrading.code.merchantInventory;					// Assign the Merchant Inventory in UITrading to inventory 
		UITrading.code.gameObject.SetActive(true);									// Activate UITrading 

		// Costs are refreshed so the window shows prices from current stats.
		if (items.items.Length > 0)									// If there are items in the storage
		{
			foreach (Transform item in items.items)							// for each item in the items list of this storage
				if (item)
					item.GetComponent<Item>().GetCost();				// Query cost for each item 
		}
	}

	// Switch between real one and insta one 
	// so player cannot steal insta one 
	public virtual IEnumerator Initiate()
	{
		yield return null;

		if (items.items.Length > 0)						// if there are items 		
		{
			// Only the first entry is checked. Items that are not tagged "Insta" are replaced by
			// new instances, so the scene originals never enter the inventory. The whole list is
			// therefore taken to be of one kind.
			if (items.items[0] && items.items[0].gameObject.tag != "Insta")	// If the items are not little insta ones 
			{
				Array tmpItems = new Array();
				// Items are copied out before ClearItems, because AddItem writes into the same
				// array that is being read.
				for (uint i = 0; i < items.items.Length; ++i)
					if (items.items[i] != null)
						tmpItems.Push(items.items[i]);
				items.ClearItems();

				foreach (Transform original in tmpItems)
				{
					if (original != null)
					{
						Transform item = Utility.Instantiate(original);

						// AddItem only accepts items tagged "Insta", so each instantiated copy
						// must carry that tag or it is dropped.
						AddItem(item);		
					}
				}

				tmpItems = null;
			}

			SetBelonging();						// Set belonging so the avatar may run "RemoveItem()" after the script been compiled
		}
	}

	// Add item to storage 
	public virtual bool AddItem(Transform _item)
	{
		// Untagged or null items are refused and give false with no side effects.
		if (_item && _item.tag == "Insta")										// if the item is not null and is an insta item 
		{
			Item tmpItem = _item.GetComponent<Item>();								// get the script of the item

			// Coins picked up by a map agent go into the coin count rather than a slot, so they
			// never use up capacity.
			if(GetComponent<MapAgent>() && _item.GetComponent<Coin>())
			{

				MapAgent.code.AddCoin(_item.GetComponent<Item>().amount);
				_item.GetComponent<Item>().owner = transform;
				Destroy(_item.gameObject);

				if (inventory)
					inventory.Refresh();

				return true;
			}

			// The slot limit applies only after the coin case, so coins are still collected when
			// the storage is full.
			if (items.items.Length >= maxSlots)			// If storage is full
			{
				if (GetComponent<Player>())
					UICombat.code.AddCornerHint("Inventory Is Full", 3);			// Output "Inventory Is Full" infomation 

				return false;
			}

			items.AddItem(_item);					// Add item to Commonarray 

			_item.position = Vector3.zero;           

			// pay money here please
			if (GetComponent<Merchant>())					// if this object hosts Merchant script
			{
				// An item with no belongTo changes no balance, so items that were never set up
				// trade for free.
				if (tmpItem.belongTo)						// If there is belonging item 
				{
					if (tmpItem.belongTo.GetComponent<Merchant>())					// if belongto host Merchant script
					{
						// An item this merchant needs is paid at buyCost times payMoreRate,
						// truncated. For example, buyCost 100 with rate 1.5 adds 150.
						if (GetComponent<Merchant>().needItem && _item.name == GetComponent<Merchant>().needItem.name) // If this merchant pay more for the item 
							UITrading.code.balance = (int)(UITrading.code.balance + (float)tmpItem.buyCost * GetComponent<Merchant>().payMoreRate);	// Give More Money 
						else  // if not pay more 
							UITrading.code.balance += tmpItem.buyCost;	 // Give Regular Money 
					}
					else// if not 
					{
						// An item coming from a non-merchant is credited at sellCost, which is the
						// lower price.
						if (GetComponent<Merchant>().needItem && _item.name == GetComponent<Merchant>().needItem.name)	// If this merchant pay more for the item
							UITrading.code.balance = (int)(UITrading.code.balance + (float)tmpItem.buyCost * GetComponent<Merchant>().payMoreRate);	// Give More Money
						else// If not pay more 
							UITrading.code.balance += tmpItem.sellCost;	// Give Regular Money
					}
				}
			}

			tmpItem.owner = transform;				// Set new owner
			
			_item.parent = transform;

			// Stored items are kept hidden as children of the storage instead of being destroyed.
			_item.gameObject.SetActive(false);

			if (inventory)							// If this host an inventory 
				inventory.Refresh();				// Refresh it 

			// This also updates the food label when the storage belongs to a MapAgent.
			GetFoodAmount();						// Refresh food

			return true;
		}

		return false;
	}

	// Check to see if storage has an item
	public virtual bool CheckItemWithName(string itemName)
	{
		foreach (Transform item in items.items)							// for each item in items
			if (item && item.name == itemName)							// if item is not null and its name eq return value 
				return true;

		return false ;
    }

	// Consume item from storage
	// Used for bullets ect..
	public virtual bool ConsumeItem(Transform item, int amount)
	{

		// This always returns false and removes nothing.
		return false;
	}

	// Destroy a certain item 
	public virtual void DestroyItemWithName(string itemName)
	{
		foreach (Transform item in items.items)
			if (item && item.name == itemName)
			{
				DestroyItem(item);
				// Only the first item with a matching name is destroyed.
				break;
			}
    }

	public virtual void DestroyItem(Transform _item)
	{
		if (!_item)
			return;

		// DestroyItem skips the balance, owner and refresh steps of RemoveItem.
		items.RemoveItem(_item);			// Remove the item from the list 

		Destroy(_item.gameObject);			// Destory the game object attached with the item 
	}

    // Remove item from storage 
    public virtual void RemoveItem(Transform _item)
	{
		if (!_item)
			return;

		Item tmpItem = _item.GetComponent<Item>();			// Get item script 

		if (GetComponent<Merchant>())						// if this host Merchant script 
		{
			// pay money here please		
			print(tmpItem.belongTo);
			if (tmpItem.belongTo && tmpItem.belongTo.GetComponent<MapAgent>())	// If this item belong to a mapagent 
			{
				// Taking an item from a merchant takes money from the balance. Items belonging to
				// a map agent are charged at sellCost, others at buyCost.
				if (GetComponent<Merchant>().needItem && _item.name == GetComponent<Merchant>().needItem.name)	// if merchant wants to buy this item and it has a higher buying rate
					UITrading.code.balance = (int)(UITrading.code.balance - (float)tmpItem.buyCost * GetComponent<Merchant>().payMoreRate);	// Pay more 
				else// If not buy 
					UITrading.code.balance -= tmpItem.sellCost;	// Pay less 
			}
			else// if not belong to a mapagent 
			{
				if (GetComponent<Merchant>().needItem && _item.name == GetComponent<Merchant>().needItem.name)	// If merchant wants to buy this item and it has a higher buying rate 
					UITrading.code.balance = (int)(UITrading.code.balance - (float)tmpItem.buyCost * GetComponent<Merchant>().payMoreRate);	// Pay more 
				else// If not buy 
					UITrading.code.balance -= tmpItem.buyCost;	// Pay less 
			}
		}

		// Owner is cleared only if this storage owns the item, so it does not undo a new owner
		// that was already set.
		if (tmpItem.owner && tmpItem.owner == transform)		// If this item has an owner and the owner is itself 
			tmpItem.owner = null;								// Set new owner 

		items.RemoveItem(_item);								// Removes the item from the list 

		tmpItem = null;							// Unlink temp pointer 
		
		if (inventory)							// If this script host an inventory 
			inventory.Refresh();				// refresh the inventory 

		GetFoodAmount();						// refresh food
	}

	// Set belonging to for anything in the storage
	public virtual void SetBelonging()
	{
		if (items.items.Length > 0)								// if the items have at least one 
		{
			foreach (Transform item in items.items)					// for each item 
			{
				if (item)											// if the item is not null
				{
					// Marks each item with its origin, which the balance rules in AddItem and
					// RemoveItem read later.
					item.GetComponent<Item>().belongTo = transform;	// Set its belonging object to this storages' transform
					item.GetComponent<Item>().GetCost();            // Refresh item cost
				}
			}
		}
	}

	// Get storage food amount
	public virtual int GetFoodAmount()
	{
		int foodAmount = 0;					// Create field foodAmount 

		// Only MapAgent storages update the food label. All others return 0.
		if (GetComponent<MapAgent>())		//如果该storage属于mapagent类型
		{
			if (items.items.Length > 0)                             //如果该storage中不为空
			{
				foreach (Transform item in items.items)			// Go through all the items in the store
				{
					// Only Food components with isFood set are counted, so morale-only items are
					// excluded.
					if (item && item.GetComponent<Food>() && item.GetComponent<Food>().isFood)		// If this item exist and can host Food script, moreover, this item can host script food
						foodAmount += item.GetComponent<Item>().amount;		// Add to all food amount 
				}
			}

			UICombat.code.txtFood.text = foodAmount.ToString();		// Show food amount on UI
		}

		return foodAmount;			// return the amount 
	}

	// Use storage food to heal/feed/...
	public virtual void ConsumeFood(int neededAmount)
	{
		// RemoveItem changes items.items during this loop. This is only sound if the array is
		// replaced rather than changed in place.
		foreach (Transform item in items.items)										// Go through all the items in the store
			if (item && item && item.GetComponent<Food>() && item.GetComponent<Food>().isFood)		// If this item can host food script and is indeed food    
			{
				Item tmpItem = item.GetComponent<Item>();

				// Food is used up item by item in list order until the need is met. For example, a
				// need of 7 against stacks of 5 and 4 removes the first stack and leaves 2 in the
				// second.
				if (neededAmount > tmpItem.amount)				// If the needed amount is greater than the amount inside item 
				{
					neededAmount -= tmpItem.amount;				// Minus value neededamount - itemamount
					RemoveItem(item); 
					Destroy(item.gameObject);
				}
				else											// If needed amount is ... 
				{

					// An exact match removes the item, then sets its amount to 0 on an object that
					// is about to be destroyed.
					if (neededAmount == tmpItem.amount)			// If needed amount exquals to what is inside item 
					{
						RemoveItem(item);
						Destroy(item.gameObject);
					}

					tmpItem.amount = tmpItem.amount - neededAmount; // Set item amount as itemamount - neededamount
					neededAmount = 0;							

					break;										// Break all the loops 
				}
			}

		if(GetFoodAmount() <= 0)									// if the storage is running out of food 
		{
			// Output food finished infomation on UI
			switch (UISettings.code.language)
			{
				case 0:
					UICombat.code.AddRollHint("Food is finished!", Color.red, null);			

					break;
				case 1:
					UICombat.code.AddRollHint("没有食物了!", Color.red, null);
					break;
            }

			
		}
	}

	// Get all the item cost
	public virtual int GetAllItemCost()
	{
		int totalCost = 0;			// Create field totalCost

		foreach (Transform item in items.items)			// Go through all the items 					
		{
			if (item)									// If the item exist 
			{
				item.GetComponent<Item>().GetCost();	// Query cost for each item

				// The total uses sellCost, which is what a merchant would pay for the lot.
				totalCost += item.GetComponent<Item>().sellCost;		// Add all item's sell cost 
			}
		}

		return totalCost;		// return the amount			
	}
}
