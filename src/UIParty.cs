/*
 * Runs the party management screen for the army that MapAgent.code holds. Its Army component
 * supplies squads, unassigned units and morale, and its Storage component holds equipment that no
 * unit has been issued. Three rebuild methods redraw the screen from that shared state:
 * RefreshSquad draws the squad list, the unassigned list, the salary button and the party-size
 * title; ButtonSelectSquad draws one squad's slot buttons and posed 3D previews; ShowUnit draws
 * one unit's stats, gear and upgrade choices. Each player action first changes the army, the coins
 * or the gear, then calls these rebuilds, usually RefreshSquad before ButtonSelectSquad. Unity
 * destroys objects only at the end of a frame, so actions that destroy units wait one frame in a
 * coroutine before they rebuild.
 */
using System;
using System.Collections;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityScript.Lang;

/// <summary>
/// Other scripts reach this screen through the static code field. selectedSquad and selectedUnit
/// hold the current selection, which the rebuild methods, the button handlers and Update all read.
/// </summary>
[Serializable]
public class UIParty : MonoBehaviour
{
    /// <summary>
    /// Only the first instance to run Awake sets this field. Later instances leave it unchanged and
    /// skip all of Awake's setup.
    /// </summary>
    [NonSerialized]
    public static UIParty code;

    /// <summary>
    /// The unit whose details ShowUnit last drew. ButtonUpgrade, ButtonDisbandUnit, AssignEquipment
    /// and UnassignEquipment act on it, and Update hides the unit panel while it is null or
    /// destroyed.
    /// </summary>
    public Transform selectedUnit;

    public Transform groupSquads;

    public Transform unassignedUnitsGroup;

    public Transform squadUnitsGroup;

    public Transform unassignedUnitButtonPrefab;

    public Text txtUnassignedUnits;

    /// <summary>
    /// While this refers to a live button, Update moves it with the mouse and shows the drop zone.
    /// A right click or ButtonDropZone returns its unit to the army and destroys the button.
    /// </summary>
    public Transform draggingUnitButton;

    /// <summary>
    /// The squad whose slots are on screen. OnEnable clears it after redrawing, so only a selection
    /// made after the panel is activated stays in place.
    /// </summary>
    public Transform selectedSquad;

    /// <summary>
    /// Squad component of the last non-null squad passed to ButtonSelectSquad. Selecting null does
    /// not clear it, so Update and the refill and reward buttons can still act on that squad.
    /// </summary>
    private Squad _Squad;

    /// <summary>
    /// Preview placement points, indexed by slot number. The array needs at least as many entries
    /// as the selected squad has slots, or ButtonSelectSquad goes out of range.
    /// </summary>
    public Transform[] agentLocators;

    /// <summary>
    /// Posed preview characters for the selected squad. ButtonSelectSquad empties it before making
    /// new ones, and OnDisable empties it as well.
    /// </summary>
    public CommonArray agents;

    public GameObject panelParty;

    public GameObject nightLight;

    public GameObject btnDisbandUnit;

    public Button btnDisband;

    public Button btnAddExp;

    public Button btnPaySalery;

    public GameObject btnRecruit;

    public GameObject btnCancel;

    public Button btnRewardSquad;

    public GameObject btnChangeName;

    public GameObject btnChangeIcon;

    /// <summary>
    /// Holds one queue icon for each pending refill. Update writes progress only to the first
    /// child.
    /// </summary>
    public Transform refillIconGroup;

    public Transform refillIconPrefab;

    public Transform btnUpgradePrefab;

    /// <summary>
    /// Holds the buttons ShowUnit creates for the selected unit's upgrade targets. Each button is
    /// named after its target prefab, and ButtonUpgrade matches on that name.
    /// </summary>
    public Transform upgradeButtonGroup;

    public GameObject squadSubPanel;

    public RawImage squadProfile;

    public Text txtPopulation;

    public Text txtSquadName;

    public RawImage moraleIcon;

    public Text moraleText;

    public RawImage unitProfile;

    public Text unitName;

    public Text unitClass;

    public Text unitWage;

    public Text unitExp;

    public Text unitRank;

    public Text unitHealth;

    public Text unitArmor;

    public Text unitAccuracy;

    public RawImage unitRankIcon;

    public Transform weaponIconPref;

    public Transform weaponsHolder;

    public GameObject issuedEquipmentGroup;

    public Transform issuedRifleSlot;

    public Transform issuedPistolSlot;

    public Transform issuedLauncherSlot;

    public Transform issuedShirtSlot;

    public Transform issuedPantsSlot;

    public Transform issuedShoesSlot;

    public Transform issuedMaskSlot;

    public Transform issuedGloveSlot;

    public Transform issuedHelmetSlot;

    public Transform issuedArmorSlot;

    public Transform issuedRifleScopeSlot;

    public GameObject iconChangerPanel;

    public Transform squadIconButtonPrefab;

    public Transform squadIconButtonGroup;

    public GameObject unitInfoSubPanel;

    /// <summary>
    /// Update shows this only while a unit button is being dragged.
    /// </summary>
    public GameObject dropZonePanel;

    /// <summary>
    /// Also receives every preview character made in ButtonSelectSquad, and is emptied at the start
    /// of each selection.
    /// </summary>
    public CommonArray tempNPCGens;

    /// <summary>
    /// Shows units left over the population cap. RefreshSquad writes it.
    /// </summary>
    public Text title;

    public virtual void Awake()
    {
        // Only the first instance registers itself and clears the buttons left under the groups. A
        // second instance does nothing here.
        if (!(bool)code)
        {
            code = this;
            // Initiate stops at its one-frame wait, so the rest of Awake runs before the panel is
            // deactivated on the next frame.
            StartCoroutine(Initiate());
            Transform squadButton = default(Transform);
            // Removes any squad buttons already in the scene so the list starts empty.
            // RefreshSquad fills it later.
            IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(groupSquads);
            while (enumerator.MoveNext())
            {
                object current = enumerator.Current;
                if (!(current is Transform))
                    current = RuntimeServices.Coerce(current, typeof(Transform));
                squadButton = (Transform)current;
                if ((bool)squadButton)
                {
                    UnityEngine.Object.Destroy(squadButton.gameObject);
                    UnityRuntimeServices.Update(enumerator, squadButton);
                }
            }

            Transform upgradeButton = default(Transform);
            // The same clearing for upgrade buttons, which ShowUnit creates for each unit.
            IEnumerator enumerator2 = UnityRuntimeServices.GetEnumerator(upgradeButtonGroup);
            while (enumerator2.MoveNext())
            {
                object current2 = enumerator2.Current;
                if (!(current2 is Transform))
                    current2 = RuntimeServices.Coerce(current2, typeof(Transform));
                upgradeButton = (Transform)current2;
                if ((bool)upgradeButton)
                {
                    UnityEngine.Object.Destroy(upgradeButton.gameObject);
                    UnityRuntimeServices.Update(enumerator2, upgradeButton);
                }
            }

            iconChangerPanel.SetActive(false);
            // The experience button, which calls AddExp, is kept only when running in the editor.
            if (!Application.isEditor)
            {
                btnAddExp.gameObject.SetActive(false);
            }
        }
    }

