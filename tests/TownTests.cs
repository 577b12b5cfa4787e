/*
 * Exercises the town screen and the dialogs it opens on a launched game. Arrive starts a game,
 * skips the desktop, sets the first location's faction and the party's credits, and sends the
 * party agent into the town, waiting up to 2000 frames for UITown to open. Tests then call the
 * town, trading, party and garrison handlers directly and check credits in the agent's Storage,
 * the town's fields and which buttons are active. Refusals are detected through the prompt panel
 * on UICombat, and Trade, SlotOf and Move reach the trading screen's slots and check each
 * transfer's effect on the balance.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TownTests : GameTest
{
    /// <summary>
    /// Set by Arrive, which every test calls first.
    /// </summary>
    Location town;
    /// <summary>
    /// Both properties are read fresh on each use, so they follow the agent of the current launch.
    /// </summary>
    Storage Purse => MapAgent.code._Storage;
    Army Party => MapAgent.code.GetComponent<Army>();

    /// <summary>Starts a game, gives the town to the faction and walks the party into it.</summary>
    void Arrive(FactionIndex owner = FactionIndex.fca, int credits = 0)
    {
        Launch();
        UIDesktop.code.Skip();
        // Five frames run after skipping the desktop before the location list is read.
        Host.Run(5);
        town = Global.code.locations.items[0].GetComponent<Location>();
        // The faction is only changed for an owner other than fca, so the default leaves the town
        // as launched; the first test expects that town to be FCA-held and hostile.
        if (owner != FactionIndex.fca) town.GetComponent<Army>().SetFaction(owner);
        Purse.credits = credits;
        MapAgent.code.GoToArmy(town.transform);
        // Fails the test if the town screen is not active within 2000 frames.
        Assert.True(Host.RunUntil(() => UITown.code.gameObject.activeSelf, 2000));
    }

    static bool On(GameObject button) => button.activeSelf;
    /// <summary>
    /// Membership is checked by reference among the list's items.
    /// </summary>
    static bool In(Transform t, CommonArray list) => list.items.Contains(t);
    /// <summary>
    /// True only while the prompt panel is visible and its text matches exactly.
    /// </summary>
    static bool Prompted(string text) => UICombat.code.promptPanel.activeSelf && UICombat.code.prompt.text == text;

    [Fact]
    public void AHostileTownAsksForTheFeeBeforeTradeAndRecruit()
    {
        Arrive(credits: 300);
        var ui = UITown.code;
        Assert.True(On(ui.btnPayAndGo) && On(ui.btnAttack) && On(ui.btnLeave));
        Assert.False(On(ui.btnTrade) || On(ui.btnRecruit) || On(ui.btnDonate));
        Assert.Contains("controlled by the FCA. They are hostile", ui.desc.text);
        // With 300 credits the fee is refused, and trade stays hidden.
        ui.PayAndEnter();
        Assert.True(Prompted("You have not enough credits"));
        Assert.False(On(ui.btnTrade));
        Purse.credits = 600;
        ui.PayAndEnter();
        // Starting from 600 credits and ending with 100 shows that entry took 500. Once paid,
        // trade and recruit appear and the pay button is hidden.
        Assert.Equal(100, Purse.credits);
        Assert.True(On(ui.btnTrade) && On(ui.btnRecruit) && On(ui.btnAttack));
        Assert.False(On(ui.btnPayAndGo));
    }

    [Fact]
    public void TheTownScreenOffersButtonsByTheTownsStanding()
    {
        Arrive(FactionIndex.player);
        var ui = UITown.code;
        var hospital = ui.btnGoToHospital.GetComponent<UnityEngine.UI.Button>();
        Assert.True(new[] { ui.btnBaracks, ui.btnDonate, ui.btnCollectTax, ui.btnConstruction, ui.btnGarrison, ui.btnGoToHospital, ui.btnTrade, ui.btnRecruit }.All(On));
        Assert.False(On(ui.btnDefend) || On(ui.btnPayAndGo));
        // At full health the hospital button is shown but cannot be pressed.
        Assert.False(hospital.interactable);
        Assert.Contains("controlled by you", ui.desc.text);

        var besieger = new GameObject("Besieger", typeof(Army)).GetComponent<Army>();
        besieger.factionIndex = FactionIndex.fca;
        // Two frames let the new Army start before the town is pointed at it.
        Host.Run(2);
        town.GetComponent<Army>().autoCombatTargetArmy = besieger.transform;
        // Health is lowered to 80% alongside the siege, so the hospital becomes usable at the same
        // time as Defend appears.
        MapAgent.code.gen.curHealth = MapAgent.code.gen.maxHealth * 0.8f;
        ui.ShowTown();
        Assert.True(On(ui.btnDefend) && hospital.interactable);
        Assert.Contains("under siege", ui.desc.text);

        town.GetComponent<Army>().autoCombatTargetArmy = null;
        town.GetComponent<Army>().SetFaction(FactionIndex.fca);
        // Emptying FCA's enemy list makes the now FCA-held town friendly rather than hostile,
        // which changes the offered buttons.
        Global.code.GetFactionByIndex(FactionIndex.fca).enemyFactions.DeleteItems();
        ui.ShowTown();
        Assert.True(new[] { ui.btnGoToHospital, ui.btnTrade, ui.btnRecruit, ui.btnLeave }.All(On));
        Assert.False(On(ui.btnDonate) || On(ui.btnCollectTax) || On(ui.btnGarrison) || On(ui.btnPayAndGo));
        Assert.Contains("friendly forces of FCA", ui.desc.text);
    }

    [Fact]
    public void DonateAndTheHospitalAskThenPayAndTheTownComesBack()
    {
        Arrive(FactionIndex.player, 600);
        UITown.code.Donate();
        // Donate hides the town screen while the confirmation dialog is open.
        Assert.True(UIConfirmation.code.gameObject.activeSelf && !UITown.code.gameObject.activeSelf);
        UIConfirmation.code.Confirm();
        Assert.Equal(100, Purse.credits);
        // Going from 600 to 100 credits shows that the donation took 500, and it leaves loyalty at
        // 90.
        Assert.Equal(90, town.loyalty);
        Assert.True(UITown.code.gameObject.activeSelf && On(UITown.code.btnDonate));

        var gen = MapAgent.code.gen;
        gen.curHealth = 10;
        UITown.code.GoToHospital();
        UIConfirmation.code.Confirm();
        // With only 100 credits the heal is refused, the confirmation stays open and health is
        // untouched, so Confirm can be pressed again.
        Assert.True(Prompted("You have not enough credits") && UIConfirmation.code.gameObject.activeSelf);
        Assert.Equal(10, gen.curHealth);
        Purse.credits = 200;
        UIConfirmation.code.Confirm();
        Assert.Equal(gen.maxHealth, gen.curHealth);
        // With 200 credits the heal restores full health from 10 and leaves 50.
        Assert.Equal(50, Purse.credits);
        Assert.True(UITown.code.gameObject.activeSelf);

        UITown.code.Donate();
        UIConfirmation.code.Confirm();
        // With 50 credits left, a second donation leaves loyalty at 90.
        Assert.Equal(90, town.loyalty);
    }

    [Fact]
    public void CollectTaxTakesTheTownsTax()
    {
        Arrive(FactionIndex.player);
        // Tax is set directly and the screen is redrawn so the collect button reflects it.
        town.tax = 700;
        UITown.code.ShowTown();
        Assert.True(UITown.code.btnCollectTax.GetComponent<UnityEngine.UI.Button>().interactable);
        UITown.code.CollectTax();
        Assert.Equal(700, Purse.credits);
        Assert.Equal(0, town.tax);
        // Collecting moves all 700 into the empty purse, zeroes the town's tax and disables the
        // button.
        Assert.False(UITown.code.btnCollectTax.GetComponent<UnityEngine.UI.Button>().interactable);
    }

    [Fact]
    public void BuildPaysForAConstructionAndAddsItsBonusesAndSquad()
    {
        Arrive(FactionIndex.player);
        UITown.code.ShowConstruction();
        var icon = UITown.code.constructionIconHolder.GetChild(0).GetComponent<TownDialogButton>();
        Assert.Equal("Barracks", icon.name);
        icon.Click();
        // With the purse at 0, the first click is refused and nothing is built.
        Assert.True(Prompted("You have not enough credits"));
        Assert.Empty(town.builtConstructions.items);
        Purse.credits = 100000;
        int squads = town.GetComponent<Army>().squads.items.Length;
        icon.Click();
        Assert.Equal(100000 - icon.item.GetComponent<Construction>().cost, Purse.credits);
        Assert.Equal("Barracks", town.builtConstructions.items.Single().name);
        // Building Barracks sets prosperity and security to 1 each and adds a Mercenaries squad to
        // the town's army.
        Assert.Equal((1, 1), (town.prosperity, town.security));
        Assert.Equal(squads + 1, town.GetComponent<Army>().squads.items.Length);
        Assert.Equal("Mercenaries", town.GetComponent<Army>().squads.items.Last().name);
        // The icon list and the built list are only rebuilt on the next frame.
        Host.Step();
        Assert.Equal(0, UITown.code.constructionIconHolder.childCount);
        Assert.Equal("Barracks", UITown.code.groupConstructions.GetChild(0).name);
    }

    [Fact]
    public void TheBarListsTheCompanionsAndAClickHiresOne()
    {
        // The town keeps its launched, hostile owner; the bar is still reached from the town
        // screen.
        Arrive();
        UITown.code.ShowBar();
        Assert.True(UITown.code.dialogBar.activeSelf);
        var icon = UITown.code.barIconHolder.GetChild(0).GetComponent<TownDialogButton>();
        Assert.Equal("Companion", icon.name);
        var companion = icon.item.GetComponent<NPCGen>();
        icon.Click();
        Assert.True(Prompted("You have not enough credits"));
        Assert.False(companion.isHiredCompanion);
        Purse.credits = 100000;
        icon.Click();
        // Hiring costs twice the companion's strength.
        Assert.Equal(100000 - companion.strength * 2, Purse.credits);
        Assert.True(companion.isHiredCompanion && companion.strength > 0);
        // A hired companion joins the party's unassigned units, not a squad.
        Assert.True(In(companion.transform, Party.unassignedUnits));
        Host.Step();
        Assert.Equal(0, UITown.code.barIconHolder.childCount);
        // The bar dialog stays open after the list empties.
        Assert.True(UITown.code.dialogBar.activeSelf);
    }

    /// <summary>Opens a trader of the town through the town's Trade dialog; the screen's slots fill a frame later.</summary>
    Storage Trade(System.Action open)
    {
        UITown.code.ShowTrader();
        open();
        Host.Run(3);
        // The merchant's storage is read from the trading screen rather than from the town.
        return UITrading.code.merchantInventory.storage;
    }

    static InventorySlot SlotOf(Inventory inventory, Transform item) =>
        inventory.slots.Select(s => s.GetComponent<InventorySlot>()).First(s => s.item == item);

    [Fact]
    public void TradeMovesItemsAcrossAndDealSettlesTheBalance()
    {
        Arrive(FactionIndex.player, 5000);
        var merchant = Trade(MapAgent.code.TradeItems);
        var trading = UITrading.code;
        Assert.True(trading.gameObject.activeSelf && !UITown.code.gameObject.activeSelf);
        Assert.Equal(town.traderItems, merchant.transform);
        Assert.Equal(Purse, trading.playerInventory.storage);
        // The merchant's needItem is skipped because it is priced with the merchant's payMoreRate,
        // as the last trade test shows.
        var item = merchant.items.items.First(i => i.name != merchant.GetComponent<Merchant>().needItem.name);
        int buy = item.GetComponent<Item>().buyCost, credits = merchant.credits;
        SlotOf(trading.merchantInventory, item).Select();
        Assert.True(In(item, Purse.items));
        // Selecting a merchant slot moves the item into the purse at once; the negative balance is
        // what the player owes until Deal.
        Assert.Equal(-buy, trading.balance);
        trading.Deal();
        Assert.Equal((5000 - buy, credits + buy, 0), (Purse.credits, merchant.credits, trading.balance));

        var slot = SlotOf(trading.playerInventory, item);
        slot.OnPointerEnter();
        // A right-click while the pointer is over a player slot sells the item back.
        Key(KeyCode.Mouse1);
        Assert.True(In(item, merchant.items));
        int sell = item.GetComponent<Item>().sellCost;
        Assert.True(buy > sell && sell > 0);
        Assert.Equal(sell, trading.balance);
        trading.Deal();
        Assert.Equal(5000 - buy + sell, Purse.credits);
        // Quit after a settled deal leaves the sold item with the merchant and returns to the town
        // screen.
        trading.Quit();
        Assert.True(In(item, merchant.items));
        Assert.True(UITown.code.gameObject.activeSelf);
    }

    /// <summary>Moves an item across the trading screen, as a click on its slot does, and checks the
    /// balance by its price: what the merchant sells costs its buy price, what it buys pays its sell price.</summary>
    static void Move(Inventory from, Transform item, bool buy)
    {
        int balance = UITrading.code.balance, price = buy ? -item.GetComponent<Item>().buyCost : item.GetComponent<Item>().sellCost;
        // The item name is the assert message, so a failure shows which item had a bad price.
        Assert.True(buy ? price < 0 : price > 0, item.name);
        SlotOf(from, item).Select();
        Assert.Equal(balance + price, UITrading.code.balance);
    }

    [Fact]
    public void WeaponsArmourKitAndAmmoAreSoldAndBoughtAtTheirPrices()
    {
        Arrive(FactionIndex.player, 100000);
        // Both weapons are created from prefabs and put in the purse so they can be sold first.
        var guns = new[] { "Rifle", "Pistol" }.Select(n => Utility.Instantiate(RM.code.FindPrefab(n, RM.code.allItems))).ToArray();
        foreach (var gun in guns) Purse.AddItem(gun);
        var trading = UITrading.code;
        var weapons = Trade(MapAgent.code.TradeWeapon);
        foreach (var gun in guns) Move(trading.playerInventory, gun, false);
        int sold = trading.balance;
        trading.Deal();
        Assert.Equal(100000 + sold, Purse.credits);
        foreach (var gun in guns)
        {
            Move(trading.merchantInventory, gun, true);
            // Each weapon's ammo is found by prefab name; empty entries are skipped first.
            Move(trading.merchantInventory, weapons.items.items.First(i => i && i.name == gun.GetComponent<Weapon>().ammoPrefab.name), true);
        }
        int spent = trading.balance;
        trading.Deal();
        trading.Quit();
        var clothes = Trade(MapAgent.code.TradeEquipment);
        foreach (var name in new[] { "Armor", "Night Vision Goggles" })
            Move(trading.merchantInventory, clothes.items.items.First(i => i.name == name), true);
        // Balances are negative for purchases, so adding them yields the net spend that is
        // subtracted in the final credit check.
        spent += trading.balance;
        trading.Deal();
        Assert.Equal(100000 + sold + spent, Purse.credits);
        Assert.True(guns.All(g => In(g, Purse.items)));

        // an item priced by its own cost and multiplier keeps its price however often the screen opens
        var binocular = Utility.Instantiate(RM.code.FindPrefab("Binocular", RM.code.allItems));
        // costMultipiler 2 must give a sell cost of 200 even after the trading screen has opened
        // twice more.
        binocular.GetComponent<Item>().costMultipiler = 2;
        Purse.AddItem(binocular);
        for (int i = 0; i < 2; i++)
        {
            trading.Quit();
            Trade(MapAgent.code.TradeItems);
        }
        Assert.Equal(200, binocular.GetComponent<Item>().sellCost);
    }

    [Fact]
    public void DealPromptsWhenASideCannotPayAndQuitRevertsUnpaidMoves()
    {
        Arrive(FactionIndex.player);
        var merchant = Trade(MapAgent.code.TradeItems);
        var trading = UITrading.code;
        var item = merchant.items.items.First(i => i.name != merchant.GetComponent<Merchant>().needItem.name);
        SlotOf(trading.merchantInventory, item).Select();
        // With no credits the deal is refused, but the bought item stays in the purse until Quit
        // reverts it.
        trading.Deal();
        Assert.True(Prompted("You have not enough credits"));
        Assert.True(In(item, Purse.items));
        trading.Quit();
        Assert.True(In(item, merchant.items));
        Assert.False(In(item, Purse.items));

        var wanted = Utility.Instantiate(merchant.GetComponent<Merchant>().needItem);
        Purse.AddItem(wanted);
        Trade(MapAgent.code.TradeItems);
        // The merchant's credits are zeroed after the screen opens, so the merchant cannot pay for
        // the wanted item.
        merchant.credits = 0;
        SlotOf(trading.playerInventory, wanted).Select();
        var rate = merchant.GetComponent<Merchant>().payMoreRate;
        // For the needed item the balance is its buy cost times payMoreRate, truncated to an int.
        Assert.Equal((int)(wanted.GetComponent<Item>().buyCost * rate), trading.balance);
        trading.Deal();
        Assert.True(Prompted("This merchant doesn't have enough money."));
        // The refused sale leaves the purse at 0.
        Assert.Equal(0, Purse.credits);
    }

    [Fact]
    public void RecruitHiresTheSquadForItsCost()
    {
        Arrive(FactionIndex.player, 100000);
        UITown.code.ShowRecruit();
        var icon = UITown.code.recruitIconHolder.GetChild(0).GetComponent<TownDialogButton>();
        var squad = icon.item;
        icon.Click();
        // Clicking a recruit icon hands over to the party screen in recruit mode and hides the
        // town.
        Assert.True(UIParty.code.gameObject.activeSelf && UIParty.code.btnRecruit.activeSelf && !UITown.code.gameObject.activeSelf);
        UIParty.code.ButtonHireSquad();
        Assert.Equal(100000 - squad.GetComponent<Squad>().cost, Purse.credits);
        Assert.True(In(squad, Party.squads));
        Assert.False(In(squad, town.recruitableSquads));
        // Hiring charges the squad's cost, moves the squad from the town's recruitable list to the
        // party and returns to the town screen.
        Assert.True(UITown.code.gameObject.activeSelf && !UIParty.code.gameObject.activeSelf);
    }

    [Fact]
    public void HiringIsRefusedPastThePopulationCapOrWithoutTheCoins()
    {
        Arrive(FactionIndex.player);
        UITown.code.ShowBaracks();
        UITown.code.baracksIconHolder.GetChild(0).GetComponent<TownDialogButton>().Click();
        UIParty.code.ButtonHireSquad();
        Assert.True(Prompted("You have not enough credits"));
        Assert.Empty(Party.squads.items);
        // Cancelling the hire returns to the town screen.
        UIParty.code.ButtonCancelHireSquad();
        Assert.True(UITown.code.gameObject.activeSelf && !UIParty.code.gameObject.activeSelf);

        Purse.credits = 100000;
        // Negative leadership must block hiring even when credits suffice.
        MapAgent.code.gen.leadership = -2;
        UITown.code.ShowJobs();
        UITown.code.ShowJobs();
        Host.Step();
        // Exactly one child of the jobs dialog must carry a TownDialogButton.
        UITown.code.dialogJobs.transform.Cast<Transform>().Single(t => t.GetComponent<TownDialogButton>()).GetComponent<TownDialogButton>().Click();
        Assert.Equal("Mercenaries", UIParty.code.selectedSquad.name);
        UIParty.code.ButtonHireSquad();
        Assert.True(Prompted("Increase Leadership skill to hire more squads!"));
        // The refused hire takes no credits and adds no squad.
        Assert.Equal(100000, Purse.credits);
        Assert.Empty(Party.squads.items);
    }

    static SquadMemberButton Button(Transform group, Transform squad) =>
        group.Cast<Transform>().Select(t => t.GetComponent<SquadMemberButton>()).Last(b => b.squad == squad);

    [Fact]
    public void TheGarrisonTradesSquadsWithTheParty()
    {
        Arrive(FactionIndex.player);
        var garrison = town.GetComponent<Army>();
        var squad = garrison.squads.items[0];
        // The squad is first moved to FCA, so the test can show that taking it sets it to the
        // player faction.
        squad.GetComponent<Squad>().SetFaction(FactionIndex.fca);
        UITown.code.ShowGarrison();
        var ui = UIGarrison.code;
        Assert.True(ui.gameObject.activeSelf && !UITown.code.gameObject.activeSelf);
        Assert.Equal(garrison.squads.items.Length, ui.garrisonSquadsGroup.childCount);
        Button(ui.garrisonSquadsGroup, squad).Clicked();
        Assert.True(In(squad, Party.squads) && !In(squad, garrison.squads));
        Assert.Equal(FactionIndex.player, squad.GetComponent<Squad>().factionIndex);
        // The squad's army link must follow it into the party and back to the garrison.
        Assert.Same(Party, squad.GetComponent<Squad>().army);
        Button(ui.partySquadsGroup, squad).Clicked();
        Assert.True(In(squad, garrison.squads) && !In(squad, Party.squads));
        Assert.Same(garrison, squad.GetComponent<Squad>().army);
        // Closing the garrison screen brings the town screen back.
        ui.gameObject.SetActive(false);
        Assert.True(UITown.code.gameObject.activeSelf);
    }

    [Fact]
    public void TheGarrisonRefusesSquadsPastEitherCap()
    {
        Arrive(FactionIndex.player);
        var garrison = town.GetComponent<Army>();
        var squad = garrison.squads.items[0];
        // With negative leadership the party may take no squad from the garrison.
        MapAgent.code.gen.leadership = -2;
        UITown.code.ShowGarrison();
        UIGarrison.code.ButtonSelectSquad(squad);
        Assert.True(Prompted("You cannot take more squads!"));
        Assert.True(In(squad, garrison.squads));

        var big = Utility.Instantiate(RM.code.mercSquads.items[0]);
        Party.AddSquad(big);
        // A party squad given 101 originalUnits entries must be refused by the garrison and stay
        // with the party.
        big.GetComponent<Squad>().originalUnits = new Transform[101];
        UIGarrison.code.ButtonSelectSquad(big);
        Assert.True(Prompted("Settlement cannot hold more garrison!"));
        Assert.True(In(big, Party.squads));
    }
}
