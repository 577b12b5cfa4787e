/*
 * Drives the combat and world-map HUD as a scene singleton. Awake claims the static code
 * reference, hides transient panels, clears leftover roll-hint lines and schedules the periodic CS
 * and CS20 refreshes. Other scripts post short-lived messages through the Add/Show methods, and
 * most of these pair SetActive with Invoke/CancelInvoke so that a later call replaces an earlier
 * pending hide. Update runs every frame: it fades the hit indicator, keeps the tooltip, item
 * description and dragged-item icon under the mouse, and redraws credits and morale from
 * MapAgent.code. Text is picked by UISettings.code.language, with 0 giving English and 1 giving
 * Chinese.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.UI;
using UnityScript.Lang;

[Serializable]
public class UICombat : MonoBehaviour
{
	/// <summary>
	/// Static handle other scripts use to reach the HUD. Only the first instance's Awake sets it;
	/// later instances leave it alone and schedule nothing.
	/// </summary>
	[NonSerialized]
	public static UICombat code;

	/// <summary>
	/// Panels shown on the world map and hidden in combat. SetActiveWorldPanels toggles them and
	/// skips null entries.
	/// </summary>
	public GameObject[] hideInCombatPanels;

	/// <summary>
	/// Mirror of hideInCombatPanels: these are hidden on the world map and shown in combat.
	/// </summary>
	public GameObject[] hideInWorldPanels;

	public Transform objectIndicatorHolder;

	public GameObject hintPanel;

	public Transform hintBG;

	public Text hint;

	public GameObject promptPanel;

	public Text prompt;

	public Transform healthBar;

	public Text healthText;

	public Text ammoText;

	public Text medicalKitText;

	public Text grenadeText;

	public Text armorText;

	public RawImage fireMode;

	public GameObject cornerHintPanel;

	public Text cornerHintText;

	public GameObject rollHintPanel;

	public GameObject pausePanel;

	public GameObject healingIndicatorPanel;

	public Image healingProgress;

	public Image healingIcon;

	public Text healingText;

	public Text timer;

	public Text objectiveText;

	public GameObject controlPointPanel;

	public GameObject controlPointBar;

	public RawImage flagPlayer;

	public RawImage flagEnemy;

	public Text txtPlayerLeft;

	public Text txtEnemyLeft;

	public RawImage stanceIcon;

	public GameObject dot;

	public Transform playerProfileButton;

	public Transform descriptionLinePrefab;

	public RectTransform descriptionsPanel;

	public Transform descriptionHolder;

	public Text line1;

	public GameObject armyInfoPanel;

	public Transform armyInfoHolder;

	public Text armyNameText;

	public Transform starPref;

	public Transform starHolder;

	public GameObject advisorPanel;

	public RawImage advisorProfile;

	public Text advisorText;

	public Transform leftRollHintPanel;

	public Transform leftRollHintTextPref;

	public GameObject tooltipPanel;

	public Transform tooltipBG;

	public Text tooltip;

	/// <summary>
	/// Text waiting for the delayed ShowTooltip call. HideTooltip empties it, and ShowTooltip
	/// treats empty as "nothing to show", so a show that fires after a hide does nothing.
	/// </summary>
	private string toolTipText;

	/// <summary>
	/// Item currently picked up. While it is set, Update draws its icon at the cursor through
	/// selectItemGui.
	/// </summary>
	public Transform selectedItem;

	public RectTransform selectItemGui;

	public Transform squadInfoHolder;

	public GameObject uiGameOver;

	public Text txtMorale;

	public Text txtDay;

	public Text txtCredits;

	public Text txtWater;

	public Text txtFood;

	public Text txtGas;

	public GameObject topLeftPanel;

	public GameObject levelUpArrow;

	public bool tipIntro;

	public bool tipEnterTown;

	public bool tipInventory;

	/// <summary>
	/// Name typed into the rename panel. InputCharacterName fills it and ConfirmChangeName applies
	/// it.
	/// </summary>
	private string inputCharacterName;

	public InputField nameInputField;

	public GameObject panelNameChanger;

	public GameObject itemSelectorPanel;

	public Transform itemSelectorButtonPrefab;

	public Transform itemSelectorButtonHolder;

	/// <summary>
	/// Hit flash whose alpha Update lowers each frame until it reaches zero.
	/// </summary>
	public RawImage hitIndicator;

	public UICombat()
	{
	}

	/// <summary>
	/// Initializes only when no live instance holds code. Unity's bool conversion treats a
	/// destroyed earlier instance as absent, so a new scene's HUD can take over.
	/// </summary>
	public virtual void Awake()
	{
		if (!(bool)code)
		{
			code = this;
			HidePanels();
			// Removes any roll-hint lines already under the panel before new hints arrive.
			foreach (Transform item in rollHintPanel.transform as IEnumerable)
			{
				if ((bool)item)
				{
					UnityEngine.Object.Destroy(item.gameObject);
					continue;
				}
			}
			// CS first runs after 1 second, then every second; CS20, the hints, every 20 seconds.
			InvokeRepeating("CS", 1f, 1f);
			InvokeRepeating("CS20", 20f, 20f);
		}
	}

	/// <summary>
	/// Returns the HUD to its idle state. It closes the rename, item-selector, hint, prompt,
	/// description, army, tooltip, corner-hint, healing and top-left panels. It also resets the
	/// cursor to RM.code's normal texture when RM.code exists.
	/// </summary>
	public virtual void HidePanels()
	{
		panelNameChanger.SetActive(false);
		itemSelectorPanel.SetActive(false);
		HideHint();
		HidePrompt();
		HideInfo();
		HideArmyInfo();
		HideTooltip();
		cornerHintPanel.SetActive(false);
		healingIndicatorPanel.SetActive(false);
		topLeftPanel.SetActive(false);
		tooltipPanel.SetActive(false);
		if ((bool)RM.code)
		{
			Cursor.SetCursor(RM.code.cursorNormal, Vector2.zero, CursorMode.Auto);
		}
	}

	/// <summary>
	/// true shows hideInCombatPanels and hides hideInWorldPanels; false does the reverse. Null
	/// slots in either array are skipped.
	/// </summary>
	public virtual void SetActiveWorldPanels(bool inWorld)
	{
		if (inWorld)
		{
			foreach (GameObject panel in hideInCombatPanels)
			{
				if ((bool)panel)
				{
					panel.SetActive(true);
				}
			}
			foreach (GameObject panel in hideInWorldPanels)
			{
				if ((bool)panel)
				{
					panel.SetActive(false);
				}
			}
        }
        else
		{
			foreach (GameObject panel in hideInCombatPanels)
			{
				if ((bool)panel)
				{
					panel.SetActive(false);
				}
			}
			foreach (GameObject panel in hideInWorldPanels)
			{
				if ((bool)panel)
				{
					panel.SetActive(true);
				}
			}
		}
	}

	public virtual void OnEnable()
	{
	}

	/// <summary>
	/// Adds one line to the roll-hint panel using RM.code.rollHintText as the prefab, and does
	/// nothing when RM.code is absent. The prefab's first child is an icon slot that is shown with
	/// tex when tex is given and hidden otherwise. This method never removes lines.
	/// </summary>
	public virtual void AddRollHint(string txt, Color color, Texture tex = null)
	{
		if ((bool)RM.code)
		{
			Transform hintLine = UnityEngine.Object.Instantiate(RM.code.rollHintText, this.transform.position, Quaternion.identity);
			((Text)hintLine.GetComponent(typeof(Text))).text = txt;
			((Graphic)(Text)hintLine.GetComponent(typeof(Text))).color = color;
			hintLine.SetParent(rollHintPanel.transform);
			// Reset scale after reparenting, because SetParent keeps the world scale by default
			// and the canvas scaling would otherwise distort the line.
			hintLine.localScale = Vector3.one;
			if (tex != (UnityEngine.Object)null)
			{
				hintLine.GetChild(0).gameObject.SetActive(true);
				((RawImage)hintLine.GetChild(0).GetComponent(typeof(RawImage))).texture = tex;
				return;
			}
			hintLine.GetChild(0).gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Cancels any pending auto-hide from an earlier call before showing txt. A timer above zero
	/// hides the panel after that many seconds, while zero or a negative value leaves it up until
	/// HideCornerHint runs. For example, timer 5 hides it after 5 s and timer 0 never auto-hides.
	/// </summary>
	public virtual void AddCornerHint(string txt, float timer)
	{
		cornerHintPanel.SetActive(true);
		cornerHintText.text = txt;
		CancelInvoke("HideCornerHint");
		if (!(timer <= 0f))
		{
			Invoke("HideCornerHint", timer);
		}
	}

	public virtual void HideCornerHint()
	{
		cornerHintPanel.SetActive(false);
	}

	/// <summary>
	/// Stores the text and shows it after a 0.8 s hover delay. HideTooltip cancels the pending
	/// show, so a pointer that leaves within 0.8 s never sees the tooltip.
	/// </summary>
	public virtual void AddTooltip(string txt)
	{
		toolTipText = txt;
		Invoke("ShowTooltip", 0.8f);
	}

	public virtual void ShowTooltip()
	{
		// Empty text means HideTooltip ran after the show was scheduled, so the panel stays
		// closed.
		if (!(toolTipText == string.Empty))
		{
			tooltipPanel.SetActive(true);
			tooltip.text = toolTipText;
		}
	}

	public virtual void HideTooltip()
	{
		CancelInvoke("ShowTooltip");
		toolTipText = string.Empty;
		tooltipPanel.SetActive(false);
	}

	/// <summary>
	/// Shows txt and sets only the background's vertical scale to 1, keeping its x and z. Nothing
	/// happens when hintPanel is missing.
	/// </summary>
	public virtual void AddHint(string txt)
	{
		if ((bool)hintPanel)
		{
			hintPanel.SetActive(true);
			hint.text = txt;
			Vector3 scale = hintBG.localScale;
			scale.y = 1;
			hintBG.localScale = scale;
		}
	}

	public virtual void HideHint()
	{
		if ((bool)hintPanel)
		{
			hintPanel.SetActive(false);
		}
	}

	public virtual void AddPrompt(string txt)
	{
		promptPanel.SetActive(true);
		prompt.text = txt;
		// Each prompt closes 3 seconds after this call; an earlier prompt's close is dropped.
		CancelInvoke("HidePrompt");
		Invoke("HidePrompt", 3f);
	}

	public virtual void HidePrompt()
	{
		promptPanel.SetActive(false);
	}

	/// <summary>
	/// The advisor stays up one second per character of txt, so a 12-character message hides after
	/// 12 s. A new message cancels the previous hide, and an empty message hides at once.
	/// </summary>
	public virtual void ShowAdvisor(string txt)
	{
		advisorPanel.SetActive(true);
		advisorText.text = txt;
		CancelInvoke("HideAdvisor");
		Invoke("HideAdvisor", txt.Length);
	}

	public virtual void HideAdvisor()
	{
		advisorPanel.SetActive(false);
	}

	/// <summary>
	/// Runs once a second. On the World scene it clears the left roll-hint panel. Elsewhere it
	/// renumbers squad entries and refreshes the first-aid-kit count. Both branches then show the
	/// level-up arrow whenever attribute points are nonzero.
	/// </summary>
	public virtual void CS()
	{
		if (Application.loadedLevelName == "World")
		{
			foreach (Transform item in leftRollHintPanel as IEnumerable)
			{
				if ((bool)item)
				{
					UnityEngine.Object.Destroy(item.gameObject);
					continue;
				}
			}
			MapAgent.code._Storage.GetFoodAmount();
		}
        else
		{
			// Only children carrying SquadInfo are counted. With children [SquadInfo, other,
			// SquadInfo], the two squads get squadIndex 1 and 2 and labels "1 <name>" and "2
			// <name>", so the numbers follow the current child order.
			int squadNumber = 0;
			IEnumerator enumerator = squadInfoHolder.GetEnumerator();
			while (enumerator.MoveNext())
			{
				Transform child = (Transform)enumerator.Current;
				if ((bool)child && (bool)child.GetComponent(typeof(SquadInfo)))
				{
					squadNumber++;
					((SquadInfo)child.GetComponent(typeof(SquadInfo))).squad.squadIndex = squadNumber;
					((SquadInfo)child.GetComponent(typeof(SquadInfo))).txtName.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(squadNumber.ToString(), " "), ((Squad)((SquadInfo)child.GetComponent(typeof(SquadInfo))).squad.GetComponent(typeof(Squad))).GetName());
				}
			}
			medicalKitText.text = MapAgent.code.gen.GetMiscItemCount("First Aid Kit").ToString();
		}
		if (MapAgent.code.gen.attributePoints != 0)
		{
			levelUpArrow.SetActive(true);
		}
		else
		{
			levelUpArrow.SetActive(false);
		}
	}

	/// <summary>
	/// Runs every 20 s, and only on the World scene. It queues a white roll hint for unassigned
	/// attribute points and a yellow one when wages are due. A language value other than 0 or 1
	/// adds neither hint.
	/// </summary>
	public virtual void CS20()
	{
		if (Application.loadedLevelName == "World")
		{
			if (MapAgent.code.gen.attributePoints != 0)
			{
				switch (UISettings.code.language)
				{
				case 0:
					AddRollHint("You have unassigned points", Color.white, null);
					break;
				case 1:
					AddRollHint("你有未使用的技能点", Color.white, null);
					break;
				}
			}
			if (MapAgent.code.wageDue > 0)
			{
				switch (UISettings.code.language)
				{
				case 0:
					AddRollHint("You need to pay your men!", Color.yellow, null);
					break;
				case 1:
					AddRollHint("你有未支付的工资！", Color.yellow, null);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Rebuilds the description panel for item. It clears the old lines, puts the name in line1,
	/// adds a price line, then adds stat lines from the first matching component in the order
	/// Weapon, Equipment, Ammo, HeavyEquipment, Food. A null item leaves the panel unchanged.
	/// </summary>
	public virtual void ShowInfo(Transform item)
	{
		if ((bool)item)
		{
			Item component = (Item)item.GetComponent(typeof(Item));
			descriptionsPanel.gameObject.SetActive(true);
			foreach (Transform item2 in descriptionHolder as IEnumerable)
			{
				if ((bool)item2)
				{
					UnityEngine.Object.Destroy(item2.gameObject);
					continue;
				}
			}
			line1.text = ((Item)item.GetComponent(typeof(Item))).GetName();
			// While the trading screen is open, an item owned by a Merchant gets a buying price
			// and any other owned item gets a selling price. Items with no belongTo get no price
			// line there. Outside trading, sellCost is always shown.
			if (UITrading.code.gameObject.activeSelf)
			{
				if ((bool)component.belongTo)
				{
					Merchant merchant = (Merchant)UITrading.code.merchantInventory.storage.GetComponent(typeof(Merchant));
					if ((bool)(Merchant)component.belongTo.GetComponent(typeof(Merchant)))
					{
						// When the merchant's needItem has the same object name, the buying price
						// is scaled by payMoreRate. For example, buyCost 100 and rate 1.5 show
						// floor(150) = 150.
						if ((bool)merchant && (bool)merchant.needItem && ((UnityEngine.Object)item).name == ((UnityEngine.Object)merchant.needItem).name)
						{
							switch (UISettings.code.language)
							{
							case 0:
								CreateLine(RuntimeServices.op_Addition("Buying Price: ", Mathf.Floor(component.buyCost * merchant.payMoreRate).ToString()));
								break;
							case 1:
								CreateLine(RuntimeServices.op_Addition("购买价格: ", Mathf.Floor(component.buyCost * merchant.payMoreRate).ToString()));
								break;
							}
						}
						else
						{
							switch (UISettings.code.language)
							{
							case 0:
								CreateLine(RuntimeServices.op_Addition("Buying Price: ", Mathf.Floor(component.buyCost).ToString()));
								break;
							case 1:
								CreateLine(RuntimeServices.op_Addition("购买价格: ", Mathf.Floor(component.buyCost).ToString()));
								break;
							}
						}
                    }
                    else if ((bool)merchant && (bool)merchant.needItem && ((UnityEngine.Object)item).name == ((UnityEngine.Object)merchant.needItem).name)
					{
						switch (UISettings.code.language)
						{
						case 0:
							CreateLine(RuntimeServices.op_Addition("Sell Price: ", Mathf.Floor(component.buyCost * 0.95f * merchant.payMoreRate).ToString()));
							break;
						case 1:
							CreateLine(RuntimeServices.op_Addition("卖出价格: ", Mathf.Floor(component.buyCost * 0.95f * merchant.payMoreRate).ToString()));
							break;
						}
					}
					else
					{
						switch (UISettings.code.language)
						{
						case 0:
							CreateLine(RuntimeServices.op_Addition("Sell Price: ", Mathf.Floor(component.sellCost).ToString()));
							break;
						case 1:
							CreateLine(RuntimeServices.op_Addition("卖出价格: ", Mathf.Floor(component.sellCost).ToString()));
							break;
						}
					}
                }
            }
            else
			{
				switch (UISettings.code.language)
				{
				case 0:
					CreateLine(RuntimeServices.op_Addition("Sell Price: ", Mathf.Floor(component.sellCost).ToString()));
					break;
				case 1:
					CreateLine(RuntimeServices.op_Addition("卖出价格: ", Mathf.Floor(component.sellCost).ToString()));
					break;
				}
			}
			// The Ammunition line reads the Item on ammoPrefab, so the weapon's ammoPrefab needs
			// an Item component. Weapon types not listed here get no type line.
			if ((bool)(Weapon)item.GetComponent(typeof(Weapon)))
			{
				if (UISettings.code.language == 0)
				{
					CreateLine(RuntimeServices.op_Addition("Damage: ", ((Weapon)item.GetComponent(typeof(Weapon))).damage.ToString()));
					CreateLine(RuntimeServices.op_Addition("Muzzle Velocity: ", ((Weapon)item.GetComponent(typeof(Weapon))).bulletSpeed.ToString()));
					CreateLine(RuntimeServices.op_Addition("Capacity: ", ((Weapon)item.GetComponent(typeof(Weapon))).magSize.ToString()));
					CreateLine(RuntimeServices.op_Addition("Ammunition: ", ((Item)((Weapon)item.GetComponent(typeof(Weapon))).ammoPrefab.GetComponent(typeof(Item))).GetName()));
					WeaponType weaponType = ((Weapon)item.GetComponent(typeof(Weapon))).weaponType;
					if (weaponType == WeaponType.pistol)
					{
						CreateLine("Weapon Type: Pistol");
					}
					else if (weaponType == WeaponType.smg)
					{
						CreateLine("Weapon Type: SMG");
					}
					else if (weaponType == WeaponType.shotgun)
					{
						CreateLine("Weapon Type: Shotgun");
					}
					else if (weaponType == WeaponType.rifle)
					{
						CreateLine("Weapon Type: Rifle");
					}
					else if (weaponType == WeaponType.assaultrifle)
					{
						CreateLine("Weapon Type: Assault Rifle");
					}
					else if (weaponType == WeaponType.machinegun)
					{
						CreateLine("Weapon Type: Machine Gun");
					}
					else if (weaponType == WeaponType.launcher)
					{
						CreateLine("Weapon Type: Launcher");
					}
				}
                else if (UISettings.code.language == 1)
                {
					CreateLine(RuntimeServices.op_Addition("威力: ", ((Weapon)item.GetComponent(typeof(Weapon))).damage.ToString()));
					CreateLine(RuntimeServices.op_Addition("枪口初速: ", ((Weapon)item.GetComponent(typeof(Weapon))).bulletSpeed.ToString()));
					CreateLine(RuntimeServices.op_Addition("弹容量: ", ((Weapon)item.GetComponent(typeof(Weapon))).magSize.ToString()));
					CreateLine(RuntimeServices.op_Addition("弹药类型: ", ((Item)((Weapon)item.GetComponent(typeof(Weapon))).ammoPrefab.GetComponent(typeof(Item))).GetName()));
					WeaponType weaponType = ((Weapon)item.GetComponent(typeof(Weapon))).weaponType;
					if (weaponType == WeaponType.pistol)
                    {
						CreateLine("武器类型: 手枪");
					}
                    else if (weaponType == WeaponType.smg)
                    {
						CreateLine("武器类型: 冲锋枪");
					}
                    else if (weaponType == WeaponType.shotgun)
                    {
						CreateLine("武器类型: 霰弹枪");
					}
                    else if (weaponType == WeaponType.rifle)
                    {
						CreateLine("武器类型: 步枪");
					}
                    else if (weaponType == WeaponType.assaultrifle)
                    {
						CreateLine("武器类型: 突击步枪");
					}
                    else if (weaponType == WeaponType.machinegun)
                    {
						CreateLine("武器类型: 轻机枪");
					}
                    else if (weaponType == WeaponType.launcher)
                    {
						CreateLine("武器类型: 发射器");
					}
				}
			}
            else if ((bool)(Equipment)item.GetComponent(typeof(Equipment)))
			{
				if (UISettings.code.language == 0)
				{
					// Only stats above zero are listed, so an item with armor 0 and health 20
					// shows only the health line.
					if (((Equipment)item.GetComponent(typeof(Equipment))).armor > 0)
					{
						CreateLine(RuntimeServices.op_Addition("Armor: ", ((Equipment)item.GetComponent(typeof(Equipment))).armor.ToString()));
					}
					if (((Equipment)item.GetComponent(typeof(Equipment))).health > 0)
					{
						CreateLine(RuntimeServices.op_Addition("Recover Health: ", ((Equipment)item.GetComponent(typeof(Equipment))).health.ToString()));
					}
					if (((Equipment)item.GetComponent(typeof(Equipment))).camouflage > 0)
					{
						CreateLine(RuntimeServices.op_Addition("Camouflage: ", ((Equipment)item.GetComponent(typeof(Equipment))).camouflage.ToString()));
					}
                }
                else if (UISettings.code.language == 1)
                {
					if (((Equipment)item.GetComponent(typeof(Equipment))).armor > 0)
					{
						CreateLine(RuntimeServices.op_Addition("护甲: ", ((Equipment)item.GetComponent(typeof(Equipment))).armor.ToString()));
					}
					if (((Equipment)item.GetComponent(typeof(Equipment))).health > 0)
					{
						CreateLine(RuntimeServices.op_Addition("生命恢复: ", ((Equipment)item.GetComponent(typeof(Equipment))).health.ToString()));
					}
					if (((Equipment)item.GetComponent(typeof(Equipment))).camouflage > 0)
					{
						CreateLine(RuntimeServices.op_Addition("伪装: ", ((Equipment)item.GetComponent(typeof(Equipment))).camouflage.ToString()));
					}
				}
			}
            else if ((bool)(Ammo)item.GetComponent(typeof(Ammo)))
			{
				// Ammo shows its round count followed by the English word "Rounds" in both
				// languages.
				CreateLine(RuntimeServices.op_Addition(((Ammo)item.GetComponent(typeof(Ammo))).amount.ToString(), " Rounds"));
			}
            else if ((bool)(HeavyEquipment)item.GetComponent(typeof(HeavyEquipment)))
			{
				if (UISettings.code.language == 0)
				{
					CreateLine(RuntimeServices.op_Addition("Cooldown Time: ", ((HeavyEquipment)item.GetComponent(typeof(HeavyEquipment))).maxCD.ToString()));
					// Range gets a metre suffix in each language.
					CreateLine(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Range: ", ((HeavyEquipment)item.GetComponent(typeof(HeavyEquipment))).range.ToString()), "m"));
					CreateLine(RuntimeServices.op_Addition("Ammo: ", ((Item)((HeavyEquipment)item.GetComponent(typeof(HeavyEquipment))).ammo.GetComponent(typeof(Item))).GetName()));
				}
                else if (UISettings.code.language == 1)
                {
					CreateLine(RuntimeServices.op_Addition("准备时间: ", ((HeavyEquipment)item.GetComponent(typeof(HeavyEquipment))).maxCD.ToString()));
					CreateLine(RuntimeServices.op_Addition(RuntimeServices.op_Addition("射程: ", ((HeavyEquipment)item.GetComponent(typeof(HeavyEquipment))).range.ToString()), "米"));
					CreateLine(RuntimeServices.op_Addition("弹药: ", ((Item)((HeavyEquipment)item.GetComponent(typeof(HeavyEquipment))).ammo.GetComponent(typeof(Item))).GetName()));
				}
			}
            else if ((bool)(Food)item.GetComponent(typeof(Food)))
			{
				if (UISettings.code.language == 0)
				{
					CreateLine(RuntimeServices.op_Addition("Food Amount: ", ((Item)item.GetComponent(typeof(Item))).amount.ToString()));
					// The morale line appears only when moraleBuff is nonzero.
					if (((Food)item.GetComponent(typeof(Food))).moraleBuff != 0)
					{
						CreateLine(RuntimeServices.op_Addition("Morale + ", ((Food)item.GetComponent(typeof(Food))).moraleBuff.ToString()));
					}
                }
                else if (UISettings.code.language == 1)
                {
					CreateLine(RuntimeServices.op_Addition("食物含量: ", ((Item)item.GetComponent(typeof(Item))).amount.ToString()));
					if (((Food)item.GetComponent(typeof(Food))).moraleBuff != 0)
					{
						CreateLine(RuntimeServices.op_Addition("士气 + ", ((Food)item.GetComponent(typeof(Food))).moraleBuff.ToString()));
					}
				}
			}
		}
	}

	/// <summary>
	/// Appends one text line under descriptionHolder from descriptionLinePrefab. The copy is
	/// activated explicitly and its scale is reset after reparenting.
	/// </summary>
	public virtual void CreateLine(string txt)
	{
		Transform descriptionLine = Utility.Instantiate(descriptionLinePrefab);
		descriptionLine.gameObject.SetActive(true);
		descriptionLine.SetParent(descriptionHolder);
		descriptionLine.localScale = Vector3.one;
		((Text)descriptionLine.GetComponent(typeof(Text))).text = txt;
	}

	public virtual void HideInfo()
	{
		descriptionsPanel.gameObject.SetActive(false);
	}

	/// <summary>
	/// Builds the panel only while it is closed, so repeated calls while it is open neither rebuild
	/// it nor duplicate lines. HideArmyInfo must run before a different army can be shown. Old unit
	/// lines and stars are destroyed first, then one 0.88-scaled line is added per entry from
	/// GetArmySquadList.
	/// </summary>
	public virtual void ShowArmyInfo(Army army)
	{
		if (!armyInfoPanel.activeSelf)
		{
			foreach (Transform unitLine in armyInfoHolder as IEnumerable)
			{
				if ((bool)unitLine)
				{
					UnityEngine.Object.Destroy(unitLine.gameObject);
					continue;
				}
			}
			foreach (Transform star in starHolder as IEnumerable)
			{
				if ((bool)star)
				{
					UnityEngine.Object.Destroy(star.gameObject);
					continue;
				}
			}
			armyNameText.text = ((Army)army.GetComponent(typeof(Army))).GetName();
			armyInfoPanel.SetActive(true);
			Transform nameLine;
			foreach (string txt in GetArmySquadList(army))
			{
				nameLine = Utility.Instantiate(RM.code.unitNameText);
				nameLine.SetParent(armyInfoHolder);
				nameLine.localScale = new Vector3(0.88f, 0.88f, 0.88f);
				((Text)nameLine.GetComponent(typeof(Text))).text = txt;
			}
		}
	}

	/// <summary>
	/// Destroys the unit lines and closes the panel, returning early when the panel is already
	/// closed.
	/// </summary>
	public virtual void HideArmyInfo()
	{
		if (!armyInfoPanel.activeSelf)
		{
			return;
		}
		foreach (Transform unitLine in armyInfoHolder as IEnumerable)
		{
			UnityEngine.Object.Destroy(unitLine.gameObject);
		}
		armyInfoPanel.SetActive(false);
	}

	/// <summary>
	/// Produces one "name(count)" label for each squad collected by
	/// CommonArray.AddItemDifferentName. The count is how many non-null squads in the army share
	/// that squad's object name. For example, with A collected and army squads [A, A, B], the entry
	/// is A's GetName followed by "(2)". The label text comes from Squad.GetName, while matching
	/// uses the object name.
	/// </summary>
	public virtual string[] GetArmySquadList(Army army)
	{
		CommonArray commonArray = new CommonArray();
		string[] result = null;
		int index = 0;
		Transform[] squads = army.squads.items;
		int squadCount = squads.Length;
		while (index < squadCount)
		{
			if ((bool)squads[index])
			{
				commonArray.AddItemDifferentName(squads[index]);
			}
			index++;
		}
		UnityScript.Lang.Array array = new UnityScript.Lang.Array();
		int uniqueIndex = 0;
		Transform[] uniqueSquads = commonArray.items;
		int uniqueCount = uniqueSquads.Length;
		// The loop's iterator resets count to 0, so each collected squad starts a fresh tally.
		for (int count = 0; uniqueIndex < uniqueCount; count = 0, uniqueIndex++)
		{
			int squadIndex = 0;
			Transform[] allSquads = army.squads.items;
			int allCount = allSquads.Length;
			while (squadIndex < allCount)
			{
				if ((bool)allSquads[squadIndex] && ((UnityEngine.Object)allSquads[squadIndex]).name == ((UnityEngine.Object)uniqueSquads[uniqueIndex]).name)
				{
					count++;
				}
				squadIndex++;
			}
			array.Add(((Squad)uniqueSquads[uniqueIndex].GetComponent(typeof(Squad))).GetName() + "(" + count + ")");
		}
		result = (string[])array.ToBuiltin(typeof(string));
		array = null;
		return result;
	}

	public virtual void Update()
	{
		if (!(((Graphic)hitIndicator).color.a <= 0f))
		{
			// Fades by a fixed 0.06 per frame. From alpha 1 it takes 17 frames to reach zero or
			// below, so the fade time depends on frame rate.
			float fadedAlpha = ((Graphic)hitIndicator).color.a - 0.06f;
			Color color = (((Graphic)hitIndicator)).color;
			color.a = fadedAlpha;
			((Graphic)hitIndicator).color = color;
		}
		if ((bool)tooltipPanel)
		{
			tooltipPanel.transform.position = Input.mousePosition;
		}
		// Credits and morale are redrawn only while MapAgent.code exists. Morale is green for a
		// positive buff, red for a negative one and white at zero.
		if ((bool)MapAgent.code)
		{
			txtCredits.text = MapAgent.code._Storage.credits.ToString();
			if (MapAgent.code.moraleBuff > 0)
			{
				((Graphic)txtMorale).color = Color.green;
			}
			else if (MapAgent.code.moraleBuff < 0)
			{
				((Graphic)txtMorale).color = Color.red;
			}
			else
			{
				((Graphic)txtMorale).color = Color.white;
			}
			if (MapAgent.code.moraleBuff > 0)
			{
				// For example, moraleBuff 5 reads "Morale Gain(+5)" and -3 reads "Morale
				// Lose(-3)", because the minus sign comes from ToString.
				txtMorale.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition("Morale Gain(+", MapAgent.code.moraleBuff.ToString()), ")");
			}
			else if (MapAgent.code.moraleBuff < 0)
			{
				txtMorale.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition("Morale Lose(", MapAgent.code.moraleBuff.ToString()), ")");
			}
			else
			{
				txtMorale.text = "Morale Gain(±0)";
			}
		}
		// The drag icon follows the cursor. Clearing selectedItem hides the icon and drops its
		// texture on the next frame.
		if ((bool)selectedItem)
		{
			selectItemGui.gameObject.SetActive(true);
			((RawImage)selectItemGui.GetComponent(typeof(RawImage))).texture = ((Item)selectedItem.GetComponent(typeof(Item))).icon;
			((Transform)selectItemGui).position = Input.mousePosition;
		}
		else
		{
			((RawImage)selectItemGui.GetComponent(typeof(RawImage))).texture = null;
			selectItemGui.gameObject.SetActive(false);
		}
		// Keeps the open item description pinned to the cursor.
		if (descriptionsPanel.gameObject.activeSelf)
		{
			((Transform)descriptionsPanel).position = Input.mousePosition;
		}
	}

	/// <summary>
	/// Shows the game-over screen; nothing in this class hides it again.
	/// </summary>
	public virtual void PlayerDie()
	{
		uiGameOver.SetActive(true);
	}

	/// <summary>
	/// Opens the rename panel with empty input. The name is applied only by ConfirmChangeName.
	/// </summary>
	public virtual void ButtonChangeName()
	{
		panelNameChanger.SetActive(true);
		inputCharacterName = string.Empty;
		nameInputField.text = string.Empty;
	}

	/// <summary>
	/// Stores the typed name until ConfirmChangeName reads it.
	/// </summary>
	public virtual void InputCharacterName(string characterName)
	{
		inputCharacterName = characterName;
	}

	/// <summary>
	/// Closes the panel and applies the stored name to whichever screen is open, checking the
	/// inventory first. If the inventory is open, the name goes to its character when one is set.
	/// Otherwise it goes to the party screen's selected squad. With neither screen open, the panel
	/// just closes. An empty name is applied unchanged.
	/// </summary>
	public virtual void ConfirmChangeName()
	{
		panelNameChanger.SetActive(false);
		if (UIInventory.code.gameObject.activeSelf)
		{
			if ((bool)UIInventory.code.gen)
			{
				UIInventory.code.gen.characterName = inputCharacterName;
				UIInventory.code.nameText.text = UIInventory.code.gen.GetName();
			}
		}
        else if (UIParty.code.gameObject.activeSelf && (bool)UIParty.code.selectedSquad)
        {
			((Squad)UIParty.code.selectedSquad.GetComponent(typeof(Squad))).SetName(inputCharacterName);
			// Refreshes the list and then reselects the squad, so both the party list and the
			// squad details show the new name.
			UIParty.code.RefreshSquad();
			UIParty.code.ButtonSelectSquad(UIParty.code.selectedSquad);
		}
	}

	/// <summary>
	/// Opens the selector with one button per item of the requested type in the Storage on
	/// MapAgent.code, after destroying the buttons from the previous call. Each button keeps a
	/// reference to its item and shows the item's icon.
	/// </summary>
	public virtual void ShowItemSelector(string itemTypeString)
	{
		foreach (Transform oldButton in itemSelectorButtonHolder as IEnumerable)
		{
			if ((bool)oldButton)
			{
				UnityEngine.Object.Destroy(oldButton.gameObject);
				continue;
			}
		}
		itemSelectorPanel.gameObject.SetActive(true);
		// A string not listed below leaves itemType at the enum's default value, and items of that
		// type are listed instead.
		ItemType itemType = default(ItemType);
		switch (itemTypeString)
		{
		case "rifle":
			itemType = ItemType.rifle;
			break;
		case "launcher":
			itemType = ItemType.launcher;
			break;
		case "pistol":
			itemType = ItemType.pistol;
			break;
		case "helmet":
			itemType = ItemType.helmet;
			break;
		case "armor":
			itemType = ItemType.armor;
			break;
		case "shirt":
			itemType = ItemType.shirt;
			break;
		case "pants":
			itemType = ItemType.pants;
			break;
		case "shoes":
			itemType = ItemType.shoes;
			break;
		case "mask":
			itemType = ItemType.mask;
			break;
		case "glove":
			itemType = ItemType.glove;
			break;
		case "rifleScope":
			itemType = ItemType.rifleScope;
			break;
		}
		Transform storedItem = null;
		Transform button = null;
		IEnumerator enumerator = ((Storage)MapAgent.code.GetComponent(typeof(Storage))).items.items.GetEnumerator();
		while (enumerator.MoveNext())
		{
			storedItem = (Transform)enumerator.Current;
			if ((bool)storedItem && ((Item)storedItem.GetComponent(typeof(Item))).itemType == itemType)
			{
				// Scale is reset after reparenting, for the same reason as in AddRollHint.
				button = UnityEngine.Object.Instantiate(itemSelectorButtonPrefab, this.transform.position, Quaternion.identity);
				button.SetParent(itemSelectorButtonHolder);
				button.localScale = Vector3.one;
				((ItemSelectorButton)button.GetComponent(typeof(ItemSelectorButton))).item = storedItem;
				((RawImage)button.GetChild(0).GetComponent(typeof(RawImage))).texture = ((Item)storedItem.GetComponent(typeof(Item))).icon;
			}
		}
	}

	public virtual void Main()
	{
	}
}
