/*
 * Runs the town screen shown when the player is at a map location with no army selected. ShowTown
 * first hides every dialog and button through ResetAllElements. It then turns buttons on and
 * writes a description by whether the town's faction is hostile, the player's own or friendly, and
 * fills the stat panel through UpdateTownInfo. The Show* methods swap the main town dialog for a
 * sub-dialog and rebuild its icon list from the current location or from global data. Build,
 * ShowCompanionDialog and HireSquad pay through MapAgent.AddCoin before changing state, then
 * redraw the list they came from. Most methods read the town through MapAgent.code.curLocation, so
 * it must be set before they run.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Boo.Lang;
using UnityScript.Lang;

[Serializable]
public class UITown : MonoBehaviour
{
	/// <summary>
	/// Shared instance that other scripts reach as UITown.code; the first Awake sets it, and a
	/// later copy never replaces it.
	/// </summary>
	[NonSerialized]
	public static UITown code;

	public Text desc;

	public Text townName;

	public RawImage image;

	public Transform questionGroup;

	public RawImage flag;

	public Text txtTax;

	public Text txtFaction;

	public Text txtLoyalty;

	public Text txtSecurity;

	public Text txtProsperity;

	public Text txtHospitality;

	public GameObject btnEnter;

	public GameObject btnAttack;

	public GameObject btnTrade;

	public GameObject btnLeave;

	public GameObject btnWithdraw;

	public GameObject btnRecruit;

	public GameObject btnBaracks;

	public GameObject btnCollectTax;

	public GameObject btnDefend;

	public GameObject btnConstruction;

	public GameObject btnGarrison;

	public GameObject btnDonate;

	public GameObject btnAutoCombat;

	public GameObject btnPayAndGo;

	public GameObject btnGoToHospital;

	public GameObject btnJobs;

	/// <summary>
	/// Set by PayAndEnter after the 500-coin payment and read by ShowTown for hostile towns.
	/// OnEnable clears it each time the panel goes from inactive to active, so the paid passage
	/// lasts only while the panel stays open.
	/// </summary>
	public bool sneakedThrough;

	public GameObject dialogTown;

	public GameObject dialogTrading;

	public GameObject dialogRecruit;

	public GameObject dialogBaracks;

	public GameObject dialogConstruction;

	public GameObject dialogJobs;

	public GameObject dialogBar;

	public GameObject townInfoPanel;

	/// <summary>
	/// Holds the job buttons made by ShowJobs so the next call can delete them; they are children
	/// of dialogJobs itself, not of an icon holder.
	/// </summary>
	public CommonArray dialogJobBtns;

	public Transform recruitIconHolder;

	public Transform baracksIconHolder;

	public Transform barIconHolder;

	public Transform groupConstructions;

	/// <summary>
	/// Icon prefab cloned for constructions, bar companions and recruitable squads alike; each
	/// caller sets the clone's texture, name and item.
	/// </summary>
	public Transform prefConstructionIcon;

	public Transform constructionIconHolder;

	public UITown()
	{
	}

	/// <summary>
	/// Awake runs before Start, so code is registered even though Start hides the panel right
	/// afterwards.
	/// </summary>
	public virtual void Awake()
	{
		if (!code)
		{
			code = this;
		}
	}

	public virtual void Start()
	{
		// The panel starts hidden; ShowTown is what switches it on.
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Whenever the panel appears, combat panels are hidden and the cursor goes back to the normal
	/// one; each call is skipped when its singleton is not set.
	/// </summary>
	public virtual void OnEnable()
	{
		sneakedThrough = false;
		if ((bool) UICombat.code)
		{
			UICombat.code.HidePanels();
		}
		if ((bool) RM.code)
		{
			Cursor.SetCursor(RM.code.cursorNormal, Vector2.zero, CursorMode.Auto);
		}
	}

	/// <summary>
	/// Does nothing while MapAgent.code.curArmy is set. Otherwise everything is reset first,
	/// because each branch below turns on only the buttons it needs and relies on all the rest
	/// being off.
	/// </summary>
	public virtual void ShowTown()
	{
		    if (!MapAgent.code.curArmy)
        	{
                    Location location = (Location) MapAgent.code.curLocation.GetComponent(typeof(Location));
                    // The town's own Army; its autoCombatTargetArmy marks a siege in the
                    // player-owned branch.
                    Army townArmy = (Army) MapAgent.code.curLocation.GetComponent(typeof(Army));
                    gameObject.SetActive(true);
                    ResetAllElements();
                    dialogTown.SetActive(true);
                    townInfoPanel.SetActive(true);
                    townName.text = ((Army) location.GetComponent(typeof(Army))).GetName();
                    image.texture = RM.code.artEnterVillage;
                    flag.texture = ((Army) location.GetComponent(typeof(Army))).faction.icon;
                    // Hostile town: without a paid passage only Pay-and-go, Attack and Leave show.
                    // After PayAndEnter, Trade and Recruit appear instead of Pay-and-go. The
                    // description is the same either way.
                    if (((Army) location.GetComponent(typeof(Army))).faction.IsEnemyFactionToPlayer())
                    {
                        if (!sneakedThrough)
                        {
                            btnPayAndGo.SetActive(true);
                            btnAttack.SetActive(true);
                            btnLeave.SetActive(true);
                            btnTrade.SetActive(false);
                            btnRecruit.SetActive(false);
                            // ResetAllElements leaves btnBaracks alone, so every branch sets it
                            // explicitly.
                            btnBaracks.SetActive(false);
                            txtLoyalty.gameObject.SetActive(false);
                            // Only language 0 (English) and 1 (Chinese) get a text; any other
                            // value leaves desc.text as it was.
                            int language = UISettings.code.language;
                            if (language == 0)
                            {
                                desc.text = (("You are approaching the town of " + ((Army) location.GetComponent(typeof(Army))).GetName()) + ". This town is controlled by the ") + ((Army) location.GetComponent(typeof(Army))).faction.GetName() + ". They are hostile to you.";
                            }
                            else if (language == 1)
                            {
                                desc.text = (("你抵达了" + ((Army) location.GetComponent(typeof(Army))).GetName()) + ". 这个城镇处于") + ((Army) location.GetComponent(typeof(Army))).faction.GetName() + "的控制下. 他们和你是敌对关系.";
                            }
                        }
                        else
                        {
                            btnAttack.SetActive(true);
                            btnLeave.SetActive(true);
                            btnTrade.SetActive(true);
                            btnRecruit.SetActive(true);
                            btnBaracks.SetActive(false);
                            txtLoyalty.gameObject.SetActive(false);
                            int language = UISettings.code.language;
                            if (language == 0)
                            {
                                desc.text = (("You are approaching the town of " + ((Army) location.GetComponent(typeof(Army))).GetName()) + ". This town is controlled by the ") + ((Army) location.GetComponent(typeof(Army))).faction.GetName() + ". They are hostile to you.";
                            }
                            else if (language == 1)
                            {
                                desc.text = (("你抵达了" + ((Army) location.GetComponent(typeof(Army))).GetName()) + ". 这个城镇处于") + ((Army) location.GetComponent(typeof(Army))).faction.GetName() + "的控制下. 他们和你是敌对关系.";
                            }
                        }
                    }
                    else
                    {
                        // Player-owned town: under siege the Defend button shows. The barracks,
                        // donate, tax, construction and garrison controls are added.
                        if (((Army) location.GetComponent(typeof(Army))).factionIndex == FactionIndex.player)
                        {
                            if ((bool) townArmy.autoCombatTargetArmy)
                            {
                                btnDefend.SetActive(true);
                                btnEnter.SetActive(false);
                            }
                            btnBaracks.SetActive(true);
                            btnDonate.SetActive(true);
                            btnCollectTax.SetActive(true);
                            // Collect Tax is clickable only when tax is above zero. Its label
                            // shows the amount, e.g. a tax of 120 reads "Collect Tax($120)".
                            if (location.tax > 0)
                            {
                                ((UnityEngine.UI.Selectable) ((UnityEngine.UI.Button) btnCollectTax.GetComponent(typeof(UnityEngine.UI.Button)))).interactable = true;
                            }
                            else
                            {
                                ((UnityEngine.UI.Selectable) ((UnityEngine.UI.Button) btnCollectTax.GetComponent(typeof(UnityEngine.UI.Button)))).interactable = false;
                            }
                            btnConstruction.SetActive(true);
                            btnGarrison.SetActive(true);
                            if (UISettings.code.language == 0)
                            {
                                ((Text) btnCollectTax.transform.GetChild(0).GetComponent(typeof(Text))).text = ("Collect Tax($" + location.tax.ToString()) + ")";
                            }
                            else if (UISettings.code.language == 1)
                            {
                                ((Text) btnCollectTax.transform.GetChild(0).GetComponent(typeof(Text))).text = ("税收($" + location.tax.ToString()) + ")";
                            }
                        }
                        else
                        {
                            // Town of a friendly faction other than the player's: Attack and
                            // Barracks show, and tax stays hidden.
                            btnAttack.SetActive(true);
                            btnBaracks.SetActive(true);
                            btnCollectTax.SetActive(false);
                        }
                        btnGoToHospital.SetActive(true);

                        // The hospital is clickable only below 90% health. With maxHealth 200 the
                        // limit is 180, so 179 enables it and 180 disables it.
                        if (MapAgent.code.gen.curHealth < (MapAgent.code.gen.maxHealth * 0.9f))
                        {
                            ((UnityEngine.UI.Selectable) ((UnityEngine.UI.Button) btnGoToHospital.GetComponent(typeof(UnityEngine.UI.Button)))).interactable = true;
                        }
                        else
                        {
                            ((UnityEngine.UI.Selectable) ((UnityEngine.UI.Button) btnGoToHospital.GetComponent(typeof(UnityEngine.UI.Button)))).interactable = false;
                        }

                        // Leave, Trade and Recruit show for every non-hostile town.
                        btnLeave.SetActive(true);
                        btnTrade.SetActive(true);
                        btnRecruit.SetActive(true);
                        
                        int language;
                        // Three descriptions: own town without a siege, own town under siege, or a
                        // friendly faction's town. The siege text names the besieging army's
                        // faction and its remaining units.
                        if (((Army) location.GetComponent(typeof(Army))).factionIndex == FactionIndex.player)
                        {
                            if (!townArmy.autoCombatTargetArmy)
                            {
                                language = UISettings.code.language;
                                if (language == 0)
                                {
                                    desc.text = ("You are approaching the town of " + ((Army) location.GetComponent(typeof(Army))).GetName()) + ". This town is controlled by you.";
                                }
                                else if (language == 1)
                                {
                                    desc.text = ("你抵达了" + ((Army) location.GetComponent(typeof(Army))).GetName()) + ". 你的部队正控制着这个区域.";
                                }
                            }
                            else
                            {
                                language = UISettings.code.language;
                                if (language == 0)
                                {
                                    desc.text = (((("You are approaching the town of " + ((Army) location.GetComponent(typeof(Army))).GetName()) + ", which is controlled by you. This town is under siege by a ") + ((Army) townArmy.autoCombatTargetArmy.GetComponent(typeof(Army))).faction.GetName()) + " army of ") + ((Army) townArmy.autoCombatTargetArmy.GetComponent(typeof(Army))).GetUnitsLeft().ToString() + " men. You need to defend your territory!";
                                }
                                else if (language == 1)
                                {
                                    desc.text = (((("你抵达了" + ((Army) location.GetComponent(typeof(Army))).GetName()) + ". 你的部队正控制着这片区域. 城镇正被一只") + ((Army) townArmy.autoCombatTargetArmy.GetComponent(typeof(Army))).faction.GetName()) + "的") + ((Army) townArmy.autoCombatTargetArmy.GetComponent(typeof(Army))).GetUnitsLeft().ToString() + "人的侵略军围攻。快拿起武器包围你的领土！";
                                }
                            }
                        }
                        else
                        {
                            language = UISettings.code.language;
                            if (language == 0)
                            {
                                desc.text = (("You are approaching the town of " + ((Army) location.GetComponent(typeof(Army))).GetName()) + ". This town is controlled by friendly forces of ") + ((Army) location.GetComponent(typeof(Army))).faction.GetName() + ".";
                            }
                            else if (language == 1)
                            {
                                desc.text = (("你抵达了" + ((Army) location.GetComponent(typeof(Army))).GetName()) + ". 这个城镇处于中立阵营") + ((Army) location.GetComponent(typeof(Army))).faction.GetName() + "的控制之下";
                            }
                        }
            	}
            	// Runs for every town type once curArmy is unset, filling the stat panel and the
            	// built-construction strip.
            	UpdateTownInfo();
        	}
	}

	public virtual void PayAndEnter()
	{
		// AddCoin's result is used as success or failure; only on success is the flag set and
		// ShowTown rerun, so the hostile branch shows Trade and Recruit.
		if (MapAgent.code.AddCoin(-500))
		{
			sneakedThrough = true;
			ShowTown();
		}
	}

	/// <summary>
	/// Lists each construction in RM.code.constructions whose name is not yet among the location's
	/// builtConstructions. Each icon carries the message "Build" and the construction prefab as its
	/// item, the same Transform that Build takes.
	/// </summary>
	public virtual void ShowConstruction()
	{
		dialogTown.SetActive(false);
		dialogConstruction.SetActive(true);
		Transform constructionIcon = (Transform)null;

		// Object.Destroy takes effect at the end of the frame, so destroying children while
		// iterating the holder does not disturb the loop.
		foreach (Transform icon in constructionIconHolder)
		{
			if ((bool) icon)
			{
				UnityEngine.Object.Destroy(icon.gameObject);
			}
		}

		Location location = (Location) MapAgent.code.curLocation.GetComponent(typeof(Location));
		Transform[] constructions = RM.code.constructions.items;
        for (int i = 0; i < constructions.Length; i++)
        {
            Transform construction = constructions[i];
            if ((bool) construction && !location.builtConstructions.CheckItemWithSameName(construction))
            {
                constructionIcon = Utility.Instantiate(prefConstructionIcon);
                constructionIcon.name = construction.name;
                ((TownDialogButton) constructionIcon.GetComponent(typeof(TownDialogButton))).message = "Build";
                ((TownDialogButton) constructionIcon.GetComponent(typeof(TownDialogButton))).item = construction;
                constructionIcon.parent = constructionIconHolder.transform;
                ((RawImage) constructionIcon.GetComponent(typeof(RawImage))).texture = ((Construction) construction.GetComponent(typeof(Construction))).icon;
                constructionIcon.localScale = Vector3.one;
            }
        }
	}

	/// <summary>
	/// Pays the construction's GetCost. On success it clones the construction under the location
	/// and records it in builtConstructions, which drops it from ShowConstruction. It also adds the
	/// construction's prosperity, security and loyalty to the town, e.g. prosperity 40 plus a
	/// construction worth 5 gives 45.
	/// </summary>
	public virtual void Build(Transform construction)
	{
		Location location = (Location) MapAgent.code.curLocation.GetComponent(typeof(Location));
		if ((bool) construction && MapAgent.code.AddCoin(- ((Construction) construction.GetComponent(typeof(Construction))).GetCost()))
		{
			Transform builtConstruction = Utility.Instantiate(construction);
			builtConstruction.parent = MapAgent.code.curLocation.transform;
			location.builtConstructions.AddItem(builtConstruction);
            location.prosperity += ((Construction) builtConstruction.GetComponent(typeof(Construction))).prosperity;
            location.security += ((Construction) builtConstruction.GetComponent(typeof(Construction))).security;
            location.loyalty += ((Construction) builtConstruction.GetComponent(typeof(Construction))).loyalty;
			// A construction with a squad also yields a new player squad, marked not in combat and
			// not deployed, which is added to the town's Army.
			if ((bool) ((Construction) builtConstruction.GetComponent(typeof(Construction))).squad)
			{
				Transform squad = (Transform) null;
				squad = Utility.Instantiate(((Construction) builtConstruction.GetComponent(typeof(Construction))).squad);
				((Squad) squad.GetComponent(typeof(Squad))).inCombat = false;
				((Squad) squad.GetComponent(typeof(Squad))).deployed = false;
				((Squad) squad.GetComponent(typeof(Squad))).SetFaction(FactionIndex.player);
				// The clone is parented to this UI object's transform before AddSquad.
				squad.parent = this.transform;
				((Army) location.GetComponent(typeof(Army))).AddSquad(squad);
			}
		}
		// These run whether or not the payment went through, so the dialog and stats are redrawn
		// after a failed purchase too.
		location.CS();
		ShowConstruction();
		UpdateTownInfo();
	}

	/// <summary>
	/// Writes the location's stats to the info panel and rebuilds the strip of built-construction
	/// icons. The tax field shows taxperday, not the collectable tax.
	/// </summary>
	public virtual void UpdateTownInfo()
	{
        Location location = (Location) MapAgent.code.curLocation.GetComponent(typeof(Location));
        txtTax.text = location.taxperday.ToString();
        txtFaction.text = ((Army) location.GetComponent(typeof(Army))).faction.GetName();
        // Only loyalty gets a percent sign, e.g. 75 shows as "75%".
        txtLoyalty.text = location.loyalty.ToString() + "%";
        txtSecurity.text = location.security.ToString();
        txtProsperity.text = location.prosperity.ToString();
        Transform constructionIcon = (Transform)null;

        foreach (Transform icon in groupConstructions)
		{
			if ((bool) icon)
			{
				UnityEngine.Object.Destroy(icon.gameObject);
			}
		}

        Transform[] builtConstructions = location.builtConstructions.items;
        if ( builtConstructions.Length > 0 )
        {
            for ( int i = 0; i < builtConstructions.Length ; i++ )
            {
                Transform construction = builtConstructions[i];
                if ((bool) construction)
                {
                    // These icons get no message, only the built construction as their item.
                    constructionIcon = Utility.Instantiate(prefConstructionIcon);
                    constructionIcon.name = construction.name;
                    ((RawImage) constructionIcon.GetComponent(typeof(RawImage))).texture = ((Construction) construction.GetComponent(typeof(Construction))).icon;
                    ((TownDialogButton) constructionIcon.GetComponent(typeof(TownDialogButton))).item = construction;
                    constructionIcon.transform.parent = groupConstructions;
                    constructionIcon.localScale = Vector3.one;
                }
            }
        }
	}

	/// <summary>
	/// Lists each companion in Global.code.companions that is not yet hired, with
	/// ShowCompanionDialog as the message. Unlike the other lists, the old icons here are destroyed
	/// without a null check.
	/// </summary>
	public virtual void ShowBar()
	{
		dialogTown.SetActive(false);
		dialogBar.SetActive(true);
		Transform companionIcon = (Transform) null;

		foreach (Transform icon in barIconHolder)
			UnityEngine.Object.Destroy(icon.gameObject);

		Transform[] companions = Global.code.companions.items;
        for (int i = 0; i < companions.Length; i++)
        {
            Transform companion = companions[i];
            if ((bool) companion && !((NPCGen) companion.GetComponent(typeof(NPCGen))).isHiredCompanion)
            {
                companionIcon = Utility.Instantiate(prefConstructionIcon);
                companionIcon.name = companion.name;
                ((TownDialogButton) companionIcon.GetComponent(typeof(TownDialogButton))).message = "ShowCompanionDialog";
                ((TownDialogButton) companionIcon.GetComponent(typeof(TownDialogButton))).item = companion;
                companionIcon.parent = barIconHolder.transform;
                ((RawImage) companionIcon.GetComponent(typeof(RawImage))).texture = ((NPCGen) companion.GetComponent(typeof(NPCGen))).icon;
                companionIcon.localScale = Vector3.one;
            }
        }
	}

	public virtual void ShowCompanionDialog(Transform companion)
	{
		// The companion's cost is paid from the coins; he joins the party as an unassigned unit.
		if (MapAgent.code.AddCoin(-((NPCGen) companion.GetComponent(typeof(NPCGen))).GetCost()))
		{
			((NPCGen) companion.GetComponent(typeof(NPCGen))).isHiredCompanion = true;
			((Army) MapAgent.code.GetComponent(typeof(Army))).AddUnit(companion);
			// The rebuild drops the newly hired companion from the list, since isHiredCompanion is
			// now set. A failed payment leaves the bar unchanged.
			ShowBar();
		}
	}

	/// <summary>
	/// Only swaps dialogs; nothing is rebuilt here.
	/// </summary>
	public virtual void ShowTrader()
	{
		dialogTown.SetActive(false);
		dialogTrading.SetActive(true);
	}

	/// <summary>
	/// Rebuilds the recruit list from the location's recruitableSquads; each icon carries
	/// ShowNPCDialog and the squad.
	/// </summary>
	public virtual void ShowRecruit()
	{
		dialogTown.SetActive(false);
		dialogRecruit.SetActive(true);
		Transform squadIcon = (Transform)null;

		foreach (Transform icon in recruitIconHolder)
		{
			if ((bool) icon)
			{
				UnityEngine.Object.Destroy(icon.gameObject);
			}
		}

		Transform[] recruitableSquads = ((Location) MapAgent.code.curLocation.GetComponent(typeof(Location))).recruitableSquads.items;
        for (int i = 0; i < recruitableSquads.Length; i++)
        {
            Transform squad = recruitableSquads[i];
            if ((bool) squad)
            {
                squadIcon = Utility.Instantiate(prefConstructionIcon);
                squadIcon.name = squad.name;
                ((TownDialogButton) squadIcon.GetComponent(typeof(TownDialogButton))).message = "ShowNPCDialog";
                ((TownDialogButton) squadIcon.GetComponent(typeof(TownDialogButton))).item = squad;
                squadIcon.parent = recruitIconHolder.transform;
                ((RawImage) squadIcon.GetComponent(typeof(RawImage))).texture = ((Squad) squad.GetComponent(typeof(Squad))).icon;
                squadIcon.localScale = Vector3.one;
            }
        }
	}

	/// <summary>
	/// Works like ShowRecruit, but reads recruitableFactionSquads and fills baracksIconHolder.
	/// </summary>
	public virtual void ShowBaracks()
	{
		dialogTown.SetActive(false);
		dialogBaracks.SetActive(true);
		Transform squadIcon = (Transform)null;

		foreach (Transform icon in baracksIconHolder)
		{
			if ((bool) icon)
			{
				UnityEngine.Object.Destroy(icon.gameObject);
			}
		}

		Transform[] recruitableFactionSquads = ((Location) MapAgent.code.curLocation.GetComponent(typeof(Location))).recruitableFactionSquads.items;
        for (int i = 0; i < recruitableFactionSquads.Length; i++)
        {
            Transform squad = recruitableFactionSquads[i];
            if ((bool) squad)
            {
                squadIcon = Utility.Instantiate(prefConstructionIcon);
                squadIcon.name = squad.name;
                ((TownDialogButton) squadIcon.GetComponent(typeof(TownDialogButton))).message = "ShowNPCDialog";
                ((TownDialogButton) squadIcon.GetComponent(typeof(TownDialogButton))).item = squad;
                squadIcon.parent = baracksIconHolder.transform;
                ((RawImage) squadIcon.GetComponent(typeof(RawImage))).texture = ((Squad) squad.GetComponent(typeof(Squad))).icon;
                squadIcon.localScale = Vector3.one;
            }
        }
	}

	public virtual void ShowJobs()
	{
		dialogTown.SetActive(false);
		dialogJobs.SetActive(true);
		Transform jobButton = (Transform) null;
		// Each job gets a text button placed straight under the jobs dialog and kept in
		// dialogJobBtns; the buttons of an earlier opening go first.
		dialogJobBtns.DeleteItems();
		Transform[] jobs = ((Location) MapAgent.code.curLocation.GetComponent(typeof(Location))).jobs.items;
        for (int i = 0; i < jobs.Length; i++)
        {
            Transform job = jobs[i];
            if ((bool) job)
            {
                jobButton = Utility.Instantiate(RM.code.townDialogButton);
                jobButton.name = job.name;
                ((TownDialogButton) jobButton.GetComponent(typeof(TownDialogButton))).message = "ShowJobDialog";
                ((TownDialogButton) jobButton.GetComponent(typeof(TownDialogButton))).item = jobButton;
                jobButton.parent = dialogJobs.transform;
                ((Text) jobButton.GetChild(0).GetComponent(typeof(Text))).text = job.name;
                jobButton.localScale = Vector3.one;
                dialogJobBtns.AddItem(jobButton);
            }
        }
	}

	public virtual void ShowGarrison()
	{
		// Hands the town's Army to UIGarrison; this panel is not hidden here.
		UIGarrison.code.ShowGarrison((Army) MapAgent.code.curLocation.GetComponent(typeof(Army)));
	}

	/// <summary>
	/// Opens the yes/no confirmation tagged "Donate" with this panel as backToPanel, then hides
	/// this panel. The prompt is English for every language setting, and no coins change here.
	/// </summary>
	public virtual void Donate()
	{
        UIConfirmation.code.gameObject.SetActive(true);
		UIConfirmation.code.groupYesNo.SetActive(true);
		UIConfirmation.code.stats = "Donate";
		UIConfirmation.code.backToPanel = gameObject;
		UIConfirmation.code.txt.text = "Donate $500 to increase 20% relationship with this town?";
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Same pattern as Donate, tagged "Hospital"; the prompt follows the language setting and no
	/// coins change here.
	/// </summary>
	public virtual void GoToHospital()
	{
		UIConfirmation.code.gameObject.SetActive(true);
		UIConfirmation.code.stats = "Hospital";
		UIConfirmation.code.groupYesNo.SetActive(true);
		UIConfirmation.code.backToPanel = gameObject;
		int language = UISettings.code.language;
		if (language == 0)
		{
			UIConfirmation.code.txt.text = "Spend $150 to instantly recover your health at the hospital?";
		}
		else if (language == 1)
		{
			UIConfirmation.code.txt.text = "花费 $150 来恢复生命值?";
		}
		gameObject.SetActive(false);
	}

	/// <summary>
	/// ShowTown reruns afterwards so the tax button's label and clickable state match the new tax.
	/// </summary>
	public virtual void CollectTax()
	{
		((Location) MapAgent.code.curLocation.GetComponent(typeof(Location))).CollectTax();
		ShowTown();
	}

	public virtual void ShowNPCDialog(Transform squad)
	{
		UIParty.code.OpenHireSquad(squad);
	}

	/// <summary>
	/// Looks up recruitableSquads by the button's name, which ShowJobs set to the job's name.
	/// </summary>
	public virtual void ShowJobDialog(Transform button)
	{
		UIParty.code.OpenHireSquad(((Location) MapAgent.code.curLocation.GetComponent(typeof(Location))).recruitableSquads.GetItemWithName(button.name));
	}

	/// <summary>
	/// Hires only if the player's army units plus the squad's units stay at or under
	/// GetPopulationCap. With 40 units, a 12-unit squad and a cap of 50, the total of 52 exceeds
	/// the cap, so only the leadership prompt shows. Otherwise the squad's cost is paid, and a
	/// failed payment does nothing further.
	/// </summary>
	public virtual void HireSquad(Transform squad)
	{
		if ((bool) squad)
		{
			if (((Army) MapAgent.code.GetComponent(typeof(Army))).GetUnitsLeft() + ((Squad) squad.GetComponent(typeof(Squad))).GetUnitsLeft() <= MapAgent.code.GetPopulationCap())
			{
				if (MapAgent.code.AddCoin(-((Squad) squad.GetComponent(typeof(Squad))).cost))
				{
					// On success the town panel comes back, the party window closes, and the squad
					// leaves both recruit lists so neither can offer it again.
					gameObject.SetActive(true);
					UIParty.code.gameObject.SetActive(false);
					((Location) MapAgent.code.curLocation.GetComponent(typeof(Location))).recruitableSquads.RemoveItem(squad);
					((Location) MapAgent.code.curLocation.GetComponent(typeof(Location))).recruitableFactionSquads.RemoveItem(squad);
					((Army) MapAgent.code.GetComponent(typeof(Army))).AddSquad(squad);
					// Redraws whichever recruit dialog is still open so the hired squad's icon
					// disappears.
					if (dialogRecruit.activeSelf)
					{
						ShowRecruit();
					}
					else if (dialogBaracks.activeSelf)
					{
						ShowBaracks();
					}
				}
			}
			else
			{
				int language = UISettings.code.language;
				if (language == 0)
				{
					UICombat.code.AddPrompt("Increase Leadership skill to hire more squads!");
				}
				else if (language == 1)
				{
					UICombat.code.AddPrompt("增加领导力点数以扩招部队!");
				}
			}
		}
	}

	/// <summary>
	/// Closes every sub-dialog and returns to the main town dialog; the buttons and info panel keep
	/// their state.
	/// </summary>
	public virtual void Back()
	{
		dialogTrading.SetActive(false);
		dialogRecruit.SetActive(false);
		dialogBaracks.SetActive(false);
		dialogConstruction.SetActive(false);
		dialogJobs.SetActive(false);
		dialogBar.SetActive(false);
		dialogTown.SetActive(true);
	}

	/// <summary>
	/// Turns off every dialog, the info panel and each action button except btnBaracks and
	/// btnAutoCombat.
	/// </summary>
	public virtual void ResetAllElements()
	{
		dialogTown.SetActive(false);
		dialogTrading.SetActive(false);
		dialogRecruit.SetActive(false);
		dialogBaracks.SetActive(false);
		dialogConstruction.SetActive(false);
		dialogJobs.SetActive(false);
		dialogBar.SetActive(false);
		townInfoPanel.SetActive(false);
		btnCollectTax.SetActive(false);
		btnEnter.SetActive(false);
		btnAttack.SetActive(false);
		btnDefend.SetActive(false);
		btnConstruction.SetActive(false);
		btnGarrison.SetActive(false);
		btnDonate.SetActive(false);
		btnLeave.SetActive(false);
		btnRecruit.SetActive(false);
		btnWithdraw.SetActive(false);
		btnTrade.SetActive(false);
		btnPayAndGo.SetActive(false);
		btnGoToHospital.SetActive(false);
		btnJobs.SetActive(false);
	}

	public virtual void OnDisable()
	{
	}

	public virtual void Main()
	{
	}
}
