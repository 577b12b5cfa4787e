/*
 * Drives a tabbed information screen in Unity, showing one content panel at a time. Awake
 * registers a singleton, Start hides the object, and OnEnable opens it on the factions panel each
 * time it is shown. Each Button* handler calls ResetAllPanels, enables its own panel and fills it
 * from the MapAgent.code, Global.code and RM.code singletons. The tribute and truce handlers hide
 * this screen and pass control to UIConfirmation.code, whose backToPanel points back here. List
 * views are rebuilt by destroying a holder's children and creating one prefab row for each
 * non-null entry.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class UIData : MonoBehaviour
{
	[NonSerialized]
	public static UIData code;

	private Character _Character;

	public GameObject panelQuests;

	public GameObject panelFactions;

	public GameObject panelEmail;

	public GameObject panelNotes;

	public GameObject panelReport;

	public GameObject panelSquadInfo;

	public GameObject panelWeaponInfo;

	public GameObject panelArmorInfo;

	public GameObject panelFinancial;

	public GameObject btnSquadDetail;

	public Transform prefSquadDetailBar;

	public Transform squadDetailHolder;

	public GameObject btnWeaponDetail;

	public Transform prefWeaponDetailBar;

	public Transform weaponDetailHolder;

	public Text textMorale;

	public Text textFoodMoraleBuff;

	public Text textSaleryMoraleBuff;

	public Text playerKills;

	public Text partyKills;

	public Text playerDeathes;

	public Text partyDeathes;

	public Text battlesWon;

	public Text battlesLose;

	public Text moneyMade;

	/// <summary>
	/// Its non-null items are the quests listed by RefreshQuests.
	/// </summary>
	public CommonArray activeQuests;

	public Transform questButtonGroup;

	public Transform stepTextPref;

	public Transform stepTextHolder;

	public Transform factionButtonGroup;

	public Text factionName;

	public Text factionDescription;

	public Text factionRelationship;

	public Text factionWealth;

	public Text factionIncome;

	public Text factionPower;

	public RawImage factionProfile;

	public Text factionTerritories;

	public Text factionEnemies;

	public Text factionStrength;

	public Text factionWeakness;

	/// <summary>
	/// Faction last passed to ShowFaction with a non-null value; the tribute and truce handlers act
	/// on it, and RefreshFactions shows it again instead of the default faction.
	/// </summary>
	public Faction curFaction;

	public Button btnDemandTribute;

	public Button btnPayTribute;

	public Button btnTruce;

	public Text textWageDue;

	public Button btnPayWage;

	public virtual void Awake()
	{
		// Only the first instance registers itself, so a later copy does not replace the reference
		// other scripts already hold.
		if (!code)
		{
			code = this;
		}
	}

	public virtual void Start()
	{
		// Hiding in Start makes the screen begin closed, so OnEnable's setup runs when something
		// later activates it.
		base.gameObject.SetActive(false);
	}

	public virtual void ButtonQuests()
	{
		ResetAllPanels();
		panelQuests.SetActive(true);
		RefreshQuests();
	}

	public virtual void ButtonAchievements()
	{
		ResetAllPanels();
		panelEmail.SetActive(false);
	}

	public virtual void ButtonFactions()
	{
		ResetAllPanels();
		panelFactions.SetActive(true);
		RefreshFactions();
	}

	public virtual void ButtonEmail()
	{
		ResetAllPanels();
		panelEmail.SetActive(true);
	}

	public virtual void ButtonReport()
	{
		ResetAllPanels();
		panelReport.SetActive(true);
		RefreshReports();
	}

	public virtual void ButtonFinancal()
	{
		ResetAllPanels();
		panelFinancial.SetActive(true);
		textWageDue.text = MapAgent.code.wageDue.ToString();
		// The pay button is enabled only when wage is owed; zero or a negative wageDue leaves it
		// disabled.
		if (MapAgent.code.wageDue > 0)
		{
			btnPayWage.interactable = true;
		}
		else
		{
			btnPayWage.interactable = false;
		}
	}

	public virtual void ButtonDemandTribute()
	{
		// In this handler the demand is always refused. Relationship drops by 5 before the message
		// is built, so the message shows the new value. The cooldown of 100 keeps ShowFaction from
		// re-enabling the demand button until demandTributeCD is 0 or less.
		base.gameObject.SetActive(false);
		UIConfirmation.code.gameObject.SetActive(true);
		curFaction.AddRelationship(-5);
		UIConfirmation.code.txt.text = curFaction.GetComponent<Faction>().GetName() + " refused to pay you any tribute. Your relationship with them decreased to " + curFaction.relationship.ToString();
		UIConfirmation.code.groupClose.SetActive(true);
		UIConfirmation.code.backToPanel = base.gameObject;
		curFaction.demandTributeCD = 100;
	}

	public virtual void ButtonPayTribute()
	{
		base.gameObject.SetActive(false);
		UIConfirmation.code.gameObject.SetActive(true);
		// AddCoin(-1000) serves as both the check and the payment. Relationship rises by 10 only
		// when it returns true. No cooldown is set, so ShowFaction enables this button again for
		// any non-player faction.
		if (MapAgent.code.AddCoin(-1000))
		{
			curFaction.AddRelationship(10);
			UIConfirmation.code.txt.text = curFaction.GetComponent<Faction>().GetName() + " accepted your tribute. Your relationship with them increased to " + curFaction.relationship.ToString();
		}
		else
		{
			UIConfirmation.code.txt.text = "You need at least 1000 credits to pay a tribute!";
		}
		UIConfirmation.code.groupClose.SetActive(true);
		UIConfirmation.code.backToPanel = base.gameObject;
	}

	public virtual void ButtonTruce()
	{
		// The truce request is always rejected here, and truceCD is set to 100, which ShowFaction
		// checks before enabling the truce button.
		base.gameObject.SetActive(false);
		UIConfirmation.code.gameObject.SetActive(true);
		UIConfirmation.code.txt.text = curFaction.GetComponent<Faction>().GetName() + " rejected your request to truce.";
		UIConfirmation.code.groupClose.SetActive(true);
		UIConfirmation.code.backToPanel = base.gameObject;
		curFaction.truceCD = 100;
	}

	public virtual void RefreshReports()
	{
		// Both morale lines are hidden first. Only the food line is shown again, when stored food
		// is 0 or less, and the salary line stays hidden. For a language other than 0 or 1, the
		// texts keep their previous contents.
		textFoodMoraleBuff.gameObject.SetActive(false);
		textSaleryMoraleBuff.gameObject.SetActive(false);
		if (MapAgent.code._Storage.GetFoodAmount() <= 0)
		{
			textFoodMoraleBuff.gameObject.SetActive(true);
		}
		if (UISettings.code.language == 0)
		{
			textFoodMoraleBuff.text = "No Food -2";
			playerKills.text = "Your kills: " + MapAgent.code.playerTotalKills.ToString();
			playerDeathes.text = "Injured Times: " + MapAgent.code.playerDeathes.ToString();
			partyKills.text = "Party kills: " + MapAgent.code.partyKills.ToString();
			partyDeathes.text = "Total Party Casualties: " + MapAgent.code.partyDeathes.ToString();
			battlesWon.text = "Battles Won: " + MapAgent.code.battlesWon.ToString();
			battlesLose.text = "Battles Lost: " + MapAgent.code.battlesLose.ToString();
			moneyMade.text = "Total Money Made: " + MapAgent.code.moneyMade.ToString();
		}
		else if (UISettings.code.language == 1)
		{
			textFoodMoraleBuff.text = "食物不足-2";
			playerKills.text = "你击毙: " + MapAgent.code.playerTotalKills.ToString();
			playerDeathes.text = "受伤次数: " + MapAgent.code.playerDeathes.ToString();
			partyKills.text = "部队击毙: " + MapAgent.code.partyKills.ToString();
			partyDeathes.text = "部队阵亡: " + MapAgent.code.partyDeathes.ToString();
			battlesWon.text = "战胜: " + MapAgent.code.battlesWon.ToString();
			battlesLose.text = "战败: " + MapAgent.code.battlesLose.ToString();
			moneyMade.text = "总金钱获得: " + MapAgent.code.moneyMade.ToString();
		}
	}

	public virtual void RefreshQuests()
	{
		// Old quest buttons and step lines are removed before the list is rebuilt.
		foreach (Transform child in questButtonGroup)
		{
			Destroy(child.gameObject);
		}
		foreach (Transform child in stepTextHolder)
		{
			Destroy(child.gameObject);
		}
		Transform[] quests = activeQuests.items;
		for (int i = 0; i < quests.Length; i++)
		{
			if (quests[i])
			{
				Transform button = Instantiate<Transform>(RM.code.questButton, Vector3.zero, Quaternion.identity);
				// Assigning Transform.parent keeps the world transform, so the scale is reset
				// afterwards to fit the layout at size one.
				button.parent = questButtonGroup;
				button.localScale = Vector3.one;
				Quest quest = quests[i].GetComponent<Quest>();
				QuestButton questButton = button.GetComponent<QuestButton>();
				questButton.text.text = quest.questName;
				questButton.quest = quest;
				// ShowQuest clears stepTextHolder on every call, so after the loop the holder
				// shows only the steps of the last non-null quest.
				ShowQuest(quest);
			}
		}
	}

	public virtual void ShowQuest(Quest quest)
	{
		foreach (Transform child in stepTextHolder)
		{
			Destroy(child.gameObject);
		}
		// Steps are numbered from 1 in child order, so the third child Step reads "3." followed by
		// its description.
		int stepNumber = 0;
		foreach (Transform step in quest.transform)
		{
			stepNumber++;
			Transform stepText = Instantiate<Transform>(stepTextPref, transform.position, Quaternion.identity);
			stepText.parent = stepTextHolder;
			stepText.localScale = Vector3.one;
			stepText.GetComponent<Text>().text = stepNumber.ToString() + "." + step.GetComponent<Step>().GetDescription();
		}
	}

	public virtual void RefreshFactions()
	{
		// Nothing is cleared or rebuilt when Global.code is absent.
		if (Global.code)
		{
			factionName.text = string.Empty;
			factionDescription.text = string.Empty;
			factionRelationship.text = string.Empty;
			factionPower.text = string.Empty;
			factionWealth.text = string.Empty;
			factionIncome.text = string.Empty;
			factionEnemies.text = string.Empty;
			factionStrength.text = string.Empty;
			factionWeakness.text = string.Empty;
			foreach (Transform child in factionButtonGroup)
			{
				Destroy(child.gameObject);
			}
			Transform[] factions = Global.code.factions.items;
			for (int i = 0; i < factions.Length; i++)
			{
				if (factions[i])
				{
					Faction faction = factions[i].GetComponent<Faction>();
					// Factions flagged dontShowOnPDA get no button; ShowFaction also leaves them
					// out of enemy lists.
					if (!faction.dontShowOnPDA)
					{
						Transform button = Instantiate<Transform>(RM.code.questButton, Vector3.zero, Quaternion.identity);
						button.SetParent(factionButtonGroup);
						QuestButton questButton = button.GetComponent<QuestButton>();
						questButton.text.text = faction.GetComponent<Faction>().GetName();
						questButton.faction = faction;
						button.localScale = Vector3.one;
					}
				}
			}
			// Reopens the previously viewed faction when there is one; otherwise it falls back to
			// the faction found for FactionIndex.fca.
			if (curFaction)
			{
				ShowFaction(curFaction);
			}
			else
			{
				ShowFaction(Global.code.GetFactionByIndex(FactionIndex.fca));
			}
		}
	}

	public virtual void RefreshWeaponInfo()
	{
		ResetAllPanels();
		panelWeaponInfo.SetActive(true);
		foreach (Transform child in weaponDetailHolder)
		{
			Destroy(child.gameObject);
		}
		// bubbleSort reorders RM.code.weapons in place, so the rows appear cheapest first and the
		// shared array stays sorted afterwards.
		bubbleSort(RM.code.weapons);
		Transform[] weapons = RM.code.weapons;
		for (int i = 0; i < weapons.Length; i++)
		{
			if (weapons[i])
			{
				Item item = weapons[i].GetComponent<Item>();
				// The return value is not used; the row then reads item.buyCost.
				item.GetCost();
				Transform bar = Utility.Instantiate(prefWeaponDetailBar);
				WeaponDetailBar detailBar = bar.GetComponent<WeaponDetailBar>();
				detailBar.weaponname.text = weapons[i].name;
				Weapon weapon = weapons[i].GetComponent<Weapon>();
				// A damage of zero or less is drawn in red, and so is a bullet speed of zero or
				// less further down.
				if (!(weapon.damage > 0))
				{
					detailBar.damage.color = Color.red;
				}
				detailBar.damage.text = "Damage " + weapon.damage.ToString();
				if (!(weapon.bulletSpeed > 0))
				{
					detailBar.bulletSpeed.color = Color.red;
				}
				detailBar.bulletSpeed.text = "Velocity " + weapon.bulletSpeed.ToString();
				detailBar.magSize.text = "Mag " + weapon.magSize.ToString();
				detailBar.ammoType.text = weapon.ammoPrefab.name;
				detailBar.cost.text = "Cost " + item.buyCost.ToString();
				detailBar.icon.texture = item.icon;
				bar.parent = weaponDetailHolder;
				bar.localScale = new Vector3(0.8f, 0.8f, 0.8f);
			}
		}
	}

	/// <summary>
	/// Reuses the weapon panel, holder and row prefab. The damage field shows armor and the speed
	/// field shows camouflage. t must be exactly "armor" or "helmet" to match an item type; any
	/// other value leaves the panel empty.
	/// </summary>
	public virtual void RefreshArmorInfo(string t)
	{
		ResetAllPanels();
		panelWeaponInfo.SetActive(true);
		foreach (Transform child in weaponDetailHolder)
		{
			Destroy(child.gameObject);
		}
		bubbleSort(RM.code.clothing);
		Transform[] clothing = RM.code.clothing;
		for (int i = 0; i < clothing.Length; i++)
		{
			// Entries without an Equipment component are skipped.
			if (clothing[i] && clothing[i].GetComponent<Equipment>())
			{
				Item item = clothing[i].GetComponent<Item>();
				bool show = false;
				if (t == "armor" && item.itemType == ItemType.armor)
				{
					show = true;
				}
				else if (t == "helmet" && item.itemType == ItemType.helmet)
				{
					show = true;
				}
				if (show)
				{
					item.GetCost();
					Equipment equipment = clothing[i].GetComponent<Equipment>();
					Transform bar = Utility.Instantiate(prefWeaponDetailBar);
					WeaponDetailBar detailBar = bar.GetComponent<WeaponDetailBar>();
					detailBar.weaponname.text = clothing[i].name;
					detailBar.damage.text = "Armor " + equipment.armor.ToString();
					detailBar.bulletSpeed.text = "Camo " + equipment.camouflage.ToString();
					detailBar.cost.text = "Cost " + item.buyCost.ToString();
					detailBar.icon.texture = item.icon;
					bar.parent = weaponDetailHolder;
					bar.localScale = new Vector3(0.8f, 0.8f, 0.8f);
				}
			}
		}
	}

	/// <summary>
	/// Sorts in place by ascending Item.cost and returns the same array. Each outer pass scans one
	/// fewer slot, because the largest remaining cost has already moved to the end. Example with
	/// costs [30,10,20]: the first pass swaps twice to give [10,20,30], the second compares 10 and
	/// 20 and keeps them, and the third does nothing. Equal costs are never swapped, so their
	/// relative order is kept.
	/// </summary>
	public virtual Transform[] bubbleSort(Transform[] arr)
	{
		for (int remaining = arr.Length; remaining > 0; remaining--)
		{
			for (int i = 0; i < remaining - 1; i++)
			{
				if (arr[i].GetComponent<Item>().cost > arr[i + 1].GetComponent<Item>().cost)
				{
					Transform temp = arr[i];
					arr[i] = arr[i + 1];
					arr[i + 1] = temp;
				}
			}
		}
		return arr;
	}

	public virtual void RefreshSquadInfo()
	{
		ResetAllPanels();
		panelSquadInfo.SetActive(true);
		foreach (Transform child in squadDetailHolder)
		{
			Destroy(child.gameObject);
		}
		Transform[] units = RM.code.allUnits.items;
		for (int i = 0; i < units.Length; i++)
		{
			if (units[i])
			{
				NPCGen npc = units[i].GetComponent<NPCGen>();
				// GetCost is called twice, and the displayed cost comes from the second call.
				npc.GetCost();
				Transform bar = Utility.Instantiate(prefSquadDetailBar);
				SquadDetailBar detailBar = bar.GetComponent<SquadDetailBar>();
				detailBar.squadname.text = units[i].name;
				detailBar.marksmanship.text = "Marksmanship " + npc.marksmanship.ToString();
				detailBar.health.text = "Constitution " + npc.constitution.ToString();
				detailBar.speed.text = "Agility " + npc.agility.ToString();
				detailBar.cost.text = "cost " + npc.GetCost().ToString();
				bar.parent = squadDetailHolder;
				bar.localScale = new Vector3(0.8f, 0.8f, 0.8f);
			}
		}
	}

	/// <summary>
	/// A null argument changes nothing, including curFaction.
	/// </summary>
	public virtual void ShowFaction(Faction faction)
	{
		if (faction)
		{
			curFaction = faction;
			factionName.text = faction.GetComponent<Faction>().GetName();
			factionIncome.text = "Income/Day: " + faction.GetIncome().ToString();
			factionWealth.text = "Wealth: " + faction.wealth.ToString();
			// All three buttons start disabled, so for the player's own faction they stay off.
			btnDemandTribute.interactable = false;
			btnTruce.interactable = false;
			btnPayTribute.interactable = false;
			if (faction.factionIndex != FactionIndex.player)
			{
				if (faction.demandTributeCD <= 0)
				{
					btnDemandTribute.interactable = true;
				}
				// Truce is offered only to an enemy faction whose truce cooldown has reached 0 or
				// less.
				if (faction.truceCD <= 0 && faction.IsEnemyFactionToPlayer())
				{
					btnTruce.interactable = true;
				}
				btnPayTribute.interactable = true;
			}
			string territoryList = null;
			// Each territory name is taken from its Army component and followed by ", ", so two
			// territories A and B give "A, B, ". An empty territories array shows "None".
			if (faction.territories.items.Length > 0)
			{
				Transform[] territories = faction.territories.items;
				for (int i = 0; i < territories.Length; i++)
				{
					if (territories[i])
					{
						territoryList = territoryList + (territories[i].GetComponent<Army>().GetName() + ", ");
					}
				}
			}
			else
			{
				territoryList = "None";
			}
			factionTerritories.text = territoryList;
			string enemyList = null;
			Transform[] enemies = faction.enemyFactions.items;
			for (int i = 0; i < enemies.Length; i++)
			{
				if (enemies[i])
				{
					Faction enemy = enemies[i].GetComponent<Faction>();
					if (!enemy.dontShowOnPDA)
					{
						enemyList = enemyList + (enemy.GetComponent<Faction>().GetName() + ", ");
					}
				}
			}
			factionEnemies.text = enemyList;
			factionProfile.texture = faction.icon;
			// Picks the entry at the current language index: 0 for the English texts in
			// RefreshReports and 1 for the Chinese ones.
			if (faction.strengthes.Length > 0)
			{
				factionStrength.text = faction.strengthes[UISettings.code.language];
			}
			if (faction.weaknesses.Length > 0)
			{
				factionWeakness.text = faction.weaknesses[UISettings.code.language];
			}
			// "At War" takes precedence over the relationship value. "Friendly" needs more than
			// 50, so 50 itself is Neutral, and a non-enemy at 60 shows "60(Friendly)".
			string relationshipLabel = "(Neutral)";
			if (faction.IsEnemyFactionToPlayer())
			{
				relationshipLabel = "(At War)";
			}
			else if (faction.relationship > 50)
			{
				relationshipLabel = "(Friendly)";
			}
			factionRelationship.text = faction.relationship.ToString() + relationshipLabel;
			factionPower.text = faction.GetTotalStrength().ToString();
		}
	}

	public virtual void PayWage()
	{
		// ButtonFinancal runs again after paying so the wage due and the button state show the new
		// value.
		UIParty.code.PaySalery();
		ButtonFinancal();
	}

	public virtual void OnEnable()
	{
		// Every time the screen is shown it opens on the factions panel and resets the cursor. The
		// squad and weapon detail buttons are visible only when running in the editor.
		ResetAllPanels();
		ButtonFactions();
		if (RM.code)
		{
			Cursor.SetCursor(RM.code.cursorNormal, Vector2.zero, CursorMode.Auto);
		}
		if (Application.isEditor)
		{
			btnSquadDetail.SetActive(true);
			btnWeaponDetail.SetActive(true);
		}
		else
		{
			btnSquadDetail.SetActive(false);
			btnWeaponDetail.SetActive(false);
		}
		if (UICombat.code)
		{
			UICombat.code.HidePanels();
		}
	}

	public virtual void ResetAllPanels()
	{
		// Every Button* and Refresh*Info method calls this before enabling its own panel, so at
		// most one of these seven panels is visible.
		panelQuests.SetActive(false);
		panelFactions.SetActive(false);
		panelEmail.SetActive(false);
		panelReport.SetActive(false);
		panelSquadInfo.SetActive(false);
		panelWeaponInfo.SetActive(false);
		panelFinancial.SetActive(false);
	}

	public virtual void OnDisable()
	{
		// Combat panels are hidden on close as well as on open, and this also runs when Start or
		// Quit deactivates the object.
		if (UICombat.code)
		{
			UICombat.code.HidePanels();
		}
	}

	public virtual void Quit()
	{
		// Deactivating the object triggers OnDisable.
		base.gameObject.SetActive(false);
	}

	public virtual void Main()
	{
	}
}
