/*
 * Drives the trade and loot screen between the player's inventory and a second inventory, which is
 * a merchant in trade mode or a lootable storage otherwise. The balance field is set outside this
 * class. It is negative when the player owes money and positive when the player is owed. Deal
 * settles it in coins. In trade mode, Quit calls Revert, which sends back each item whose belongTo
 * does not match the side holding it. Set isTrading before enabling the object, because OnEnable
 * and OnDisable branch on it. UITrading.code holds the single instance. Enabling and disabling the
 * screen also toggles UITown, UIPrisoners and UICombat panels.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class UITrading : MonoBehaviour
{
	[NonSerialized]
	public static UITrading code;

	private Character _Character;

	public Inventory playerInventory;

	public Inventory merchantInventory;

	public UnityEngine.UI.Text balanceText;

	public int balance;

	public UnityEngine.UI.Text creditsPlayer;

	public UnityEngine.UI.Text creditsMerchant;

	public UnityEngine.UI.Text merchantNameText;

	public UnityEngine.UI.Text discountText;

	public UnityEngine.UI.RawImage discountIcon;

	public UnityEngine.UI.Button btnDeal;

	public GameObject scrollbarMerchant;

	public GameObject scrollbarPlayer;

	public Camera uicam;

	public GameObject lootOptionGroup;

	public GameObject tradeOptionGroup;

	public bool isTrading;

	public virtual void Awake()
	{
		// Only the first instance claims code and schedules hiding; any later instance is left
		// untouched.
		if (!(bool)code)
		{
			code = this;
			StartCoroutine(Initiate());
		}
	}

	/// <summary>
	/// Keeps the panel active for one frame, then deactivates it, so the screen starts closed.
	/// </summary>
	public virtual IEnumerator Initiate()
	{
		yield return null;
		gameObject.SetActive(false);
	}

	public virtual void Update()
	{
		if (isTrading)
		{
			// The sign picks the label: -30 shows "Pay 30", 45 shows "Get 45", and 0 shows nothing
			// and disables the Deal button below.
			if (balance == 0)
			{
				balanceText.text = string.Empty;
			}
			if (balance < 0)
			{
				balanceText.text = RuntimeServices.op_Addition("Pay ", Mathf.Abs(balance).ToString());
			}
			if (balance > 0)
			{
				balanceText.text = RuntimeServices.op_Addition("Get ", Mathf.Abs(balance).ToString());
			}
			if (balance != 0)
			{
				btnDeal.interactable = true;
			}
			else
			{
				btnDeal.interactable = false;
			}
			if ((bool)merchantInventory.storage)
			{
				creditsMerchant.text = merchantInventory.storage.credits.ToString();
			}
		}
		// Player credits refresh in loot mode too, while merchant credits refresh only while
		// trading.
		if ((bool)playerInventory.storage)
		{
			creditsPlayer.text = playerInventory.storage.credits.ToString();
		}
	}

	public virtual void OnEnable()
	{
		// Every opening starts from a zero balance, so nothing owed carries over from an earlier
		// session.
		balance = 0;
		scrollbarMerchant.SetActive(false);
		scrollbarPlayer.SetActive(false);
		if ((bool)RM.code)
		{
			Cursor.SetCursor(RM.code.cursorNormal, Vector2.zero, CursorMode.Auto);
		}
		if (isTrading)
		{
			lootOptionGroup.SetActive(false);
			tradeOptionGroup.SetActive(true);
			discountText.text = string.Empty;
			// Trade mode needs merchantInventory.storage set. A Merchant with a needItem gets a
			// note of its payMoreRate as a floored percent, e.g. 1.25 gives 125.
			if ((bool)(merchantInventory.storage.GetComponent(typeof(Merchant)) as Merchant) && (bool)((Merchant)merchantInventory.storage.GetComponent(typeof(Merchant))).needItem)
			{
				// Only languages 0 and 1 have text; any other value keeps the empty text set just
				// before this check.
				switch (UISettings.code.language)
				{
				case 0:
					discountText.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("This trader will pay ", Mathf.Floor(((Merchant)merchantInventory.storage.GetComponent(typeof(Merchant))).payMoreRate * 100f)), "% for "), (((Item)((Merchant)merchantInventory.storage.GetComponent(typeof(Merchant))).needItem.GetComponent(typeof(Item))).GetName()));
					break;
				case 1:
					discountText.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("商人愿意支付", Mathf.Floor(((Merchant)merchantInventory.storage.GetComponent(typeof(Merchant))).payMoreRate * 100f)), "% 来采购 "), (((Item)((Merchant)merchantInventory.storage.GetComponent(typeof(Merchant))).needItem.GetComponent(typeof(Item))).GetName()));
					break;
				}
				discountIcon.texture = ((Item)((Merchant)merchantInventory.storage.GetComponent(typeof(Merchant))).needItem.GetComponent(typeof(Item))).icon;
				// Alpha 1 shows the needed item's icon, and the else branch hides it with alpha 0
				// rather than deactivating it.
				Color color = discountIcon.color;
				color.a = 1;
				discountIcon.color = color;
			}
			else
			{
				discountText.text = string.Empty;
				Color color = discountIcon.color;
				color.a = 0;
				discountIcon.color = color;
			}
		}
		else
		{
			lootOptionGroup.SetActive(true);
			tradeOptionGroup.SetActive(false);
		}
		// Links the player inventory and MapAgent's storage to each other before SetBelonging runs
		// on either side.
		if ((bool)MapAgent.code)
		{
			playerInventory.storage = MapAgent.code._Storage;
			MapAgent.code._Storage.inventory = playerInventory;
			if ((bool)merchantInventory.storage)
			{
				merchantNameText.text = ((UnityEngine.Object)merchantInventory.storage).name;
			}
			if ((bool)merchantInventory.storage)
			{
				merchantInventory.storage.SetBelonging();
			}
			if ((bool)playerInventory.storage)
			{
				playerInventory.storage.SetBelonging();
			}
		}
		if ((bool)UICombat.code)
		{
			UICombat.code.HidePanels();
		}
	}

	public virtual IEnumerator Destroy()
	{
		yield return null;
	}

	public virtual void OnDisable()
	{
		if ((bool)playerInventory && (bool)playerInventory.storage)
		{
			playerInventory.storage.SetBelonging();
		}
		if ((bool)merchantInventory && (bool)merchantInventory.storage)
		{
			merchantInventory.storage.SetBelonging();
		}
		// Returning to the World scene while at a Location reopens the town panel.
		if ((bool)MapAgent.code && (bool)MapAgent.code.curLocation && (bool)(MapAgent.code.curLocation.GetComponent(typeof(Location)) as Location) && Application.loadedLevelName == "World")
		{
			UITown.code.gameObject.SetActive(true);
		}
		// Closing a loot screen outside the World scene with a current army ends the battle. Any
		// non-null surrendered unit opens the capture screen; otherwise the world loads.
		if (Application.loadedLevelName != "World" && (bool)MapAgent.code.curArmy && !isTrading)
		{
			Global.code.surrenderedUnits.ArrangeItems();
			bool anySurrendered = default(bool);
			if (Global.code.surrenderedUnits.items.Length > 0)
			{
				foreach (Transform unit in Global.code.surrenderedUnits.items)
				{
					if ((bool)unit)
					{
						anySurrendered = true;
						break;
					}
				}
				if (anySurrendered)
				{
					UIPrisoners.code.isCapture = true;
					UIPrisoners.code.gameObject.SetActive(true);
				}
				else
				{
					MapAgent.code.LoadWorld();
				}
			}
			else
			{
				MapAgent.code.LoadWorld();
			}
		}
		if ((bool)UICombat.code)
		{
			UICombat.code.HidePanels();
		}
	}

	public virtual void Revert()
	{
		// Undoes uncommitted moves. A player-side item that does not belong to MapAgent goes back
		// to the merchant. A merchant-side item that does not belong to the merchant storage goes
		// back to the player.
		Transform[] items = playerInventory.storage.items.items;
		foreach (Transform playerItem in items)
		{
			if ((bool)playerItem && (UnityEngine.Object)(playerItem.GetComponent(typeof(Item)) as Item).belongTo != (UnityEngine.Object)MapAgent.code.transform)
			{
				merchantInventory.storage.AddItem(playerItem);
				playerInventory.storage.RemoveItem(playerItem);
			}
		}
		Transform[] items2 = merchantInventory.storage.items.items;
		foreach (Transform merchantItem in items2)
		{
			if ((bool)merchantItem && (UnityEngine.Object)(merchantItem.GetComponent(typeof(Item)) as Item).belongTo != (UnityEngine.Object)merchantInventory.storage.transform)
			{
				playerInventory.storage.AddItem(merchantItem);
				merchantInventory.storage.RemoveItem(merchantItem);
			}
		}
	}

	public virtual void Deal()
	{
		// Player pays: AddCoin with the negative balance must succeed before the merchant gains
		// the amount. E.g. -30 raises merchant credits from 100 to 130. If AddCoin fails, balance
		// stays unchanged.
		if (balance < 0)
		{
			if (MapAgent.code.AddCoin(balance))
			{
				merchantInventory.storage.credits = merchantInventory.storage.credits - balance;
				if ((bool)playerInventory && (bool)playerInventory.storage)
				{
					playerInventory.storage.SetBelonging();
				}
				if ((bool)merchantInventory && (bool)merchantInventory.storage)
				{
					merchantInventory.storage.SetBelonging();
				}
				balance = 0;
			}
		}
		else if (merchantInventory.storage.credits - balance >= 0)
		{
			// Player is owed: the merchant must afford it. E.g. balance 40 against 100 credits
			// leaves 60, while against 30 credits the prompt shows and nothing changes.
			MapAgent.code.AddCoin(balance);
			merchantInventory.storage.credits = merchantInventory.storage.credits - balance;
			if ((bool)playerInventory && (bool)playerInventory.storage)
			{
				playerInventory.storage.SetBelonging();
			}
			if ((bool)merchantInventory && (bool)merchantInventory.storage)
			{
				merchantInventory.storage.SetBelonging();
			}
			balance = 0;
		}
		else
		{
			UICombat.code.AddPrompt("This merchant doesn't have enough money.");
		}
	}

	public virtual void TakeAll()
	{
		bool allTaken = true;
		// Moves each merchant item the player storage accepts; refused items stay with the
		// merchant, then both views refresh.
		Transform[] items = merchantInventory.storage.items.items;
		foreach (Transform item in items)
		{
			if ((bool)item)
			{
				if (playerInventory.storage.AddItem(item))
				{
					merchantInventory.storage.RemoveItem(item);
				}
				else
				{
					allTaken = false;
				}
			}
		}
		playerInventory.Refresh();
		merchantInventory.Refresh();
	}

	public virtual void Quit()
	{
		// Trade mode undoes unpaid moves before closing, while loot mode keeps whatever was taken.
		if (isTrading)
		{
			Revert();
		}
		gameObject.SetActive(false);
	}

	public virtual void Main()
	{
	}
}