    public virtual IEnumerator Initiate()
    {
        // Waiting one frame lets the rest of Awake finish before the panel is hidden.
        yield return null;
        // Deactivation runs OnDisable, which destroys the squad buttons and may show the town
        // screen again.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Opens the screen in management mode: the party panel and editing buttons on, the hire
    /// buttons off. SetActive(true) fires OnEnable, which clears selectedSquad, so the squad is
    /// selected at the end.
    /// </summary>
    public virtual void OpenPartyPanel()
    {
        Vector3 localPosition = transform.localPosition;
        // Places the window at a fixed horizontal offset. OpenHireSquad uses a different one.
        localPosition.x = -192f;
        transform.localPosition = localPosition;
        gameObject.SetActive(true);
        panelParty.gameObject.SetActive(true);
        btnDisband.gameObject.SetActive(true);
        btnChangeName.gameObject.SetActive(true);
        btnChangeIcon.gameObject.SetActive(true);
        issuedEquipmentGroup.SetActive(true);
        btnRecruit.gameObject.SetActive(false);
        btnCancel.gameObject.SetActive(false);
        iconChangerPanel.SetActive(false);
        btnDisbandUnit.gameObject.SetActive(true);
        btnRewardSquad.gameObject.SetActive(true);
        // nightLight copies Global.code.atNight each time the panel opens. It does not change
        // while the panel stays open.
        if (Global.code.atNight)
            nightLight.SetActive(true);
        else
            nightLight.SetActive(false);
        // Rebuild first so the squad buttons exist. Then select the first squad, or pass null to
        // hide the squad panel when the army has no squads.
        RefreshSquad();
        if (((Army)MapAgent.code.GetComponent(typeof(Army))).squads.items.Length > 0)
            ButtonSelectSquad(((Army)MapAgent.code.GetComponent(typeof(Army))).squads.items[0]);
        else
            ButtonSelectSquad(null);
    }

    /// <summary>
    /// Opens the screen in hiring mode for a squad passed in, hiding the town screen and the
    /// editing controls. ButtonHireSquad and ButtonCancelHireSquad act from this mode.
    /// </summary>
    public virtual void OpenHireSquad(Transform squad)
    {
        UITown.code.gameObject.SetActive(false);
        Vector3 localPosition = this.transform.localPosition;
        localPosition.x = -413f;
        this.transform.localPosition = localPosition;
        gameObject.SetActive(true);
        panelParty.SetActive(false);
        // RefreshSquad switches btnRecruit and btnCancel off, so they are switched back on after
        // it.
        RefreshSquad();
        ButtonSelectSquad(squad);
        btnDisband.gameObject.SetActive(false);
        btnDisbandUnit.gameObject.SetActive(false);
        btnRewardSquad.gameObject.SetActive(false);
        btnRecruit.gameObject.SetActive(true);
        btnCancel.gameObject.SetActive(true);
        btnChangeName.gameObject.SetActive(false);
        btnChangeIcon.gameObject.SetActive(false);
        issuedEquipmentGroup.SetActive(false);
        // ShowUnit is called for each filled slot in turn, and every call replaces selectedUnit.
        // The last filled slot is the one left on screen.
        int i = 0;
        Transform[] originalUnits = ((Squad)squad.GetComponent(typeof(Squad))).originalUnits;
        for (int length = originalUnits.Length; i < length; i++)
        {
            if ((bool)originalUnits[i])
                ShowUnit(originalUnits[i]);
        }

        // The label carries the hire price, e.g. a cost of 900 gives "Hire($900)". Language values
        // other than 0 and 1 leave the label unchanged.
        switch (UISettings.code.language)
        {
            case 0:
                ((Text)btnRecruit.transform.GetChild(0).GetComponent(typeof(Text))).text =
                    RuntimeServices.op_Addition(
                        RuntimeServices.op_Addition("Hire($",
                            ((Squad)squad.GetComponent(typeof(Squad))).GetCost().ToString()), ")");
                break;
            case 1:
                ((Text)btnRecruit.transform.GetChild(0).GetComponent(typeof(Text))).text =
                    RuntimeServices.op_Addition(
                        RuntimeServices.op_Addition("雇佣($",
                            ((Squad)squad.GetComponent(typeof(Squad))).GetCost().ToString()), ")");
                break;
        }
    }

    /// <summary>
    /// Rebuilds the icon picker with one button per texture in RM.code.squadIcons, drawing each
    /// texture on the button's first child. ChangeSquadIcon applies the choice.
    /// </summary>
    public virtual void ButtonChangeIcon()
    {
        iconChangerPanel.SetActive(true);
        Transform iconButton = null;
        IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(squadIconButtonGroup);
        while (enumerator.MoveNext())
        {
            object current = enumerator.Current;
            if (!(current is Transform))
                current = RuntimeServices.Coerce(current, typeof(Transform));
            iconButton = (Transform)current;
            if ((bool)iconButton)
            {
                UnityEngine.Object.Destroy(iconButton.gameObject);
                UnityRuntimeServices.Update(enumerator, iconButton);
            }
        }

        Texture2D[] squadIcons = RM.code.squadIcons;
        int i = 0;
        for (int length = squadIcons.Length; i < length; i++)
        {
            iconButton = Utility.Instantiate(squadIconButtonPrefab);
            iconButton.SetParent(squadIconButtonGroup);
            iconButton.localScale = Vector3.one;
            ((RawImage)iconButton.GetChild(0).GetComponent(typeof(RawImage))).texture = squadIcons[i];
        }
    }

    /// <summary>
    /// Closes the picker. When a squad is selected, copies the texture on btn's own RawImage into
    /// the squad's icon, then redraws so the list and the squad panel both show it.
    /// </summary>
    public virtual void ChangeSquadIcon(Transform btn)
    {
        iconChangerPanel.SetActive(false);
        if ((bool)selectedSquad)
        {
            ((Squad)selectedSquad.GetComponent(typeof(Squad))).icon =
                (Texture2D)((RawImage)btn.GetComponent(typeof(RawImage))).texture;
            RefreshSquad();
            ButtonSelectSquad(selectedSquad);
        }
    }

    /// <summary>
    /// Passes the squad shown in hiring mode to UITown.code.HireSquad.
    /// </summary>
    public virtual void ButtonHireSquad()
    {
        UITown.code.HireSquad(selectedSquad);
    }

    /// <summary>
    /// Leaves hiring mode by showing the town again. Deactivating this panel then runs OnDisable.
    /// </summary>
    public virtual void ButtonCancelHireSquad()
    {
        UITown.code.gameObject.SetActive(true);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Nothing is rebuilt when MapAgent.code is missing.
    /// </summary>
    public virtual void RefreshSquad()
    {
        if ((bool)MapAgent.code)
        {
            Transform armySquad = null;
            Transform button = null;
            Transform child = null;
            // Stays off until ButtonSelectSquad enables it for a chosen squad, so no squad can be
            // disbanded while none is selected.
            btnDisband.interactable = false;
            btnRecruit.SetActive(false);
            btnCancel.SetActive(false);
            Army army = (Army)MapAgent.code.GetComponent(typeof(Army));
            switch (UISettings.code.language)
            {
                case 0:
                    txtUnassignedUnits.text =
                        RuntimeServices.op_Addition("Unassigned Units: ",
                            army.unassignedUnits.items.Length.ToString());
                    break;
                case 1:
                    txtUnassignedUnits.text =
                        RuntimeServices.op_Addition("未编组士兵: ",
                            army.unassignedUnits.items.Length.ToString());
                    break;
            }

            // Old squad buttons and unassigned buttons are destroyed before the new ones are made.
            // The destruction takes effect at frame end, so for the rest of this frame both sets
            // sit under the groups.
            IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(groupSquads);
            while (enumerator.MoveNext())
            {
                object current = enumerator.Current;
                if (!(current is Transform))
                    current = RuntimeServices.Coerce(current, typeof(Transform));
                button = (Transform)current;
                if ((bool)button)
                {
                    UnityEngine.Object.Destroy(button.gameObject);
                    UnityRuntimeServices.Update(enumerator, button);
                }
            }

            IEnumerator enumerator2 = UnityRuntimeServices.GetEnumerator(unassignedUnitsGroup);
            while (enumerator2.MoveNext())
            {
                object current2 = enumerator2.Current;
                if (!(current2 is Transform))
                    current2 = RuntimeServices.Coerce(current2, typeof(Transform));
                child = (Transform)current2;
                if ((bool)child)
                {
                    UnityEngine.Object.Destroy(child.gameObject);
                    UnityRuntimeServices.Update(enumerator2, child);
                }
            }

            // One squad button for each live squad. Null or destroyed entries in the list are
            // skipped.
            IEnumerator enumerator3 = army.squads.items.GetEnumerator();
            while (enumerator3.MoveNext())
            {
                object current3 = enumerator3.Current;
                if (!(current3 is Transform))
                    current3 = RuntimeServices.Coerce(current3, typeof(Transform));
                armySquad = (Transform)current3;
                if (!armySquad)
                {
                    continue;
                }

                button = UnityEngine.Object.Instantiate<Transform>(RM.code.squadButton,
                        this.transform.position,
                        Quaternion.identity);
                ((SquadMemberButton)button.GetComponent(typeof(SquadMemberButton))).Initiate(
                    armySquad);
                button.parent = groupSquads;
                button.localScale = Vector3.one;
            }

            // When wages are owed, the button turns red and shows the amount. When none are due it
            // is white and disabled, so PaySalery can only be pressed while wageDue is positive.
            if (MapAgent.code.wageDue > 0)
            {
                btnPaySalery.interactable = true;
                ((Graphic)((Image)btnPaySalery.GetComponent(typeof(Image)))).color = Color.red;
                ((Text)btnPaySalery.transform.GetChild(0).GetComponent(typeof(Text))).text =
                    RuntimeServices.op_Addition(
                        RuntimeServices.op_Addition("Pay Salary", MapAgent.code.wageDue.ToString()), " (Due)");
            }
            else
            {
                btnPaySalery.interactable = false;
                ((Graphic)((Image)btnPaySalery.GetComponent(typeof(Image)))).color = Color.white;
                ((Text)btnPaySalery.transform.GetChild(0).GetComponent(typeof(Text))).text =
                    "Pay Salary";
            }

            // The group is hidden while its buttons are added and shown again afterwards. Each
            // button is given slot index 0, since unassigned units have no slot.
            unassignedUnitsGroup.gameObject.SetActive(false);
            int i = 0;
            Transform[] unassignedUnits = army.unassignedUnits.items;
            for (int length = unassignedUnits.Length; i < length; i++)
            {
                if (!unassignedUnits[i])
                {
                    continue;
                }

                button = UnityEngine.Object.Instantiate<Transform>(unassignedUnitButtonPrefab,
                    this.transform.position, Quaternion.identity);
                ((UnitButton)button.GetComponent(typeof(UnitButton))).Initiate(
                    unassignedUnits[i], 0);
                button.SetParent(unassignedUnitsGroup);
                button.localScale = Vector3.one;
            }

            unassignedUnitsGroup.gameObject.SetActive(true);
            // Example: 12 units left and a cap of 20 give "Party Size: 12/20".
            switch (UISettings.code.language)
            {
                case 0:
                    title.text = RuntimeServices.op_Addition(
                        RuntimeServices.op_Addition(
                            RuntimeServices.op_Addition("Party Size: ",
                                ((Army)MapAgent.code.GetComponent(typeof(Army))).GetUnitsLeft()
                                .ToString()), "/"), MapAgent.code.GetPopulationCap().ToString());
                    break;
                case 1:
                    title.text = RuntimeServices.op_Addition(
                        RuntimeServices.op_Addition(
                            RuntimeServices.op_Addition("部队人数: ",
                                ((Army)MapAgent.code.GetComponent(typeof(Army))).GetUnitsLeft()
                                .ToString()), "/"), MapAgent.code.GetPopulationCap().ToString());
                    break;
            }
        }
    }

    /// <summary>
    /// Charges the full wage due. Only when AddCoin reports success is the debt cleared, army
    /// morale raised by 20 and the lists redrawn; otherwise nothing changes.
    /// </summary>
    public virtual void PaySalery()
    {
        if (MapAgent.code.AddCoin(-MapAgent.code.wageDue))
        {
            MapAgent.code.wageDue = 0;
            ((Army)MapAgent.code.GetComponent(typeof(Army))).AddMorale(20f, false);
            RefreshSquad();
        }
    }

    /// <summary>
    /// Redraws the unit panel for gen and makes it the selected unit; gen must carry an NPCGen. The
    /// gear icons, issued slots and upgrade buttons are rebuilt from scratch on each call.
    /// </summary>
    public virtual void ShowUnit(Transform gen)
    {
        selectedUnit = gen;
        unitInfoSubPanel.SetActive(true);
        NPCGen unitGen = (NPCGen)gen.GetComponent(typeof(NPCGen));
        Transform equipmentIcon = default(Transform);
        // Clears the old gear icons before the new ones are added below.
        IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(weaponsHolder);
        while (enumerator.MoveNext())
        {
            object current = enumerator.Current;
            if (!(current is Transform))
                current = RuntimeServices.Coerce(current, typeof(Transform));
            equipmentIcon = (Transform)current;
            if ((bool)equipmentIcon)
            {
                UnityEngine.Object.Destroy(equipmentIcon.gameObject);
                UnityRuntimeServices.Update(enumerator, equipmentIcon);
            }
        }

        unitGen = (NPCGen)gen.GetComponent(typeof(NPCGen));
        unitProfile.texture = unitGen.icon;
        unitRankIcon.texture = unitGen.GetRank().icon;
        switch (UISettings.code.language)
        {
            case 0:
                unitName.text = RuntimeServices.op_Addition("Name:", unitGen.GetName());
                unitClass.text = RuntimeServices.op_Addition("Class:", unitGen.GetName());
                unitWage.text = RuntimeServices.op_Addition("Daily Wage:", unitGen.GetWage().ToString());
                unitExp.text = RuntimeServices.op_Addition(
                    RuntimeServices.op_Addition(RuntimeServices.op_Addition("Exp:", unitGen.curExp.ToString()),
                        "/"), unitGen.nextExp.ToString());
                unitRank.text = RuntimeServices.op_Addition("Rank:", unitGen.GetRank().GetName());
                unitHealth.text = RuntimeServices.op_Addition(
                    RuntimeServices.op_Addition(RuntimeServices.op_Addition("Health:", unitGen.curHealth.ToString()),
                        "/"), unitGen.maxHealth.ToString());
                unitArmor.text = RuntimeServices.op_Addition("Armor:", unitGen.GetTotalArmor().ToString());
                unitAccuracy.text = RuntimeServices.op_Addition("Accuracy:", unitGen.marksmanship.ToString());
                break;
            default:
                unitName.text = RuntimeServices.op_Addition("姓名:", unitGen.GetName());
                unitClass.text = RuntimeServices.op_Addition("类别:", unitGen.GetName());
                unitWage.text = RuntimeServices.op_Addition("日薪:", unitGen.GetWage().ToString());
                unitExp.text = RuntimeServices.op_Addition(
                    RuntimeServices.op_Addition(RuntimeServices.op_Addition("经验:", unitGen.curExp.ToString()),
                        "/"), unitGen.nextExp.ToString());
                unitRank.text = RuntimeServices.op_Addition("军衔:", unitGen.GetRank().GetName());
                unitHealth.text = RuntimeServices.op_Addition(
                    RuntimeServices.op_Addition(RuntimeServices.op_Addition("生命:", unitGen.curHealth.ToString()),
                        "/"), unitGen.maxHealth.ToString());
                unitArmor.text = RuntimeServices.op_Addition("护甲:", unitGen.GetTotalArmor().ToString());
                unitAccuracy.text = RuntimeServices.op_Addition("枪法:", unitGen.marksmanship.ToString());
                break;
        }

        // Adds one icon for each piece of gear the unit has, in this fixed order. Empty fields are
        // skipped.
        if ((bool)unitGen.rifle)
            InstantiateEquipmentIcon(unitGen.rifle);
        if ((bool)unitGen.launcher)
            InstantiateEquipmentIcon(unitGen.launcher);
        if ((bool)unitGen.pistol)
            InstantiateEquipmentIcon(unitGen.pistol);
        if ((bool)unitGen.armor)
            InstantiateEquipmentIcon(unitGen.armor);
        if ((bool)unitGen.shirt)
            InstantiateEquipmentIcon(unitGen.shirt);
        if ((bool)unitGen.helmet)
            InstantiateEquipmentIcon(unitGen.helmet);
        if ((bool)unitGen.mask)
            InstantiateEquipmentIcon(unitGen.mask);
        if ((bool)unitGen.pants)
            InstantiateEquipmentIcon(unitGen.pants);
        if ((bool)unitGen.shoes)
            InstantiateEquipmentIcon(unitGen.shoes);
        if ((bool)unitGen.glove)
            InstantiateEquipmentIcon(unitGen.glove);
        if ((bool)unitGen.rifleScope)
            InstantiateEquipmentIcon(unitGen.rifleScope);
        if ((bool)unitGen.rifleSilencer)
            InstantiateEquipmentIcon(unitGen.rifleSilencer);
        ((IssuedEquipmentSlot)issuedRifleSlot.GetComponent(typeof(IssuedEquipmentSlot))).Initiate(
            unitGen.issuedRifle);
        ((IssuedEquipmentSlot)issuedPistolSlot.GetComponent(typeof(IssuedEquipmentSlot))).Initiate(
            unitGen.issuedPistol);
        ((IssuedEquipmentSlot)issuedLauncherSlot.GetComponent(typeof(IssuedEquipmentSlot))).Initiate(
            unitGen.issuedLauncher);
        ((IssuedEquipmentSlot)issuedArmorSlot.GetComponent(typeof(IssuedEquipmentSlot))).Initiate(
            unitGen.issuedArmor);
        ((IssuedEquipmentSlot)issuedShirtSlot.GetComponent(typeof(IssuedEquipmentSlot))).Initiate(
            unitGen.issuedShirt);
        ((IssuedEquipmentSlot)issuedPantsSlot.GetComponent(typeof(IssuedEquipmentSlot))).Initiate(
            unitGen.issuedPants);
        ((IssuedEquipmentSlot)issuedGloveSlot.GetComponent(typeof(IssuedEquipmentSlot))).Initiate(
            unitGen.issuedGlove);
        ((IssuedEquipmentSlot)issuedShoesSlot.GetComponent(typeof(IssuedEquipmentSlot))).Initiate(
            unitGen.issuedShoes);
        ((IssuedEquipmentSlot)issuedHelmetSlot.GetComponent(typeof(IssuedEquipmentSlot))).Initiate(
            unitGen.issuedHelmet);
        ((IssuedEquipmentSlot)issuedMaskSlot.GetComponent(typeof(IssuedEquipmentSlot))).Initiate(
            unitGen.issuedMask);
        ((IssuedEquipmentSlot)issuedRifleScopeSlot.GetComponent(typeof(IssuedEquipmentSlot))).Initiate(
            unitGen.issuedRifleScope);
        // The issued slots above receive the unit's issued item or null, so empty slots are
        // redrawn as well. The old upgrade buttons are removed here even when the unit has no
        // upgrade targets.
        Transform oldUpgradeButton = default(Transform);
        IEnumerator enumerator2 = UnityRuntimeServices.GetEnumerator(upgradeButtonGroup);
        while (enumerator2.MoveNext())
        {
            object current2 = enumerator2.Current;
            if (!(current2 is Transform))
                current2 = RuntimeServices.Coerce(current2, typeof(Transform));
            oldUpgradeButton = (Transform)current2;
            if ((bool)oldUpgradeButton)
            {
                UnityEngine.Object.Destroy(oldUpgradeButton.gameObject);
                UnityRuntimeServices.Update(enumerator2, oldUpgradeButton);
            }
        }

        // With no upgrade targets the method ends here, leaving the upgrade group empty.
        if (unitGen.nextUnits.Length <= 0)
        {
            return;
        }

        Transform upgradeButton = null;
        int i = 0;
        Transform[] nextUnits = unitGen.nextUnits;
        for (int length = nextUnits.Length; i < length; i++)
        {
            if (!nextUnits[i])
            {
                continue;
            }

            // One button for each live target. It is enabled only when the unit's level is at
            // least the target's level, e.g. a level 3 unit against a level 4 target gets a
            // disabled button.
            upgradeButton = Utility.Instantiate(btnUpgradePrefab);
            if (unitGen.level >= ((NPCGen)nextUnits[i].GetComponent(typeof(NPCGen))).level)
                ((Button)upgradeButton.GetComponent(typeof(Button))).interactable = true;
            else
                ((Button)upgradeButton.GetComponent(typeof(Button))).interactable = false;
            // ButtonUpgrade finds the target by this name, so target prefabs need distinct names.
            upgradeButton.name = nextUnits[i].name;
            upgradeButton.parent = upgradeButtonGroup;
            // The label shows 35% of the target's cost, e.g. a cost of 201 shows "$70.35".
            // ButtonUpgrade charges the same share, cut toward zero, so 70.
            upgradeButton.localScale = Vector3.one;
            ((Text)upgradeButton.GetChild(0).GetComponent(typeof(Text))).text =
                RuntimeServices.op_Addition(
                    RuntimeServices.op_Addition(
                        RuntimeServices.op_Addition(
                            ((NPCGen)nextUnits[i].GetComponent(typeof(NPCGen))).GetName(), " ($"),
                        (((NPCGen)nextUnits[i].GetComponent(typeof(NPCGen))).GetCost() * 0.35f)
                        .ToString()), ")");
        }
    }

    /// <summary>
    /// Adds one gear icon under weaponsHolder and hands the item to its UnitEquipmentSlot. The item
    /// must carry an Item component.
    /// </summary>
    public virtual void InstantiateEquipmentIcon(Transform item)
    {
        Transform equipmentIcon = UnityEngine.Object.Instantiate<Transform>(weaponIconPref,
            this.transform.position, Quaternion.identity);
        ((UnitEquipmentSlot)equipmentIcon.GetComponent(typeof(UnitEquipmentSlot))).Initiate(item);
        equipmentIcon.SetParent(weaponsHolder);
        equipmentIcon.localScale = Vector3.one;
        ((Item)item.GetComponent(typeof(Item))).GetName();
    }

    /// <summary>
    /// Only asks for confirmation. It fills the dialog text with the squad's name, tags the request
    /// "Disband" and shows the yes/no buttons; the squad is removed in Disband. Nothing opens when
    /// no squad is selected.
    /// </summary>
    public virtual void ButtonDisband()
    {
        if ((bool)selectedSquad)
        {
            UIConfirmation.code.gameObject.SetActive(true);
            switch (UISettings.code.language)
            {
                case 0:
                    UIConfirmation.code.txt.text =
                        RuntimeServices.op_Addition(
                            RuntimeServices.op_Addition("Disband ",
                                ((Squad)selectedSquad.GetComponent(typeof(Squad))).GetName()), "?");
                    break;
                case 1:
                    UIConfirmation.code.txt.text =
                        RuntimeServices.op_Addition(
                            RuntimeServices.op_Addition("确定解散 ",
                                ((Squad)selectedSquad.GetComponent(typeof(Squad))).GetName()), "?");
                    break;
            }

            UIConfirmation.code.stats = "Disband";
            UIConfirmation.code.groupYesNo.SetActive(true);
        }
    }

    /// <summary>
    /// Removes the selected unit from the unassigned list and destroys it. The redraw waits a frame
    /// in DoDisbandUnit because the destroyed object still exists until the frame ends.
    /// </summary>
    public virtual void ButtonDisbandUnit()
    {
        if ((bool)selectedUnit)
        {
            ((Army)MapAgent.code.GetComponent(typeof(Army))).unassignedUnits.RemoveItem(selectedUnit);
            UnityEngine.Object.Destroy(selectedUnit.gameObject);
            StartCoroutine(DoDisbandUnit());
        }
    }

    /// <summary>
    /// After the wait the destroyed unit tests false, so the rebuilds skip it. The squad view is
    /// redrawn only when a squad is selected.
    /// </summary>
    private IEnumerator DoDisbandUnit()
    {
        yield return null;
        RefreshSquad();
        if ((bool)selectedSquad)
            ButtonSelectSquad(selectedSquad);
    }

    /// <summary>
    /// The squad's units join the unassigned list. Rebuilds the lists, and then selects the first
    /// remaining squad, or hides the sub-panel when none are left.
    /// </summary>
    public virtual void Disband()
    {
        if ((bool)selectedSquad)
        {
            // Units are handed to Army.AddUnit first. Then the squad is taken out of the squad
            // list and its object destroyed.
            foreach (Transform unit in ((Squad)selectedSquad.GetComponent(typeof(Squad))).originalUnits)
                ((Army)MapAgent.code.GetComponent(typeof(Army))).AddUnit(unit);
            ((Army)MapAgent.code.GetComponent(typeof(Army))).squads.RemoveItem(selectedSquad);
            UnityEngine.Object.Destroy(selectedSquad.gameObject);
        }

        // The squad is already out of the list, so RefreshSquad makes no button for it even though
        // its destruction is still pending. This redraw also runs when no squad was selected.
        RefreshSquad();
        if (((Army)MapAgent.code.GetComponent(typeof(Army))).squads.items.Length > 0)
            ButtonSelectSquad(((Army)MapAgent.code.GetComponent(typeof(Army))).squads.items[0]);
        else
            ButtonSelectSquad(null);
    }

    /// <summary>
    /// Adds an empty squad, made from RM.code.emptySquadPrefab, through the army. It then rebuilds
    /// and selects the first squad in the list, which is the new one only if AddSquad placed it
    /// first.
    /// </summary>
    public virtual void ButtonNewSquad()
    {
        Transform squad = null;
        squad =
            ((Army)MapAgent.code.GetComponent(typeof(Army))).InstantiateSquad(RM.code.emptySquadPrefab);
        squad.name = "New Squad";
        ((Army)MapAgent.code.GetComponent(typeof(Army))).AddSquad(squad);
        RefreshSquad();
        if (((Army)MapAgent.code.GetComponent(typeof(Army))).squads.items.Length > 0)
            ButtonSelectSquad(((Army)MapAgent.code.GetComponent(typeof(Army))).squads.items[0]);
        else
            ButtonSelectSquad(null);
    }

    /// <summary>
    /// Redraws the squad panel for squad, or hides it for null. Old previews, preview records and
    /// slot buttons are always cleared first. A non-null squad becomes selectedSquad and _Squad and
    /// enables Disband. The refill icons, morale display, reward button and one button per slot are
    /// then rebuilt.
    /// </summary>
    public virtual void ButtonSelectSquad(Transform squad)
    {
        Transform child = null;
        agents.DeleteItems();
        tempNPCGens.DeleteItems();
        IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(squadUnitsGroup);
        while (enumerator.MoveNext())
        {
            object current = enumerator.Current;
            if (!(current is Transform))
                current = RuntimeServices.Coerce(current, typeof(Transform));
            child = (Transform)current;
            if ((bool)child)
            {
                UnityEngine.Object.Destroy(child.gameObject);
                UnityRuntimeServices.Update(enumerator, child);
            }
        }

        if ((bool)squad)
        {
            squadSubPanel.SetActive(true);
            btnDisband.interactable = true;
            selectedSquad = squad;
            _Squad = (Squad)squad.GetComponent(typeof(Squad));
            // One queue icon stands for each replacement the squad waits for; Update fills the first.
            foreach (Transform icon in refillIconGroup)
                UnityEngine.Object.Destroy(icon.gameObject);
            for (int i = 0; i < _Squad.refillAmount; i++)
                UnityEngine.Object.Instantiate<Transform>(refillIconPrefab, this.transform.position,
                    Quaternion.identity).SetParent(refillIconGroup);
            txtSquadName.text = _Squad.GetName();
            squadProfile.texture = _Squad.icon;
            Color color = squadProfile.color;
            color.a = 1f;
            squadProfile.color = color;
            // Morale bands: below 30 red, 30 to 59 yellow, 60 to 79 green, 80 and up cyan. For
            // example, 65 shows green.
            if (((Squad)squad.GetComponent(typeof(Squad))).GetMorale() < 30)
                moraleIcon.color = Color.red;
            else if (((Squad)squad.GetComponent(typeof(Squad))).GetMorale() < 60)
                moraleIcon.color = Color.yellow;
            else if (((Squad)squad.GetComponent(typeof(Squad))).GetMorale() < 80)
                moraleIcon.color = Color.green;
            else
                moraleIcon.color = Color.cyan;
            // Shows the morale rounded down. Other language values leave the text unchanged.
            if (UISettings.code.language == 0)
                moraleText.text = RuntimeServices.op_Addition("Average Morale: ",
                    Mathf.Floor((float)((Squad)squad.GetComponent(typeof(Squad))).GetMorale())
                    .ToString());
            else if (UISettings.code.language == 1)
                moraleText.text = RuntimeServices.op_Addition("平均士气: ",
                    Mathf.Floor((float)((Squad)squad.GetComponent(typeof(Squad))).GetMorale())
                    .ToString());
            Transform previewUnit = null;
            int slot = 0;
            // Rewards are offered only below 100 morale, priced at 5% of the squad cost. For
            // example, a cost of 1200 shows "$60", the same share ButtonRewardSquad charges.
            if (_Squad.GetMorale() < 100)
            {
                btnRewardSquad.interactable = true;
                switch (UISettings.code.language)
                {
                    case 0:
                        ((Text)btnRewardSquad.transform.GetChild(0).GetComponent(
                                typeof(Text))).text =
                            RuntimeServices.op_Addition(
                                RuntimeServices.op_Addition("Reward Troops($", (_Squad.GetCost() * 0.05f).ToString()),
                                ")");
                        break;
                    case 1:
                        ((Text)btnRewardSquad.transform.GetChild(0).GetComponent(
                                typeof(Text))).text =
                            RuntimeServices.op_Addition(
                                RuntimeServices.op_Addition("奖励战士($", (_Squad.GetCost() * 0.05f).ToString()), ")");
                        break;
                }
            }
            else
            {
                btnRewardSquad.interactable = false;
                switch (UISettings.code.language)
                {
                    case 0:
                        ((Text)btnRewardSquad.transform.GetChild(0).GetComponent(
                            typeof(Text))).text = "Reward Troops";
                        break;
                    case 1:
                        ((Text)btnRewardSquad.transform.GetChild(0).GetComponent(
                            typeof(Text))).text = "奖励战士";
                        break;
                }
            }

            Transform unitButton = null;
            slot = 0;
            // Walks every slot so each one gets a button, filled or empty. The slot index is
            // passed so the button knows its place.
            while (slot < _Squad.originalUnits.Length)
            {
                if ((bool)_Squad.originalUnits[slot])
                {
                    // A new character generated from the unit's NPCGen serves as the on-screen
                    // preview. It is recorded in tempNPCGens and agents so the next selection or
                    // OnDisable can clear it.
                    previewUnit =
                        ((NPCGen)_Squad.originalUnits[slot].GetComponent(typeof(NPCGen))).Generate(-1);
                    tempNPCGens.AddItem(previewUnit);
                    // Asks the preview to run DestroySelf if it has a handler. DontRequireReceiver
                    // keeps Unity from logging an error when it has none.
                    previewUnit.SendMessage("DestroySelf", SendMessageOptions.DontRequireReceiver);
                    ((Animator)previewUnit.GetComponent(typeof(Animator))).cullingMode =
                        AnimatorCullingMode.AlwaysAnimate;
                    ((Character)previewUnit.GetComponent(typeof(Character))).isDisplay = true;
                    // The AlwaysAnimate mode set just above keeps the Animator running even when
                    // no camera sees the preview. DoRifle picks a pose from the slot and the
                    // weapon.
                    DoRifle(previewUnit, slot);
                    // Removing the NavMeshAgent stops it from driving the transform, so the
                    // preview stays at its locator.
                    UnityEngine.Object.Destroy((NavMeshAgent)previewUnit.GetComponent(typeof(NavMeshAgent)));
                    // slot also indexes agentLocators, so the number of locators limits how many
                    // slots can be drawn.
                    SetPosition(previewUnit, agentLocators[slot]);
                    agents.AddItem(previewUnit);
                    unitButton = UnityEngine.Object.Instantiate<Transform>(unassignedUnitButtonPrefab,
                            this.transform.position, Quaternion.identity);
                    ((UnitButton)unitButton.GetComponent(typeof(UnitButton))).Initiate(
                        _Squad.originalUnits[slot], slot);
                    ((UnitButton)unitButton.GetComponent(typeof(UnitButton))).isInSquad = true;
                    unitButton.SetParent(squadUnitsGroup);
                    unitButton.localScale = Vector3.one;
                    slot++;
                    continue;
                }

                // Empty slot: a button with no unit, still carrying its slot index.
                unitButton = UnityEngine.Object.Instantiate<Transform>(unassignedUnitButtonPrefab,
                        this.transform.position, Quaternion.identity);
                ((UnitButton)unitButton.GetComponent(typeof(UnitButton))).Initiate(null, slot);
                unitButton.SetParent(squadUnitsGroup);
                unitButton.localScale = Vector3.one;
                slot++;
            }
        }
        else
        {
            // Only the panel is hidden. selectedSquad and _Squad keep their previous values.
            squadSubPanel.SetActive(false);
        }
    }

    /// <summary>
    /// Sets the Animator's "Action" integer from the slot index i and the unit's weapon. A rifle
    /// takes precedence over a pistol, and all slots above 4 share one value. A unit with neither
    /// weapon, or a negative index, keeps its current pose.
    /// </summary>
    public virtual void DoRifle(Transform agent, int i)
    {
        if ((bool)((Character)agent.GetComponent(typeof(Character))).gen.rifle)
        {
            // Example: a rifle in slot 2 sets 8004, and in slot 7 sets 8002.
            if (i == 0)
            {
                if (((Character)agent.GetComponent(typeof(Character))).gen.sex == Sex.female)
                    ((Animator)agent.GetComponent(typeof(Animator))).SetInteger("Action", 8005);
                else
                    ((Animator)agent.GetComponent(typeof(Animator))).SetInteger("Action", 8005);
            }
            else if (i == 1)
            {
                ((Animator)agent.GetComponent(typeof(Animator))).SetInteger("Action", 8003);
            }
            else if (i == 2)
            {
                ((Animator)agent.GetComponent(typeof(Animator))).SetInteger("Action", 8004);
            }
            else if (i == 3)
            {
                ((Animator)agent.GetComponent(typeof(Animator))).SetInteger("Action", 8005);
            }
            else if (i == 4)
            {
                ((Animator)agent.GetComponent(typeof(Animator))).SetInteger("Action", 8003);
            }
            else if (i > 4)
            {
                ((Animator)agent.GetComponent(typeof(Animator))).SetInteger("Action", 8002);
            }
        }
        else if ((bool)((Character)agent.GetComponent(typeof(Character))).gen.pistol)
        {
            // Example: a pistol in slot 1 sets 8008, and in slot 5 sets 8007.
            if (i == 0)
            {
                if (((Character)agent.GetComponent(typeof(Character))).gen.sex == Sex.female)
                    ((Animator)agent.GetComponent(typeof(Animator))).SetInteger("Action", 8006);
                else
                    ((Animator)agent.GetComponent(typeof(Animator))).SetInteger("Action", 8006);
            }
            else if (i == 1)
            {
                ((Animator)agent.GetComponent(typeof(Animator))).SetInteger("Action", 8008);
            }
            else if (i == 2)
            {
                ((Animator)agent.GetComponent(typeof(Animator))).SetInteger("Action", 8008);
            }
            else if (i == 3)
            {
                ((Animator)agent.GetComponent(typeof(Animator))).SetInteger("Action", 8008);
            }
            else if (i == 4)
            {
                ((Animator)agent.GetComponent(typeof(Animator))).SetInteger("Action", 8008);
            }
            else if (i > 4)
            {
                ((Animator)agent.GetComponent(typeof(Animator))).SetInteger("Action", 8007);
            }
        }
    }

    /// <summary>
    /// Copies the locator's world rotation and position onto the agent.
    /// </summary>
    public virtual void SetPosition(Transform agent, Transform locator)
    {
        agent.rotation = locator.rotation;
        agent.position = locator.position;
    }

    /// <summary>
    /// Pays for one refill and then calls Squad.Refill. The price is 40% of the squad's cost per
    /// slot: a cost of 1000 over 5 slots is 200 per slot, so 80 coins. The squad needs at least one
    /// slot. Nothing happens if no squad was selected or AddCoin returns false.
    /// </summary>
    public virtual void ButtonRefill()
    {
        if ((bool)_Squad && MapAgent.code.AddCoin(
                (int)(-(_Squad.GetCost() / _Squad.originalUnits.Length) * 0.4f)))
        {
            _Squad.Refill();
            RefreshSquad();
            ButtonSelectSquad(selectedSquad);
        }
    }

    /// <summary>
    /// Costs 2.5% of the army strength, cut toward zero, so a strength of 4000 costs 100 coins. On
    /// success it calls Army.AddMorale(20, true) and redraws the lists.
    /// </summary>
    public virtual void ButtonRewardTroops()
    {
        if (MapAgent.code.AddCoin(
                (int)(-((Army)MapAgent.code.GetComponent(typeof(Army))).GetStrength() * 0.025f)))
        {
            ((Army)MapAgent.code.GetComponent(typeof(Army))).AddMorale(20f, true);
            RefreshSquad();
        }
    }

    /// <summary>
    /// Costs 5% of the squad cost, cut toward zero: 1210 gives 60.5 and charges 60, while the label
    /// shows 60.5. On success the squad gains 30 morale and both views are redrawn.
    /// </summary>
    public virtual void ButtonRewardSquad()
    {
        if ((bool)_Squad && MapAgent.code.AddCoin((int)(-(_Squad.GetCost() * 0.05f))))
        {
            _Squad.AddMorale(30f);
            RefreshSquad();
            ButtonSelectSquad(_Squad.transform);
        }
    }

    public virtual void ButtonUpgrade(Transform button)
    {
        // Exits when no unit is selected or the unit has no upgrade targets.
        if (!selectedUnit || ((NPCGen)selectedUnit.GetComponent(typeof(NPCGen))).nextUnits.Length <= 0)
        {
            return;
        }

        NPCGen unitGen = (NPCGen)selectedUnit.GetComponent(typeof(NPCGen));
        Transform upgradedUnit = null;
        int i = 0;
        Transform[] nextUnits = unitGen.nextUnits;
        int length = nextUnits.Length;
        // Finds the target whose name matches the pressed button. If none matches, the loop ends
        // without charging.
        while (i < length)
        {
            if (button.name != nextUnits[i].name)
            {
                i++;
                continue;
            }

            // Stops with no change when AddCoin returns false.
            if (!MapAgent.code.AddCoin((int)(-((NPCGen)nextUnits[i].GetComponent(typeof(NPCGen)))
            .GetCost() * 0.35f)))
            {
                return;
            }

            // The upgraded unit is a fresh instance of the chosen prefab. It keeps the experience
            // of the unit being replaced, and AddExp(0) is called afterwards.
            upgradedUnit = Utility.Instantiate(nextUnits[i]);
            ((NPCGen)upgradedUnit.GetComponent(typeof(NPCGen))).curExp = unitGen.curExp;
            ((NPCGen)upgradedUnit.GetComponent(typeof(NPCGen))).AddExp(0);
            // A unit in a squad is replaced at its same slot index. An unassigned unit is swapped
            // in the unassigned list and parented under MapAgent.
            if ((bool)unitGen.squad)
            {
                Squad squad = unitGen.squad;
                squad.RemoveUnit(selectedUnit);
                squad.AddUnit(upgradedUnit, unitGen.squadUnitIndex);
            }
            else
            {
                ((Army)MapAgent.code.GetComponent(typeof(Army))).unassignedUnits.RemoveItem(selectedUnit);
                ((Army)MapAgent.code.GetComponent(typeof(Army))).unassignedUnits.AddItem(upgradedUnit);
                upgradedUnit.parent = MapAgent.code.transform;
            }

            // Every issued item goes back to storage before the old unit is destroyed.
            if ((bool)unitGen.issuedRifle)
                ((Storage)MapAgent.code.GetComponent(typeof(Storage))).AddItem(unitGen.issuedRifle);
            if ((bool)unitGen.issuedHelmet)
                ((Storage)MapAgent.code.GetComponent(typeof(Storage))).AddItem(unitGen.issuedHelmet);
            if ((bool)unitGen.issuedArmor)
                ((Storage)MapAgent.code.GetComponent(typeof(Storage))).AddItem(unitGen.issuedArmor);
            if ((bool)unitGen.issuedRifleScope)
                ((Storage)MapAgent.code.GetComponent(typeof(Storage))).AddItem(unitGen.issuedRifleScope);
            foreach (Transform issued in new Transform[] { unitGen.issuedPistol, unitGen.issuedLauncher, unitGen.issuedShirt,
                unitGen.issuedPants, unitGen.issuedGlove, unitGen.issuedShoes, unitGen.issuedMask })
                if ((bool)issued)
                    ((Storage)MapAgent.code.GetComponent(typeof(Storage))).AddItem(issued);
            // The old unit is destroyed now, and UpgradeUnit redraws once the destruction has
            // happened.
            UnityEngine.Object.Destroy(selectedUnit.gameObject);
            StartCoroutine(UpgradeUnit(upgradedUnit));
            break;
        }
    }

    /// <summary>
    /// Waits a frame so the destroyed unit is gone, then starts Upgrade, rebuilds the lists and
    /// redraws the selected squad. newUnit arrives as an object and is converted to Transform.
    /// </summary>
    public virtual IEnumerator UpgradeUnit(object newUnit)
    {
        yield return null;
        object obj = newUnit;
        if (!(obj is Transform))
            obj = RuntimeServices.Coerce(obj, typeof(Transform));
        StartCoroutine(Upgrade((Transform)obj));
        RefreshSquad();
        if ((bool)selectedSquad)
            ButtonSelectSquad(selectedSquad);
    }

    /// <summary>
    /// Waits one more frame, so ShowUnit runs two frames after the upgrade and makes the new unit
    /// selectedUnit.
    /// </summary>
    public virtual IEnumerator Upgrade(Transform gen)
    {
        yield return null;
        ShowUnit(gen);
    }

    /// <summary>
    /// Runs on every activation: hides the combat panels, restores the normal cursor and redraws
    /// the last squad and unit. Clearing selectedSquad afterwards means callers that want a squad
    /// shown must select it after activating.
    /// </summary>
    public virtual void OnEnable()
    {
        if ((bool)UICombat.code)
            UICombat.code.HidePanels();
        if ((bool)RM.code)
            Cursor.SetCursor(RM.code.cursorNormal, Vector2.zero, CursorMode.Auto);
        if ((bool)selectedSquad)
            ButtonSelectSquad(selectedSquad);
        if ((bool)selectedUnit)
            ShowUnit(selectedUnit);
        selectedSquad = null;
    }

    /// <summary>
    /// Tears down what is only needed while the screen is visible: the squad buttons and the
    /// preview characters. When the party is at a place with a Location in the "World" scene, the
    /// town screen is shown again.
    /// </summary>
    public virtual void OnDisable()
    {
        IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(groupSquads);
        while (enumerator.MoveNext())
        {
            object current = enumerator.Current;
            if (!(current is Transform))
                current = RuntimeServices.Coerce(current, typeof(Transform));
            Transform squadButton = (Transform)current;
            if ((bool)squadButton)
            {
                UnityEngine.Object.Destroy(squadButton.gameObject);
                UnityRuntimeServices.Update(enumerator, squadButton);
            }
        }

        if ((bool)UICombat.code)
            UICombat.code.HidePanels();
        agents.DeleteItems();
        if ((bool)MapAgent.code && (bool)MapAgent.code.curLocation &&
            (bool)(Location)MapAgent.code.curLocation.GetComponent(typeof(Location)) &&
            SceneManager.GetActiveScene().name == "World")
            UITown.code.gameObject.SetActive(true);
    }

    /// <summary>
    /// Gives 10000 experience to every unit. Awake hides the button that calls it outside the
    /// editor.
    /// </summary>
    public virtual void AddExp()
    {
        ((Army)MapAgent.code.GetComponent(typeof(Army))).AddExpToAllUnits(10000);
    }

    /// <summary>
    /// Runs each frame: updates refill progress, handles dragging and hides panels whose selection
    /// is gone.
    /// </summary>
    public virtual void Update()
    {
        // Only the first queue icon shows progress, taken from _Squad.refillProgress.
        if ((bool)_Squad && _Squad.refillAmount > 0)
        {
            if (refillIconGroup.childCount > 0)
                ((RefillQueueIcon)refillIconGroup.GetChild(0).GetComponent(typeof(RefillQueueIcon)))
                .progressBar.fillAmount = _Squad.refillProgress;
        }

        if ((bool)draggingUnitButton)
        {
            dropZonePanel.SetActive(true);
            draggingUnitButton.position = Input.mousePosition;
            // A right click cancels the drag: the unit goes straight back into the unassigned list
            // and the button is destroyed.
            if (Input.GetMouseButtonDown(1))
            {
                ((Army)MapAgent.code.GetComponent(typeof(Army))).unassignedUnits.AddItem(
                    ((UnitButton)draggingUnitButton.GetComponent(typeof(UnitButton))).gen);
                UnityEngine.Object.Destroy(draggingUnitButton.gameObject);
                RefreshSquad();
            }
        }
        else
        {
            dropZonePanel.SetActive(false);
        }

        // A destroyed unit or squad also tests false here, so its panel hides on the next frame.
        if (!selectedUnit)
            unitInfoSubPanel.SetActive(false);
        if (!selectedSquad)
            squadSubPanel.SetActive(false);
    }

    /// <summary>
    /// Issues item to selectedUnit, which must be set. The item becomes both the equipped and the
    /// issued item for its type, is removed from storage, and the views are redrawn.
    /// </summary>
    public virtual void AssignEquipment(Transform item)
    {
        ItemType itemType = ((Item)item.GetComponent(typeof(Item))).itemType;
        if (itemType == ItemType.rifle)
        {
            ((NPCGen)selectedUnit.GetComponent(typeof(NPCGen))).rifle = item;
            ((NPCGen)selectedUnit.GetComponent(typeof(NPCGen))).issuedRifle = item;
        }
        else if (itemType == ItemType.pistol)
        {
            ((NPCGen)selectedUnit.GetComponent(typeof(NPCGen))).pistol = item;
            ((NPCGen)selectedUnit.GetComponent(typeof(NPCGen))).issuedPistol = item;
        }
        else if (itemType == ItemType.launcher)
        {
            ((NPCGen)selectedUnit.GetComponent(typeof(NPCGen))).launcher = item;
            ((NPCGen)selectedUnit.GetComponent(typeof(NPCGen))).issuedLauncher = item;
        }
        else if (itemType == ItemType.helmet)
        {
            ((NPCGen)selectedUnit.GetComponent(typeof(NPCGen))).helmet = item;
            ((NPCGen)selectedUnit.GetComponent(typeof(NPCGen))).issuedHelmet = item;
        }
        else if (itemType == ItemType.armor)
        {
            ((NPCGen)selectedUnit.GetComponent(typeof(NPCGen))).armor = item;
            ((NPCGen)selectedUnit.GetComponent(typeof(NPCGen))).issuedArmor = item;
        }
        else if (itemType == ItemType.shirt)
        {
            ((NPCGen)selectedUnit.GetComponent(typeof(NPCGen))).shirt = item;
            ((NPCGen)selectedUnit.GetComponent(typeof(NPCGen))).issuedShirt = item;
        }
        else if (itemType == ItemType.glove)
        {
            ((NPCGen)selectedUnit.GetComponent(typeof(NPCGen))).glove = item;
            ((NPCGen)selectedUnit.GetComponent(typeof(NPCGen))).issuedGlove = item;
        }
        else if (itemType == ItemType.pants)
        {
            ((NPCGen)selectedUnit.GetComponent(typeof(NPCGen))).pants = item;
            ((NPCGen)selectedUnit.GetComponent(typeof(NPCGen))).issuedPants = item;
        }
        else if (itemType == ItemType.shoes)
        {
            ((NPCGen)selectedUnit.GetComponent(typeof(NPCGen))).shoes = item;
            ((NPCGen)selectedUnit.GetComponent(typeof(NPCGen))).issuedShoes = item;
        }
        else if (itemType == ItemType.mask)
        {
            ((NPCGen)selectedUnit.GetComponent(typeof(NPCGen))).mask = item;
            ((NPCGen)selectedUnit.GetComponent(typeof(NPCGen))).issuedMask = item;
        }
        else if (itemType == ItemType.rifleScope)
        {
            ((NPCGen)selectedUnit.GetComponent(typeof(NPCGen))).rifleScope = item;
            ((NPCGen)selectedUnit.GetComponent(typeof(NPCGen))).issuedRifleScope = item;
        }

        ((Storage)MapAgent.code.GetComponent(typeof(Storage))).RemoveItem(item);
        // Redraws the unit and, when a squad is shown, its previews, which are regenerated from
        // the updated units.
        ShowUnit(selectedUnit);
        if ((bool)selectedSquad)
            ButtonSelectSquad(selectedSquad);
    }

    /// <summary>
    /// The reverse of AssignEquipment: clears the equipped and the issued field for the item's
    /// type, returns the item to storage and redraws.
    /// </summary>
    public virtual void UnassignEquipment(Transform item)
    {
        ItemType itemType = ((Item)item.GetComponent(typeof(Item))).itemType;
        if (itemType == ItemType.rifle)
        {
            ((NPCGen)selectedUnit.GetComponent(typeof(NPCGen))).rifle = null;
            ((NPCGen)selectedUnit.GetComponent(typeof(NPCGen))).issuedRifle = null;
        }
        else if (itemType == ItemType.pistol)
        {
            ((NPCGen)selectedUnit.GetComponent(typeof(NPCGen))).pistol = null;
            ((NPCGen)selectedUnit.GetComponent(typeof(NPCGen))).issuedPistol = null;
        }
        else if (itemType == ItemType.launcher)
        {
            ((NPCGen)selectedUnit.GetComponent(typeof(NPCGen))).launcher = null;
            ((NPCGen)selectedUnit.GetComponent(typeof(NPCGen))).issuedLauncher = null;
        }
        else if (itemType == ItemType.helmet)
        {
            ((NPCGen)selectedUnit.GetComponent(typeof(NPCGen))).helmet = null;
            ((NPCGen)selectedUnit.GetComponent(typeof(NPCGen))).issuedHelmet = null;
        }
        else if (itemType == ItemType.armor)
        {
            ((NPCGen)selectedUnit.GetComponent(typeof(NPCGen))).armor = null;
            ((NPCGen)selectedUnit.GetComponent(typeof(NPCGen))).issuedArmor = null;
        }
        else if (itemType == ItemType.shirt)
        {
            ((NPCGen)selectedUnit.GetComponent(typeof(NPCGen))).shirt = null;
            ((NPCGen)selectedUnit.GetComponent(typeof(NPCGen))).issuedShirt = null;
        }
        else if (itemType == ItemType.glove)
        {
            ((NPCGen)selectedUnit.GetComponent(typeof(NPCGen))).glove = null;
            ((NPCGen)selectedUnit.GetComponent(typeof(NPCGen))).issuedGlove = null;
        }
        else if (itemType == ItemType.pants)
        {
            ((NPCGen)selectedUnit.GetComponent(typeof(NPCGen))).pants = null;
            ((NPCGen)selectedUnit.GetComponent(typeof(NPCGen))).issuedPants = null;
        }
        else if (itemType == ItemType.shoes)
        {
            ((NPCGen)selectedUnit.GetComponent(typeof(NPCGen))).shoes = null;
            ((NPCGen)selectedUnit.GetComponent(typeof(NPCGen))).issuedShoes = null;
        }
        else if (itemType == ItemType.mask)
        {
            ((NPCGen)selectedUnit.GetComponent(typeof(NPCGen))).mask = null;
            ((NPCGen)selectedUnit.GetComponent(typeof(NPCGen))).issuedMask = null;
        }
        else if (itemType == ItemType.rifleScope)
        {
            ((NPCGen)selectedUnit.GetComponent(typeof(NPCGen))).rifleScope = null;
            ((NPCGen)selectedUnit.GetComponent(typeof(NPCGen))).issuedRifleScope = null;
        }

        ((Storage)MapAgent.code.GetComponent(typeof(Storage))).AddItem(item);
        ShowUnit(selectedUnit);
        if ((bool)selectedSquad)
            ButtonSelectSquad(selectedSquad);
    }

    /// <summary>
    /// Drop target for a dragged unit button. The unit goes back through Army.AddUnit, where the
    /// right-click cancel in Update adds it to the unassigned list directly; then the button is
    /// destroyed and both views are redrawn.
    /// </summary>
    public virtual void ButtonDropZone()
    {
        if ((bool)draggingUnitButton)
        {
            ((Army)MapAgent.code.GetComponent(typeof(Army)))
            .AddUnit(((UnitButton)draggingUnitButton.GetComponent(typeof(UnitButton))).gen);
            UnityEngine.Object.Destroy(draggingUnitButton.gameObject);
            RefreshSquad();
            ButtonSelectSquad(selectedSquad);
        }
    }

    public virtual void Main()
    {
    }
}
