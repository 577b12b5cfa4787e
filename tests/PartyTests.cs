/*
 * Drives the party and character screens inside a running game host. Each test launches a game and
 * skips the desktop screen. It sets up a squad or stored items and opens a screen by its bound
 * key. It then calls the screens' button handlers or simulates clicks and keys, and checks the
 * army, storage, units and shown text. The helpers read the game's singletons through their static
 * code members, so they only work after Launch has run; Host.Step and Host.Run advance frames, and
 * several checks of shown text come only after one of them.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PartyTests : GameTest
{
    /// <summary>
    /// Expression-bodied, so each access reads the current MapAgent's components rather than those
    /// of an earlier launch.
    /// </summary>
    static Army army => MapAgent.code.GetComponent<Army>();
    static Storage storage => MapAgent.code.GetComponent<Storage>();
    static UIParty party => UIParty.code;

    /// <summary>A started game with a squad of mercenaries and no coins, and the party screen opened
    /// by its key.</summary>
    Squad OpenParty()
    {
        Launch();
        UIDesktop.code.Skip();
        // A fresh copy of the first mercenary squad prefab, so its units can be moved, killed and
        // freed without touching the prefab.
        var squad = Utility.Instantiate(RM.code.mercSquads.items[0]);
        army.AddSquad(squad);
        // With no coins every paid action is refused until a test sets the credits itself.
        storage.credits = 0;
        Host.Run(3);
        Key(UISettings.code.keyParty);
        return squad.GetComponent<Squad>();
    }

    /// <summary>
    /// The i-th unit button of the squad being shown; i is the squad slot, so slot i shows
    /// originalUnits[i] and an empty slot still has a button.
    /// </summary>
    static UnitButton Slot(int i) => party.squadUnitsGroup.GetChild(i).GetComponent<UnitButton>();

    /// <summary>
    /// Looks the prefab up by name among all items, stores a new instance and returns it so tests
    /// can compare by reference.
    /// </summary>
    static Transform Stored(string name)
    {
        var item = Utility.Instantiate(RM.code.FindPrefab(name, RM.code.allItems));
        storage.AddItem(item);
        return item;
    }

    [Fact]
    public void ThePartyKeyListsTheSquadsAndUnitsMoveBetweenThem()
    {
        var merc = OpenParty();
        Assert.True(party.gameObject.activeSelf);
        Assert.Same(merc.transform, party.groupSquads.GetChild(0).GetComponent<SquadMemberButton>().squad);
        Assert.Equal("Mercenaries", party.txtSquadName.text);
        Assert.Equal("Average Morale: " + merc.GetMorale(), party.moraleText.text);
        Assert.Equal("Unassigned Units: 0", party.txtUnassignedUnits.text);

        // The new squad is appended after the mercenaries, so it is squads.items[1] and the second
        // squad button.
        party.ButtonNewSquad();
        Host.Step();
        var fresh = army.squads.items[1].GetComponent<Squad>();
        Assert.Equal("New Squad", fresh.GetName());
        Assert.Equal(2, party.groupSquads.childCount);

        var rifleman = merc.originalUnits[0];
        // Clicking a filled slot picks the unit up at once: the dragging button holds it and the
        // slot is emptied before any frame runs.
        Slot(0).Click();
        Assert.Same(rifleman, party.draggingUnitButton.GetComponent<UnitButton>().gen);
        Assert.Null(merc.originalUnits[0]);
        Host.Step();
        // Selecting the second squad button switches the shown squad, so Slot(2) now means the new
        // squad's third slot.
        party.groupSquads.GetChild(1).GetComponent<SquadMemberButton>().Clicked();
        Host.Step();
        // Clicking an empty slot while dragging drops the unit there and reassigns its NPCGen to
        // the new squad.
        Slot(2).Click();
        Host.Step();
        Assert.Same(rifleman, fresh.originalUnits[2]);
        Assert.Same(fresh, rifleman.GetComponent<NPCGen>().squad);
        // Assert.False on a Unity object passes once it is destroyed or missing, through
        // UnityEngine.Object's bool conversion; here no drag remains.
        Assert.False(party.draggingUnitButton);
    }

    [Fact]
    public void AShownUnitGoesToTheUnassignedListAndIsDismissed()
    {
        var merc = OpenParty();
        var gunner = merc.originalUnits[1];
        // Hovering a slot and right-clicking shows its unit; the press is held across a frame so
        // the game sees it.
        Slot(1).MouseEnter();
        Input.Press(KeyCode.Mouse1);
        Host.Step();
        Input.Release(KeyCode.Mouse1);
        Assert.Same(gunner, party.selectedUnit);
        Assert.Equal("Daily Wage:" + gunner.GetComponent<NPCGen>().GetWage(), party.unitWage.text);

        // Picked up and dropped on the drop zone, the unit leaves its slot and joins the army's
        // unassigned list within the same calls.
        Slot(1).Click();
        party.ButtonDropZone();
        Assert.Contains(army.unassignedUnits.items, i => i == gunner);
        Assert.Null(merc.originalUnits[1]);
        Host.Step();
        Assert.Equal("Unassigned Units: 1", party.txtUnassignedUnits.text);

        // Disbanding the shown unassigned unit destroys it within two frames and empties the list
        // and counter.
        party.ButtonDisbandUnit();
        Host.Run(2);
        Assert.False(gunner);
        Assert.Empty(army.unassignedUnits.items);
        Assert.Equal("Unassigned Units: 0", party.txtUnassignedUnits.text);
    }

    [Fact]
    public void DisbandingASquadAsksFirstAndFreesItsUnits()
    {
        var merc = OpenParty();
        // Snapshot of the filled slots in slot order, taken before the squad is destroyed.
        var units = merc.originalUnits.Where(u => u).ToArray();
        // Disbanding only opens a confirmation naming the squad; nothing changes until Confirm.
        party.ButtonDisband();
        Assert.True(UIConfirmation.code.gameObject.activeSelf);
        Assert.Equal("Disband Mercenaries?", UIConfirmation.code.txt.text);
        UIConfirmation.code.Confirm();
        Host.Step();
        Assert.False(merc);
        Assert.Empty(army.squads.items);
        // SequenceEqual also checks order: the freed units join the unassigned list in slot order,
        // and none of them is destroyed.
        Assert.True(units.SequenceEqual(army.unassignedUnits.items));
        Assert.All(units, u => Assert.True(u));
        Assert.False(party.squadSubPanel.activeSelf);
        Assert.False(UIConfirmation.code.gameObject.activeSelf);

        // with no squad selected there is nothing to disband
        party.ButtonDisband();
        Assert.False(UIConfirmation.code.gameObject.activeSelf);
    }

    [Fact]
    public void AChosenIconMarksTheSelectedSquad()
    {
        var merc = OpenParty();
        party.ButtonChangeIcon();
        Host.Step();
        Assert.True(party.iconChangerPanel.activeSelf);
        // One icon button per entry in RM's squad icons.
        Assert.Equal(RM.code.squadIcons.Length, party.squadIconButtonGroup.childCount);
        // The icon passed is the button's first child, not the button itself.
        var icon = party.squadIconButtonGroup.GetChild(1).GetChild(0);
        // Choosing it sets the squad's icon and profile picture and closes the chooser in the same
        // call.
        party.ChangeSquadIcon(icon);
        Assert.Equal(RM.code.squadIcons[1], merc.icon);
        Assert.Equal(merc.icon, party.squadProfile.texture);
        Assert.False(party.iconChangerPanel.activeSelf);
    }

    [Fact]
    public void WagesRefillsAndRewardsArePaidOnlyWithTheCoins()
    {
        var merc = OpenParty();
        var gens = merc.originalUnits.Where(u => u).Select(u => u.GetComponent<NPCGen>()).ToArray();
        // At the start no wage is due and the pay button is disabled.
        Assert.Equal(0, MapAgent.code.wageDue);
        Assert.False(party.btnPaySalery.interactable);
        // a day passes on the map with the screen closed and the fed party's wage falls due
        party.gameObject.SetActive(false);
        army.immuneOfAttack = 100000;
        Stored("Ration");
        // Half-second frames let a map day pass within the 1000-frame bound; RunUntil returns
        // whether the condition held in time.
        Host.frameTime = 0.5f;
        Assert.True(Host.RunUntil(() => MapAgent.code.wageDue > 0, 1000));
        // The due wage also raises this hint, looked for among the roll hint panel's texts.
        Assert.True(Host.RunUntil(() => UICombat.code.rollHintPanel.GetComponentsInChildren<Text>().Any(t => t.text == "You need to pay your men!"), 50));
        Host.frameTime = 0.02f;
        Key(UISettings.code.keyParty);
        int wage = merc.GetWage();
        // The due amount is exactly the squad's wage, and the pay button shows it.
        Assert.Equal(wage, MapAgent.code.wageDue);
        Assert.Equal("Pay Salary" + wage + " (Due)", party.btnPaySalery.transform.GetChild(0).GetComponent<Text>().text);
        // Morale is set to a known low value so a reward would show.
        foreach (var gen in gens) gen.morale = 10;
        // With zero coins each of these four is refused: the wage stays due, morale stays 10 and
        // no refill is queued.
        party.PaySalery();
        party.ButtonRefill();
        party.ButtonRewardSquad();
        party.ButtonRewardTroops();
        Assert.Equal(wage, MapAgent.code.wageDue);
        Assert.All(gens, g => Assert.Equal(10, g.morale));
        Assert.Equal(0, merc.refillAmount);

        // Exactly 1000 plus the wage, so paying leaves 1000 and the later costs can be traced from
        // there.
        storage.credits = 1000 + wage;
        party.PaySalery();
        Assert.Equal(0, MapAgent.code.wageDue);
        Assert.Equal(1000, storage.credits);
        Assert.False(party.btnPaySalery.interactable);
        // The squad cost is read before the rewards; the squad reward charges 5% of it, truncated.
        int cost = merc.GetCost();
        party.ButtonRewardSquad();
        // The troops reward charges 2.5% of the army's strength, truncated; a cost of 2000 and a
        // strength of 4000 charge 100 and 100, leaving 800.
        int price = (int)(army.GetStrength() * 0.025f);
        party.ButtonRewardTroops();
        // After both rewards every unit's morale is 80.
        Assert.All(gens, g => Assert.Equal(80, g.morale));
        Assert.Equal(1000 - (int)(cost * 0.05f) - price, storage.credits);

        // a man is lost, and a paid refill brings a fresh one into his place after its progress
        var lost = merc.originalUnits[0];
        merc.KillRandomUnit();
        Host.Step();
        // The refill price uses the cost after the loss; both operands are int, so the division
        // truncates first: a cost of 3001 over 6 slots gives 500, then 200 after the 40%.
        int refill = (int)(merc.GetCost() / merc.originalUnits.Length * 0.4f);
        party.ButtonRefill();
        Assert.Equal(1000 - (int)(cost * 0.05f) - price - refill, storage.credits);
        // One refill is queued and charged at once.
        Assert.Equal(1, merc.refillAmount);
        // Partway through the refill the slot is still empty and a single queue icon mirrors the
        // squad's progress, between 0.3 and 0.7.
        Host.Run(260);
        Assert.False(merc.originalUnits[0]);
        var icon = party.refillIconGroup.GetChild(0).GetComponent<RefillQueueIcon>();
        Assert.Equal(1, party.refillIconGroup.childCount);
        Assert.Equal(merc.refillProgress, icon.progressBar.fillAmount);
        Assert.InRange(icon.progressBar.fillAmount, 0.3f, 0.7f);

        // Up to 400 more frames for the new unit to fill the emptied first slot; the killed unit
        // is destroyed by then.
        Assert.True(Host.RunUntil(() => merc.originalUnits[0], 400));
        Assert.False(lost);
        var fresh = merc.originalUnits[0].GetComponent<NPCGen>();
        // The replacement is a new Rifleman in the same squad, and the queue drops to zero.
        Assert.Equal("Rifleman", fresh.name);
        Assert.Same(merc, fresh.squad);
        Assert.Equal(0, merc.refillAmount);
        // The queue icon goes a frame after the refill ends, and the slot button now shows the new
        // unit.
        Host.Step();
        Assert.Equal(0, party.refillIconGroup.childCount);
        Assert.Same(fresh.transform, Slot(0).gen);
    }

    [Fact]
    public void AnUpgradeSwapsTheUnitForItsNextKeepingItsExperience()
    {
        var merc = OpenParty();
        var rifleman = merc.originalUnits[0].GetComponent<NPCGen>();
        // Enough experience to make the first upgrade button usable.
        rifleman.AddExp(2000);
        var pistol = Stored("Pistol");
        party.ShowUnit(rifleman.transform);
        // Issues the stored pistol through the item selector so the test can check where issued
        // gear goes on upgrade.
        party.issuedPistolSlot.GetComponent<IssuedEquipmentSlot>().Click();
        Host.Step();
        UICombat.code.itemSelectorButtonHolder.GetChild(0).GetComponent<ItemSelectorButton>().Click();
        Host.Run(3);
        Assert.Same(pistol, rifleman.issuedPistol);
        var button = party.upgradeButtonGroup.GetChild(0);
        Assert.True(button.GetComponent<Button>().interactable);
        // With no coins the upgrade is refused and the same rifleman keeps the slot.
        party.ButtonUpgrade(button);
        Assert.Same(rifleman.transform, merc.originalUnits[0]);

        storage.credits = 1000;
        party.ButtonUpgrade(button);
        Host.Run(3);
        // After the paid upgrade slot 0 holds a new Gunner instance and the old rifleman is
        // destroyed.
        var gunner = merc.originalUnits[0].GetComponent<NPCGen>();
        Assert.False(rifleman);
        Assert.StartsWith("Gunner", gunner.name);
        // The destroyed unit's C# fields stay readable, so its experience and next units can still
        // be used.
        Assert.Equal(rifleman.curExp, gunner.curExp);
        Assert.Same(gunner.transform, party.selectedUnit);
        // The upgrade costs 35% of the next unit's cost, truncated: a cost of 1000 charges 350.
        Assert.Equal(1000 - (int)(rifleman.nextUnits[0].GetComponent<NPCGen>().GetCost() * 0.35f), storage.credits);
        // The pistol issued to the old unit is back in storage.
        Assert.Contains(storage.items.items, i => i == pistol);
    }

    [Fact]
    public void IssuedGearComesFromTheStorageAndGoesBack()
    {
        var merc = OpenParty();
        var helmet = Stored("Helmet");
        Stored("Medkit");
        var gen = merc.originalUnits[1].GetComponent<NPCGen>();
        party.ShowUnit(gen.transform);
        var slot = party.issuedHelmetSlot.GetComponent<IssuedEquipmentSlot>();
        slot.Click();
        Host.Step();
        Assert.True(UICombat.code.itemSelectorPanel.activeSelf);
        var choice = UICombat.code.itemSelectorButtonHolder.GetChild(0).GetComponent<ItemSelectorButton>();
        // Only the helmet is offered for the helmet slot; the stored medkit is not.
        Assert.Equal(1, UICombat.code.itemSelectorButtonHolder.childCount);
        Assert.Same(helmet, choice.item);

        // Choosing it issues and wears the helmet, fills the slot, takes it out of storage and
        // closes the selector.
        choice.Click();
        Host.Run(3);
        Assert.Same(helmet, gen.issuedHelmet);
        Assert.Same(helmet, gen.helmet);
        Assert.Same(helmet, slot.item);
        Assert.DoesNotContain(storage.items.items, i => i == helmet);
        Assert.False(UICombat.code.itemSelectorPanel.activeSelf);

        // Clicking the filled slot takes the helmet off both fields and returns it to storage at
        // once.
        slot.Click();
        Assert.Null(gen.issuedHelmet);
        Assert.Null(gen.helmet);
        Assert.Contains(storage.items.items, i => i == helmet);
    }

    static UIInventory inventory => UIInventory.code;
    /// <summary>
    /// Children are found by path under the inventory screen, so the names must match the screen's
    /// hierarchy.
    /// </summary>
    static SkillButton Skill(string name) => inventory.transform.Find("Skills/" + name).GetComponent<SkillButton>();
    static EquipmentSlot Place(string name) => inventory.transform.Find("Equipment/" + name).GetComponent<EquipmentSlot>();

    /// <summary>A started game with the items stored and a wounded character, and the character
    /// screen opened by its key.</summary>
    Transform[] OpenCharacter(params string[] items)
    {
        Launch();
        UIDesktop.code.Skip();
        Host.Run(3);
        // Items are stored after three frames and returned in the order named.
        var stored = items.Select(Stored).ToArray();
        // Health is set to 40 so a heal shows as a known rise.
        MapAgent.code.gen.curHealth = 40;
        Key(UISettings.code.keyCharacter);
        Host.Step();
        return stored;
    }

    /// <summary>Picks up the stored item from the character screen's inventory.</summary>
    static void PickUp(Transform item) =>
        inventory.playerInventory.slots.Select(s => s.GetComponent<InventorySlot>()).First(s => s.item == item).Select();

    [Fact]
    public void TheCharacterKeyOpensTheCharacterScreenAndDoneClosesIt()
    {
        OpenCharacter();
        Assert.True(inventory.gameObject.activeSelf);
        Assert.Same(MapAgent.code.gen, inventory.gen);
        // The character model shown on the screen is parented under its locator.
        Assert.Same(inventory.locator, inventory.people.parent);
        Assert.Equal(MapAgent.code.gen.GetName(), inventory.nameText.text);
        var model = inventory.people;
        inventory.Done();
        Host.Step();
        Assert.False(inventory.gameObject.activeSelf);
        // Closing the screen destroys that model.
        Assert.False(model);

        // The inventory key opens the same screen.
        Key(UISettings.code.keyInventory);
        Assert.True(inventory.gameObject.activeSelf);
    }

    [Fact]
    public void EquipmentSlotsEquipSwapPickUpAndStore()
    {
        var items = OpenCharacter("Helmet", "Helmet", "Medkit");
        Transform first = items[0], second = items[1], medkit = items[2];
        var gen = MapAgent.code.gen;
        var helmet = Place("helmet");

        // A medkit cannot go into the helmet slot: it stays on the cursor, and clicking the first
        // inventory slot puts it back.
        PickUp(medkit);
        helmet.Select();
        Assert.Null(gen.helmet);
        Assert.Same(medkit, UICombat.code.selectedItem);
        inventory.playerInventory.slots[0].GetComponent<InventorySlot>().Select();
        Assert.Null(UICombat.code.selectedItem);
        Host.Step();

        // Into an empty slot the held helmet is worn and the cursor emptied.
        PickUp(first);
        helmet.Select();
        Assert.Same(first, gen.helmet);
        Assert.Null(UICombat.code.selectedItem);
        Host.Step();
        // Into a filled slot the held helmet is swapped: the second is worn and the first comes
        // onto the cursor.
        PickUp(second);
        helmet.Select();
        Assert.Same(second, gen.helmet);
        Assert.Same(first, UICombat.code.selectedItem);
        Host.Step();
        inventory.playerInventory.slots[0].GetComponent<InventorySlot>().Select();
        Host.Step();
        // With nothing held, clicking the slot takes the worn helmet onto the cursor.
        helmet.Select();
        Assert.Null(gen.helmet);
        Assert.Same(second, UICombat.code.selectedItem);
        Host.Run(2);
        helmet.Select();
        Assert.Null(UICombat.code.selectedItem);
        Host.Step();

        // Hovering the slot and right-clicking leaves it empty and the second helmet in storage.
        helmet.OnPointerEnter();
        Key(KeyCode.Mouse1);
        Assert.Null(gen.helmet);
        Assert.Contains(storage.items.items, i => i == second);
    }

    [Fact]
    public void WornWeaponsArmourAndKitAreCarriedByTheCharactersModel()
    {
        var items = OpenCharacter("Rifle", "Pistol", "Armor", "Night Vision Goggles", "Launcher", "Scope");
        var gen = MapAgent.code.gen;
        foreach (var item in items)
        {
            PickUp(item);
            // The slot is found by the item type's enum name, so each type used here must name a
            // child of Equipment.
            Place(item.GetComponent<Item>().itemType.ToString()).Select();
            Host.Run(2);
        }
        // The worn fields are checked in the order the items were named.
        Assert.Equal(items, new[] { gen.rifle, gen.pistol, gen.armor, gen.mask, gen.launcher, gen.rifleScope });
        Host.Run(3);
        var model = inventory.people.GetComponent<Character>();
        // Only the first five are compared by name on the model; the scope is not.
        Assert.Equal(items.Take(5).Select(i => i.name), new[] { model.rifle, model.pistol, model.armor, model.mask, model.launcher }.Select(t => t.name));
        // Each gun on the model reports the model as the owner of its raycasts.
        foreach (var gun in new[] { model.rifle, model.pistol, model.launcher })
            Assert.Same(model.transform, gun.GetComponent<WeaponRaycast>().owner);
    }

    [Fact]
    public void PointsGoToAttributesSkillsAndWeaponsUpToTheirCaps()
    {
        OpenCharacter();
        var gen = MapAgent.code.gen;
        // Constitution stops at 15, so with 3 points only two of the three adds are spent, leaving
        // 1.
        gen.constitution = 14;
        gen.attributePoints = 3;
        Skill("constitution").AddPoint();
        Skill("constitution").AddPoint();
        Assert.Equal(15, gen.constitution);
        Skill("intelligence").AddPoint();
        Assert.Equal(1, gen.attributePoints);
        // The map agent's player points mirror the attribute points.
        Assert.Equal(1, MapAgent.code.playerPoints);

        // The last point buys one level of first aid; the second add finds none left.
        Skill("firstaid").AddPoint();
        Skill("firstaid").AddPoint();
        Assert.Equal(1, MapAgent.code.firstaid);
        Assert.Equal(0, MapAgent.code.playerPoints);

        // Without weapon points a rifle point is refused.
        Skill("rifle").AddPoint();
        Assert.Equal(0, gen.riflePoints);
        int level = gen.level;
        // Adding exactly the experience to the next level raises one level and grants 2 weapon
        // points.
        gen.AddExp(gen.nextExp);
        Assert.Equal(level + 1, gen.level);
        Assert.Equal(2, gen.weaponPoints);
        Skill("rifle").AddPoint();
        Assert.Equal(1, gen.riflePoints);
        Assert.Equal("1/" + gen.GetMaxWeaponPoints(), Skill("rifle").pointsText.text);
        Assert.True(Skill("rifle").pointButton.activeSelf);
        // At the cap the add is refused, no weapon point is spent and the plus button hides.
        gen.riflePoints = gen.GetMaxWeaponPoints();
        Skill("rifle").AddPoint();
        Assert.Equal(1, gen.weaponPoints);
        Assert.False(Skill("rifle").pointButton.activeSelf);
    }

    [Fact]
    public void AMedicineOnTheCursorHealsTheCharacter()
    {
        var medkit = OpenCharacter("Medkit")[0];
        // With two in the stack, one use leaves the item with 1.
        medkit.GetComponent<Item>().amount = 2;
        Host.Run(2);
        PickUp(medkit);
        // Consuming the held medicine raises health from 40 by its health value.
        inventory.ConsumeItem();
        Assert.Equal(40 + medkit.GetComponent<Medicine>().health, MapAgent.code.gen.curHealth);
        Assert.Equal(1, medkit.GetComponent<Item>().amount);
    }

    [Fact]
    public void TheNameFieldRenamesTheCharacterOrTheSelectedSquad()
    {
        var merc = OpenParty();
        // With the party screen open the name changer renames the selected squad.
        UICombat.code.ButtonChangeName();
        Assert.True(UICombat.code.panelNameChanger.activeSelf);
        UICombat.code.InputCharacterName("Alpha");
        UICombat.code.ConfirmChangeName();
        Assert.False(UICombat.code.panelNameChanger.activeSelf);
        Assert.Equal("Alpha", merc.GetName());
        Assert.Equal("Alpha", party.txtSquadName.text);

        // With that screen closed and the character screen open, the field starts empty and the
        // name goes to the character.
        party.gameObject.SetActive(false);
        Key(UISettings.code.keyCharacter);
        UICombat.code.ButtonChangeName();
        Assert.Equal("", UICombat.code.nameInputField.text);
        UICombat.code.InputCharacterName("Hero");
        UICombat.code.ConfirmChangeName();
        Assert.Equal("Hero", MapAgent.code.gen.characterName);
        Assert.Equal("Hero", inventory.nameText.text);
    }
}
