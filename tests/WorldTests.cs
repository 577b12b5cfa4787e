/*
 * xUnit tests that run the Unity game step by step through the GameTest host, feeding it mouse and
 * key input and checking the strategy map: party movement and speed, the camera, screens opened on
 * arrival, spawned and militia armies, sieges, faction relations, tolls, each town's daily economy
 * and the party's food. Play starts a game and gives the party one squad. SpawnedArmy waits for
 * the spawner's first army. Ambush pans to that army and walks the party toward it until its
 * dialog opens. The tests share the game's static singletons, and several of them change
 * Host.frameTime or make the party immune so that a long run is not cut short by an attack.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

public class WorldTests : GameTest
{
    /// <summary>
    /// These properties are read again on each access, so they always give the current singletons'
    /// objects, never values fixed when the test started.
    /// </summary>
    MapAgent agent => MapAgent.code;
    Army party => MapAgent.code.GetComponent<Army>();
    /// <summary>
    /// The first registered location; the town, trader, garrison and tax checks all use it.
    /// </summary>
    Location town => Global.code.locations.items[0].GetComponent<Location>();
    Faction fca => Global.code.GetFactionByIndex(FactionIndex.fca);

    /// <summary>A started game on the map, the party with one squad.</summary>
    void Play()
    {
        // Host.Run and Host.RunUntil count host steps; Play waits 30 steps after the skip before
        // the squad is added, and 60 after.
        Launch();
        UIDesktop.code.Skip();
        Host.Run(30);
        party.AddSquad(Utility.Instantiate(RM.code.mercSquads.items[0]));
        Host.Run(60);
    }

    /// <summary>
    /// Puts the mouse at the screen point where the camera sees the world position; the hover and
    /// click checks depend on the camera's current view.
    /// </summary>
    void Hover(Vector3 world) => Input.mousePosition = Camera.main.WorldToScreenPoint(world);

    void Click(Vector3 world)
    {
        Hover(world);
        // The button is held for exactly one step, so the game sees one press and one release.
        Input.Press(KeyCode.Mouse0);
        Host.Step();
        Input.Release(KeyCode.Mouse0);
    }

    /// <summary>
    /// Both conditions are needed: targetLocation is also empty before any click, so arrival means
    /// it has been cleared and curLocation is the target. The wait is up to 1500 steps.
    /// </summary>
    bool Arrive(Transform target) => Host.RunUntil(() => !agent.targetLocation && agent.curLocation == target, 1500);

    /// <summary>
    /// Collects the text of every Text under the hint panel, so a hint can be matched among the
    /// others.
    /// </summary>
    string[] Hints() => UICombat.code.rollHintPanel.GetComponentsInChildren<Text>().Select(t => t.text).ToArray();

    /// <summary>The army that the spawner placed.</summary>
    Army SpawnedArmy()
    {
        var spawner = Object.FindObjectOfType<ArmySpawner>();
        // The test fails if the spawner places nothing within 200 steps; the 60 steps after that
        // let the army settle before it is used.
        Assert.True(Host.RunUntil(() => spawner.spawnedItems.items.Length > 0, 200));
        Host.Run(60);
        return spawner.spawnedItems.items[0].GetComponent<Army>();
    }

    /// <summary>Holds the settings' movement keys until the camera looks at the point.</summary>
    void Pan(Vector3 world)
    {
        var s = UISettings.code;
        Host.RunUntil(() =>
        {
            // Only x and z are compared. For example, d = (12, 0, -3) presses only the right key,
            // because -3 is within the 5-unit band.
            var d = world - WorldCamera.code.targetLookAt;
            // All four keys are released on every step before the needed ones are pressed again,
            // so no key stays held after its axis is within 5 units.
            foreach (var key in new[] { s.keyLeft, s.keyRight, s.keyBack, s.keyForward }) Input.Release(key);
            if (d.x < -5) Input.Press(s.keyLeft);
            if (d.x > 5) Input.Press(s.keyRight);
            if (d.z < -5) Input.Press(s.keyBack);
            if (d.z > 5) Input.Press(s.keyForward);
            // This has no assert: if the camera is not centred within 500 steps, Pan simply
            // returns.
            return Mathf.Abs(d.x) <= 5 && Mathf.Abs(d.z) <= 5;
        }, 500);
    }

    /// <summary>The camera brought to the army and the party sent to the ground beside it, again
    /// as the army patrols, until it chooses to chase (at each of its tactics ticks, by chance) and
    /// catches the party: the encounter is open.</summary>
    Army Ambush(Army army)
    {
        // At most 10 rounds, and the loop ends as soon as the dialog is up. The army moves between
        // rounds, so the camera and the click are aimed again each time.
        for (int i = 0; i < 10 && !UIDialog.code.gameObject.activeSelf; i++)
        {
            Pan(army.transform.position);
            // The party is only sent when it is more than 30 units away. The click lands 30 units
            // from the army, on the line toward the party. For example, with the army at the
            // origin and the party at (100,0,0), the click is at (30,0,0).
            if (Vector3.Distance(army.transform.position, agent.transform.position) > 30)
                Click(army.transform.position + (agent.transform.position - army.transform.position).normalized * 30);
            // Each round waits up to 600 steps for the army to open the dialog.
            Host.RunUntil(() => UIDialog.code.gameObject.activeSelf, 600);
        }
        Assert.True(UIDialog.code.gameObject.activeSelf);
        return army;
    }

    Army Ambush()
    {
        Play();
        return Ambush(SpawnedArmy());
    }

    [Fact]
    public void AClickOnTheGroundWalksThePartyThereAndAClickOnTheTownOpensIt()
    {
        Play();
        var dest = agent.transform.position + new Vector3(30, 0, -20);
        // A click on the ground sets no targetLocation, unlike a click on a town.
        Click(dest);
        Assert.Null(agent.targetLocation);
        Assert.True(Host.RunUntil(() => (agent.transform.position - dest).magnitude < 0.1f, 200));
        // The expected speed is 20 less 0.03 for each unit left in the party.
        Assert.Equal(20 - party.GetUnitsLeft() * 0.03f, agent.GetComponent<NavMeshAgent>().speed, 3);

        Click(town.transform.position);
        Assert.Same(town.transform, agent.targetLocation);
        Assert.True(Arrive(town.transform));
        // Arriving means being within 8 units of the town's position, not on it.
        Assert.True(Vector3.Distance(agent.transform.position, town.transform.position) < 8);
        Assert.Equal("ApproachTown", agent.@event);
        Assert.True(UITown.code.gameObject.activeSelf);
    }

    [Fact]
    public void ArrivingAtAMissionOrAnArmyOpensItsScreenAndHoveringAnArmyShowsIt()
    {
        Play();
        var mission = Object.FindObjectOfType<Mission>().transform;
        Click(mission.position);
        Assert.True(Arrive(mission));
        Assert.Equal("Mission", agent.@event);
        Assert.True(UIMission.code.gameObject.activeSelf);
        // Leaving, then one step, clears the mission before the camera checks.
        agent.Leave();
        Host.Step();

        // the camera pans by the held key at the strategy map scroll speed, not while a screen is up
        var army = SpawnedArmy();
        var look = WorldCamera.code.targetLookAt;
        Input.Press(UISettings.code.keyRight);
        UIParty.code.gameObject.SetActive(true);
        Host.Step();
        // While a screen is up, the held key does not move the camera.
        Assert.Equal(look, WorldCamera.code.targetLookAt);
        UIParty.code.gameObject.SetActive(false);
        Host.Step();
        Input.Release(UISettings.code.keyRight);
        // The one step after the screen closes moves the camera by 100 × 1.5 × 0.02, which is 3
        // units along x.
        Assert.Equal(look.x + 100 * 1.5f * 0.02f, WorldCamera.code.targetLookAt.x, 3);
        var view = Camera.main.WorldToViewportPoint(army.transform.position);
        // The army starts outside the viewport, so Pan must really move the camera before the
        // hover checks.
        Assert.False(view.z > 0 && view.x is >= 0 and <= 1 && view.y is >= 0 and <= 1); // out of the first view
        Pan(army.transform.position);
        // A point 15 units to the side of the army does not bring up its info panel.
        Hover(army.transform.position + new Vector3(15, 0, 0));
        Host.Step();
        Assert.False(UICombat.code.armyInfoPanel.activeSelf);
        Hover(army.transform.position);
        Host.Step();
        Assert.True(UICombat.code.armyInfoPanel.activeSelf);
        Assert.Equal(army.GetName(), UICombat.code.armyNameText.text);

        party.immuneOfAttack = 100000; // the party goes to the army, not the army to the party
        Click(army.transform.position);
        // the army patrols a little slower than the party walks: the party catches up with it
        Assert.True(Host.RunUntil(() => !agent.targetLocation && agent.curLocation == army.transform, 4000));
        Assert.Equal("PlayerAttack", agent.@event);
        Assert.True(UIDialog.code.gameObject.activeSelf && UIDialog.code.btnAttack.activeSelf && UIDialog.code.btnWithdraw.activeSelf);
    }

    [Fact]
    public void ThePartyTakesNoClickAndStandsWhileAScreenOrTheMenuIsUpAndIsSlowedByItsLoad()
    {
        Play();
        var start = agent.transform.position;
        // The walk to +40 on x is ordered first and then frozen by the open screen; the speed
        // reads 0.
        Click(start + new Vector3(40, 0, 0));
        UIParty.code.gameObject.SetActive(true);
        Host.Run(30);
        Assert.Equal(0, agent.GetComponent<NavMeshAgent>().speed);
        Assert.True((agent.transform.position - start).magnitude < 2);
        // This click comes while the screen is open and is ignored: once the screen closes, the
        // party finishes the first walk, not this one.
        Click(start + new Vector3(0, 0, 40));
        UIParty.code.gameObject.SetActive(false);
        Assert.True(Host.RunUntil(() => (agent.transform.position - start - new Vector3(40, 0, 0)).magnitude < 0.1f, 200));

        UIDesktop.code.gameObject.SetActive(true);
        // With the menu up, a click back to the start is ignored too, and the party stays at +40
        // on x.
        Click(start);
        Host.Run(30);
        Assert.True((agent.transform.position - start - new Vector3(40, 0, 0)).magnitude < 0.1f);
        UIDesktop.code.gameObject.SetActive(false);

        for (int i = 0; i < 10; i++) agent._Storage.AddItem(Utility.Instantiate(RM.code.FindPrefab("Medkit", RM.code.allItems)));
        agent.navigation = 1;
        Host.Step();
        // Ten medkits add 0.03 each on top of the two units, and navigation 1 scales the result by
        // 1.2: (20 − 0.06 − 0.3) × 1.2 = 23.568.
        Assert.Equal((20 - 2 * 0.03f - 10 * 0.03f) * 1.2f, agent.GetComponent<NavMeshAgent>().speed, 3);
        // With 652 units the formula gives 20 − 19.56 − 0.3 = 0.14 before any bonus, and the
        // expected 1 shows that the speed never drops below 1.
        for (int i = 0; i < 650; i++) party.AddUnit(Utility.Instantiate(RM.code.allUnits.items[0]));
        agent.navigation = 0;
        Host.Step();
        Assert.Equal(1, agent.GetComponent<NavMeshAgent>().speed);
    }

    [Fact]
    public void TheFactionsRaiseMilitiaAndASpawnedArmyCatchesTheParty()
    {
        Play();
        var army = SpawnedArmy();
        // The spawned army starts more than 50 units away, so Ambush must walk the party toward
        // it.
        Assert.True(Vector3.Distance(army.transform.position, agent.transform.position) > 50);
        Assert.Contains(army.transform, fca.armies.items);
        Ambush(army);
        Assert.Same(agent.transform, army.GetComponent<MapArmy>().chaseTargetArmy);
        Assert.Equal("BeingAttacked", agent.@event);
        Assert.Same(army.transform, agent.curLocation);
        Assert.True(UIDialog.code.btnPay.activeSelf);
        // The toll demand quotes the same price that GetPayAndGoPrice returns.
        Assert.StartsWith("Stop! You are not passing us without payment. Give us " + army.GetPayAndGoPrice(), UIDialog.code.npcText.text);

        // the factions raise militia by their towns (the party, left alone, meets none of them)
        UIDialog.code.ButtonWithdraw();
        party.immuneOfAttack = 100000;
        // The larger frame time speeds the game up until a militia appears, within 1000 steps.
        Host.frameTime = 0.25f;
        Assert.True(Host.RunUntil(() => Global.code.armyFolder.childCount > 0, 1000));
        var militia = Global.code.armyFolder.GetChild(0).GetComponent<Army>();
        Assert.Same(fca, militia.faction);
        Assert.Contains(fca.territories.items, t => t && Vector3.Distance(militia.transform.position, t.position) < 75);
        Assert.True(fca.wealth < 20000);
        // they move on the map only: from its corner no point past the terrain's edge
        var corner = new Vector3(990, 0, 990);
        militia.transform.position = corner;
        // far out of the party's sight they are slid by hand, up to 80 units a second at any frame rate
        Host.frameTime = 0.02f;
        Host.Run(60);
        militia.GetComponent<MapArmy>().SetDestination(town.transform.position + new Vector3(0, 0, 50));
        // At frame time 0.02, 150 steps cover 3 time units, so moving more than 100 needs a speed
        // above 33 units per time unit, which the stated 80 per second allows.
        Assert.True(Host.RunUntil(() => Vector3.Distance(militia.transform.position, corner) > 100, 150));
        Host.frameTime = 0.25f;
        militia.transform.position = corner;
        // The wait is expected to time out: in 1000 coarse steps neither x nor z may pass 1000.
        // The next check shows the militia still moved more than 50 units.
        Assert.False(Host.RunUntil(() => militia.transform.position.x > 1000 || militia.transform.position.z > 1000, 1000));
        Assert.True(Vector3.Distance(militia.transform.position, corner) > 50);
    }

    [Fact]
    public void AFactionBesiegesAnEnemyTownUntilTheAutoCombatIsSettled()
    {
        Play();
        party.immuneOfAttack = 100000;
        var garrison = town.GetComponent<Army>();
        // Setting the town to the player's faction makes it an enemy town that a faction army can
        // besiege.
        garrison.SetFaction(FactionIndex.player);
        Host.frameTime = 0.1f;
        // The wait is up to 10000 steps at frame time 0.1.
        Assert.True(Host.RunUntil(() => garrison.autoCombatTargetArmy, 10000));
        var besieger = garrison.autoCombatTargetArmy.GetComponent<Army>();
        Assert.Equal(MapArmyStrategy.siegevillage, besieger.GetComponent<MapArmy>().strategy);
        Assert.Contains("Town is under siege by a FCA army of " + besieger.GetUnitsLeft() + " men!", Hints());
        Assert.True(fca.siegingCD > 0 && Global.code.GetFactionByIndex(FactionIndex.player).immune > 0);
        // the besieger kills its share of the town's men and loses none of its own
        float ratio = besieger.GetStrength() * 1f / garrison.GetStrength();
        int units = garrison.GetUnitsLeft(), besiegers = besieger.GetUnitsLeft();
        Assert.True(Host.RunUntil(() => !garrison.autoCombatTargetArmy, 1000));
        // The log shows the kill count as the garrison's units times half the strength ratio, cut
        // to an int. For example, 40 units at a ratio of 1.5 gives 30.
        Assert.Contains("Town kill amount of units" + (int)(units * (ratio * 0.5f)), Host.log);
        // The garrison loses men but is never wiped out, and it keeps the player's faction.
        Assert.InRange(garrison.GetUnitsLeft(), 1, units - 1);
        Assert.Equal(besiegers, besieger.GetUnitsLeft());
        Assert.Equal(FactionIndex.player, garrison.factionIndex);
        Assert.Contains(Host.log, l => l.StartsWith("Auto Combat Strength Radio"));
    }

    [Fact]
    public void RelationsDecideWhoIsAtWarAndWhoIsTargeted()
    {
        Launch();
        var player = Global.code.GetFactionByIndex(FactionIndex.player);
        var soldier = new GameObject("Soldier").transform;
        player.units.AddItem(soldier);
        // The object tagged "D" is added as a unit but must not appear in the faction's targets.
        player.units.AddItem(new GameObject("Down") { tag = "D" }.transform);
        fca.CheckTargets();
        Assert.True(fca.IsEnemyFactionToPlayer() && player.IsEnemyFaction(fca.transform));
        // With the relation at its start, the faction is at war with the player and targets only
        // the untagged soldier.
        Assert.Equal(new[] { soldier }, fca.targets.items);
        fca.SetRelationship(10);
        // SetRelationship(10) ends the war on both sides and empties the target list.
        Assert.False(fca.IsEnemyFactionToPlayer() || player.IsEnemyFaction(fca.transform));
        Assert.Empty(fca.targets.items);
        fca.relationship = -60;
        // Setting the field directly is not enough; CS10 is called afterwards, and then war and
        // its hint appear.
        fca.CS10();
        Assert.True(fca.IsEnemyFactionToPlayer());
        Assert.Contains("You are at war with FCA", Hints());
    }

    [Fact]
    public void AttackingAnArmyLowersTheRelationshipAndLoadsTheBattle()
    {
        var army = Ambush();
        UIDialog.code.ButtonAttack();
        // The first call leaves the dialog open, and the second one starts the fight.
        UIDialog.code.ButtonAttack();
        Assert.Equal("Hahaha! Bring it on then, loser! We will destroy you!", UIDialog.code.npcText.text);
        Assert.Equal("Skirmish", agent.agentAction);
        Assert.Same(army.transform, agent.curArmy);
        Assert.Equal(-100, fca.relationship);
        // The battle scene must be loaded within 10 steps.
        Assert.True(Host.RunUntil(() => Application.loadedLevelName == Scenes.SmallMap, 10));
    }

    [Fact]
    public void AttackingATownAsksFirstThenLoadsItsScene()
    {
        Play();
        fca.SetRelationship(20);
        Click(town.transform.position);
        Assert.True(Arrive(town.transform));
        agent.ButtonAttack();
        Assert.False(UITown.code.gameObject.activeSelf);
        // Attacking the town first closes its screen and asks for confirmation; agentAction stays
        // empty until the player confirms.
        Assert.Equal("Are you sure to siege Town?", UIConfirmation.code.txt.text);
        Assert.Equal("", agent.agentAction);
        UIConfirmation.code.Confirm();
        Assert.Equal("Invasion", agent.agentAction);
        // After the confirmation, the relationship reads -50, down from the 20 set above.
        Assert.Equal(-50, fca.relationship);
        Assert.True(Host.RunUntil(() => Application.loadedLevelName == "Town", 10));
    }

    [Fact]
    public void TheTollIsPaidFromTheCoinsOrRefusedAndLeavingMakesThePartyImmune()
    {
        var army = Ambush();
        int price = army.GetPayAndGoPrice();
        Assert.True(price > 0);
        agent._Storage.credits = price - 1;
        UIDialog.code.ButtonPay();
        Assert.Equal("You have not enough credits", UICombat.code.prompt.text);
        Assert.True(UIDialog.code.gameObject.activeSelf);
        // A payment one credit short is refused: the coins and the dialog both stay as they were.
        Assert.Equal(price - 1, agent._Storage.credits);

        agent._Storage.credits = price + 100;
        UIDialog.code.ButtonPay();
        // Paying takes exactly the price: starting with price + 100 credits leaves 100.
        Assert.Equal(100, agent._Storage.credits);
        Assert.False(UIDialog.code.gameObject.activeSelf);
        Assert.Equal(30, party.immuneOfAttack);
        Assert.Null(agent.curLocation);
        Host.Run(300);
        Assert.False(UIDialog.code.gameObject.activeSelf);
        // After 300 steps the dialog has not come back and the army has given up the chase, since
        // paying made the party immune for 30.
        Assert.Null(army.GetComponent<MapArmy>().chaseTargetArmy);
    }

    [Fact]
    public void EachDayTheTownPaysItsFactionFillsItsGarrisonAndRestocksItsTraders()
    {
        Play();
        party.immuneOfAttack = 100000;
        var garrison = town.GetComponent<Army>();
        // The garrison starts empty, so any squad found later comes from the Post construction's
        // squad.
        garrison.squads.DeleteItems();
        var post = new GameObject("Post").AddComponent<Construction>();
        post.squad = RM.code.mercSquads.items[0];
        town.builtConstructions.AddItem(post.transform);
        var weapons = town.traderWeapons.GetComponent<Storage>();
        int credits = weapons.credits;
        Host.frameTime = 0.25f;
        // Two days are run, so both the first daily refill and a repeated one are checked.
        for (int day = 0; day < 2; day++)
        {
            Assert.True(Host.RunUntil(() => town.time == 0, 2000));
            int wealth = fca.wealth;
            Host.Step();
            // One step after the day resets, the faction gains the taxperday of every location,
            // not only this town's.
            Assert.Equal(wealth + Global.code.locations.items.Sum(t => t.GetComponent<Location>().taxperday), fca.wealth);
            Assert.Equal(0, town.tax);
            Assert.Equal("Mercenaries", garrison.squads.items.Single().name);
            // The trader's credits must differ from the previous day's, so the restock ran again.
            Assert.NotEqual(credits, weapons.credits);
            credits = weapons.credits;
            Assert.InRange(town.recruitableFactionSquads.items.Length, 4, 6);
            // Waiting for the time to move past zero keeps the next round from counting the same
            // reset twice.
            Host.RunUntil(() => town.time > 0, 10);
        }
        Assert.Equal(FactionIndex.fca, garrison.squads.items[0].GetComponent<Squad>().factionIndex);
    }

    [Fact]
    public void ATraderStartsWithTheStockOfItsOwnCap()
    {
        Launch();
        var clothing = town.traderClothing.GetComponent<Merchant>();
        Assert.InRange(clothing.maxAmount, 40, 49);
        // The slot count follows the cap: for example, a cap of 45 gives 8 + 90 = 98 slots.
        Assert.Equal(8 + clothing.maxAmount * 2, clothing.GetComponent<Storage>().maxSlots);
        Assert.NotEmpty(clothing.GetComponent<Storage>().items.items);
    }

    [Fact]
    public void ThePartyEatsItsFoodAndHealsOrStarves()
    {
        Play();
        var squad = party.squads.items[0].GetComponent<Squad>();
        var ration = Utility.Instantiate(RM.code.FindPrefab("Ration", RM.code.allItems));
        ration.GetComponent<Item>().amount = 3;
        agent._Storage.AddItem(ration);
        agent.gen.curHealth = 50;
        foreach (var unit in squad.GetComponentsInChildren<NPCGen>()) unit.morale = 60;
        // Resetting the counter lines up the first food update with the start of the run.
        agent.UpdateCounter = 0;
        Host.frameTime = 0.25f;
        // 64 steps of 0.25 each cover 16 time units, and health gains 0.5 per unit: 50 + 8 = 58.
        // The rations drop from 3 to 1 and morale from 60 to 61.
        Host.Run(4 * 16);
        Assert.Equal(1, agent._Storage.GetFoodAmount());
        Assert.Equal(50 + 16 * 0.5f, agent.gen.curHealth, 1);
        Assert.Equal(61, squad.GetMorale());

        Host.Run(4 * 16);
        Assert.Equal(0, agent._Storage.GetFoodAmount());
        // In the next 16 units the last ration runs out. Health gains 16 more but loses 10, giving
        // 56, and morale falls to 59.
        Assert.Equal(50 + 32 * 0.5f - 10, agent.gen.curHealth, 1);
        Assert.Equal(59, squad.GetMorale());
    }
}
