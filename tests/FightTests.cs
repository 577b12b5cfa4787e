/*
 * Fights whole battles on the small map to check combat rules. These cover spotting and shooting,
 * armour per body part, kill credit and first aid, morale and flight, and grenades. They also
 * cover reinforcements by dropship, loot, prisoners, the battle timer, withdrawal, the player's
 * death and escort missions. StartWithArmy launches a game, adds a mercenary squad to the party
 * and places an FCA army beside it; Fight then attacks that army, deploys the party and starts
 * combat.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FightTests : GameTest
{
    /// <summary>A started game whose party has one squad, facing an FCA army (of the given squads) on the map.</summary>
    Army StartWithArmy(int squads = 1, bool mission = false)
    {
        Launch();
        UIDesktop.code.Skip();
        Host.Run(30);
        MapAgent.code.GetComponent<Army>().AddSquad(Utility.Instantiate(RM.code.mercSquads.items[0]));
        var army = new GameObject("FCA Patrol").AddComponent<Army>();
        if (mission) army.gameObject.AddComponent<Mission>();
        army.factionIndex = FactionIndex.fca;
        army.squadCountRange = new Range { min = squads, max = squads + 1 };
        army.transform.SetParent(Global.code.armyFolder);
        // Five units east of the party, under the army folder. The 60 frames after it let the army
        // settle before any attack.
        army.transform.position = MapAgent.code.transform.position + new Vector3(5, 0, 0);
        Host.Run(60);
        return army;
    }

    /// <summary>Attacks the army, deploys the party's squads (and so the player) and starts the fight.</summary>
    Army Fight(int squads = 1, bool mission = false, bool all = true) => Fight(StartWithArmy(squads, mission), all);

    static Army Fight(Army enemy, bool all = true)
    {
        MapAgent.code.curLocation = enemy.transform;
        MapAgent.code.Attack();
        Assert.True(Host.RunUntil(() => Logics.code && Logics.code.initiated, 600));
        // Clicks at most nine squad buttons, or only the first when all is false. A one-step
        // Escape tap and 100 frames then start the fight.
        foreach (var button in UIStrategy.code.groupSquads.GetComponentsInChildren<SquadMemberButton>().Take(all ? 9 : 1)) button.Clicked();
        Input.Press(KeyCode.Escape);
        Host.Step();
        Input.Release(KeyCode.Escape);
        Host.Run(100);
        return enemy;
    }

    static Squad Mine => MapAgent.code.GetComponent<Army>().squads.items[0].GetComponent<Squad>();
    /// <summary>
    /// Every remaining unit of the army's remaining squads; destroyed squads and units are skipped
    /// through Unity's truth test.
    /// </summary>
    static Transform[] Units(Army army) => army.squads.items.Where(s => s).SelectMany(s => s.GetComponent<Squad>().units.items).Where(u => u).ToArray();
    /// <summary>
    /// Finds the named child part and damages its Health, building the Damage from pd, 1 and
    /// source.
    /// </summary>
    static void Hit(Transform unit, string part, float pd, Transform source) => unit.Find(part).GetComponent<Health>().TakeDamage(new Damage(pd, 1, source));
    static float HealthOf(Transform unit) => unit.GetComponent<Health>().health.cur;

    [Fact]
    public void SoldiersSpotTheEnemyFireAndFall()
    {
        var enemy = Fight();
        // The player is moved to a fixed point, and the party's squad is sent by waypoint to
        // another point and charges.
        Player.code.transform.position = new Vector3(500, 0, 100);
        Mine.AIAddWaypoint(new Vector3(470, 0, 620), 0);
        Mine.Charge();
        // Frames of 0.1 s, up to 2000 of them (200 s of game time), for any soldier on either side
        // to be tagged D.
        Host.frameTime = 0.1f;
        var all = Units(enemy).Concat(Mine.units.items).ToArray();
        Assert.True(Host.RunUntil(() => all.Any(u => u.tag == "D"), 2000));
        var dead = all.First(u => u.tag == "D");
        // A dead soldier is tagged D and its object deactivated. A magazine below 30 shows a shot
        // was fired, and kills or deaths must have been counted.
        Assert.False(dead.gameObject.activeSelf);
        Assert.Contains(all, u => u.GetComponent<Character>().rifle.GetComponent<WeaponRaycast>().curMag < 30);
        Assert.True(MapAgent.code.partyKills + MapAgent.code.partyDeathes > 0);
        Assert.True(Mine.GetUnitsLeft() + enemy.GetUnitsLeft() < all.Length);
    }

    [Fact]
    public void EachPartPassesItsHitToTheSoldierWhoseOwnArmourWears()
    {
        var enemy = Fight();
        var soldier = Units(enemy)[0];
        var me = Mine.units.items[0];
        // Head armour is set on both the soldier's gen and its Character, and the player's own
        // head armour is zeroed.
        soldier.GetComponent<Character>().gen.armorHead = 20;
        soldier.GetComponent<Character>().armorHead = 20;
        MapAgent.code.gen.armorHead = 0;
        // 500 health, so none of the hits below kills him.
        soldier.GetComponent<Health>().health.max = soldier.GetComponent<Health>().health.cur = 500;
        float health = HealthOf(soldier);
        Hit(soldier, "head", 30, me);
        // A 30-point hit to the head wears the 20 of armour down to 17.
        Assert.Equal(17, soldier.GetComponent<Character>().armorHead);
        Assert.True(HealthOf(soldier) < health);
        foreach (var part in new[] { "arm", "thigh", "pelvis" })
        {
            health = HealthOf(soldier);
            Hit(soldier, part, 20, me);
            Assert.True(HealthOf(soldier) < health, part);
        }
        // a friend's shot does nothing
        health = HealthOf(soldier);
        Hit(soldier, "pelvis", 20, Units(enemy)[1]);
        Assert.Equal(health, HealthOf(soldier));
    }

    [Fact]
    public void AHelmetWornOnTheMapWearsInBattle()
    {
        var enemy = StartWithArmy();
        // The helmet goes into storage and is equipped by selecting its inventory slot, then the
        // helmet equipment slot, before Done.
        var helmet = Utility.Instantiate(RM.code.FindPrefab("Helmet", RM.code.allItems));
        MapAgent.code._Storage.AddItem(helmet);
        Key(UISettings.code.keyCharacter);
        UIInventory.code.playerInventory.slots.Select(s => s.GetComponent<InventorySlot>()).First(s => s.item == helmet).Select();
        UIInventory.code.transform.Find("Equipment/helmet").GetComponent<EquipmentSlot>().Select();
        UIInventory.code.Done();
        Assert.Same(helmet, MapAgent.code.gen.helmet);
        Fight(enemy);
        // In battle the helmet gives the player 20 head armour, which a 30-point head hit wears to
        // 17, as on an enemy soldier.
        Assert.Equal(20, Player.code.armorHead);
        Hit(Player.code.transform, "Head", 30, Units(enemy)[0]);
        Assert.Equal(17, Player.code.armorHead);
    }

    [Fact]
    public void AKillIsCreditedAndAPlayersSoldierMaySurviveByFirstAid()
    {
        var enemy = Fight();
        var (me, friend) = (Mine.units.items[0], Mine.units.items[1]);
        var foe = Units(enemy)[0];
        // 1000 damage to the pelvis kills, and the kill is credited to the party because me is the
        // source.
        Hit(foe, "pelvis", 1000, me);
        Assert.Equal("D", foe.tag);
        Assert.Equal(1, MapAgent.code.partyKills);

        // With first aid at 5, a fallen party soldier is tagged D but keeps his gen and is not
        // counted as a death. At 0, the next one is counted and loses his gen. Each Step lets the
        // death be processed before the checks.
        MapAgent.code.firstaid = 5;
        Hit(me, "pelvis", 1000, Units(enemy)[1]);
        Host.Step();
        Assert.Equal("D", me.tag);
        Assert.True(me.GetComponent<Character>().gen);
        Assert.Equal(0, MapAgent.code.partyDeathes);
        MapAgent.code.firstaid = 0;
        Hit(friend, "pelvis", 1000, Units(enemy)[1]);
        Host.Step();
        Assert.Equal(1, MapAgent.code.partyDeathes);
        Assert.False(friend.GetComponent<Character>().gen);
    }

    [Fact]
    public void ASquadUnderLossCallsTheRadioAndFlees()
    {
        var enemy = Fight();
        Hit(Mine.units.items[0], "pelvis", 1000, Units(enemy)[0]);
        // The last one-shot sound must be one of the first male voice's casualty clips.
        Assert.Contains(Global.code.audioSFX.lastOneShot, RM.code.maleVoices[0].takingCasualty);
        var squad = enemy.squads.items[0].GetComponent<Squad>();
        // Lowers morale 10 at a time, at most 100 times, until the squad flees. Fleeing also sets
        // retreating and sends each unit back to the squad's spawning position.
        for (int i = 0; i < 100 && !squad.fleeing; i++) squad.AddMorale(-10);
        Assert.True(squad.fleeing && squad.retreating);
        Assert.All(squad.units.items, u => Assert.Equal(squad.spawningPos, u.GetComponent<UnityEngine.AI.NavMeshAgent>().destination));
    }

    [Fact]
    public void AGrenadeGoesOffAfterItsTimeAndHurtsWhoIsNear()
    {
        var enemy = Fight();
        var target = Mine.units.items[0];
        float health = HealthOf(target);
        var squad = enemy.squads.items[0].GetComponent<Squad>();
        squad.grenades = 1;
        squad.UseGrenade(target.position, Units(enemy)[0]);
        Assert.Equal(0, squad.grenades);
        var grenade = Object.FindObjectOfType<Grenade>();
        // After 140 frames the grenade still exists and the target is untouched. Within the next
        // 20 frames it has exploded and gone, and the target is hurt.
        Host.Run(140);
        Assert.True(grenade && HealthOf(target) == health);
        Host.Run(20);
        Assert.False(grenade);
        Assert.True(HealthOf(target) < health);
    }

    [Fact]
    public void PastSixtyDeployedTheEnemyCallsReinforcementsByDropship()
    {
        // 42 squads put at least 60 enemy soldiers on the field; while that holds, the first
        // waiting squad stays undeployed and no dropship comes.
        var enemy = Fight(42);
        Player.code.transform.position = new Vector3(500, 0, 100);
        Assert.True(enemy.GetDeployedUnitsNum() >= 60);
        var squad = enemy.squads.items.Select(s => s.GetComponent<Squad>()).First(s => !s.deployed);
        Host.Run(100);
        Assert.False(squad.deployed || Object.FindObjectOfType<ReinforcementDropship>());
        // losses bring the deployed below sixty: the next waiting squad comes by dropship
        foreach (var foe in Units(enemy).Take(enemy.GetDeployedUnitsNum() - 59)) Hit(foe, "pelvis", 1000, Mine.units.items[0]);
        Assert.True(Host.RunUntil(() => Object.FindObjectOfType<ReinforcementDropship>(), 100));
        var ship = Object.FindObjectOfType<ReinforcementDropship>();
        Assert.True(Host.RunUntil(() => squad.onCharge, 300));
        Assert.True(squad.inCombat && squad.units.items.Length > 0);
        Assert.True(Host.RunUntil(() => !ship, 200));
    }

    [Fact]
    public void WinningTheSkirmishOpensTheLootOfTheArmysPresetThenTheWorld()
    {
        var enemy = Fight();
        (enemy.lootPresetIndex, enemy.combatStartStrength) = (1, 500);
        // With loot preset 1 and a starting strength of 500, every foe is killed by the party's
        // soldier.
        foreach (var foe in Units(enemy)) Hit(foe, "pelvis", 1000, Mine.units.items[0]);
        Assert.True(Host.RunUntil(() => UIResult.code.gameObject.activeSelf, 100));
        Assert.Equal("WinSkirmish", MapAgent.code.result);
        Assert.Equal("Victory", UIResult.code.title.text);
        int credits = MapAgent.code._Storage.credits;
        // Continue counts the win and opens trading on the loot storage. TakeAll then moves its
        // items, the rifle among them, to the party and raises credits.
        MapAgent.code.Continue();
        Assert.Equal(1, MapAgent.code.battlesWon);
        Assert.True(UITrading.code.gameObject.activeSelf);
        var loot = MapAgent.code.lootStorage.items.items;
        Assert.Contains(loot, i => i.name == "Assault Rifle");
        UITrading.code.TakeAll();
        Assert.True(MapAgent.code._Storage.credits > credits);
        Assert.Contains(MapAgent.code._Storage.items.items, i => i && i.name == "Assault Rifle");
        // The prisoners screen follows trading only when some surrendered unit still exists.
        bool surrendered = Global.code.surrenderedUnits.items.Any(u => u);
        UITrading.code.Quit();
        Assert.Equal(surrendered, UIPrisoners.code.gameObject.activeSelf);
        UIPrisoners.code.gameObject.SetActive(false);
        Assert.True(Host.RunUntil(() => Application.loadedLevelName == "World", 100));
    }

    [Fact]
    public void PrisonersAreJudgedAsTheOptionsSay()
    {
        var enemy = Fight();
        // the enemy gives up as a dying soldier does when he surrenders (Character.Die)
        foreach (var squad in enemy.squads.items.Select(s => s.GetComponent<Squad>()))
            foreach (var gen in squad.originalUnits.Where(u => u))
            {
                Global.code.surrenderedUnits.AddItem(gen);
                squad.RemoveUnit(gen);
                gen.parent = null;
            }
        Assert.True(Host.RunUntil(() => UIResult.code.gameObject.activeSelf, 100));
        MapAgent.code.Continue();
        UITrading.code.Quit();
        var ui = UIPrisoners.code;
        Assert.True(ui.gameObject.activeSelf && ui.isCapture);
        Assert.Equal(Global.code.surrenderedUnits.items.Count(u => u), ui.groupSquads.childCount);
        // Picks the prisoner, then the option, checks that confirming is allowed, confirms and
        // steps once.
        void Judge(Transform prisoner, UnityEngine.UI.Button option)
        {
            ui.ButtonSelectPrisoner(prisoner);
            ui.ButtonOptions(option.transform);
            Assert.True(ui.btnConfirm.interactable);
            ui.ButtonConfirm();
            Host.Step();
        }
        var prisoners = Global.code.surrenderedUnits.items.Where(u => u).ToArray();
        Judge(prisoners[0], ui.btnExecute);
        // Execution costs 3 karma and destroys the prisoner.
        Assert.Equal(-3, MapAgent.code.karma);
        Assert.False(prisoners[0]);
        Judge(prisoners[1], ui.btnImprison);
        Assert.Contains(prisoners[1], MapAgent.code.GetComponent<Army>().prisoners.items);
        // Releasing the imprisoned second prisoner brings karma from -3 to -2 and reputation to 1.
        // These steps need at least three surrendered units.
        Judge(prisoners[1], ui.btnRelease);
        Assert.Equal((-2, 1), (MapAgent.code.karma, MapAgent.code.reputation));
        Judge(prisoners[2], ui.btnImprison);
        ui.gameObject.SetActive(false);
        // the prisoner comes home with the party, and the prisoners' key lists him there
        Assert.True(Host.RunUntil(() => Application.loadedLevelName == "World", 100));
        Host.Run(60);
        // A one-step press of the prisoners key on the world map opens the screen outside capture,
        // listing only the prisoner kept in the army.
        Input.Press(UISettings.code.keyPrisoners);
        Host.Step();
        Input.Release(UISettings.code.keyPrisoners);
        Assert.True(UIPrisoners.code.gameObject.activeSelf && !UIPrisoners.code.isCapture);
        Assert.Equal(new[] { prisoners[2] }, MapAgent.code.GetComponent<Army>().prisoners.items.Where(p => p));
        Assert.Equal(1, UIPrisoners.code.groupSquads.childCount);
    }

    [Fact]
    public void TheTimerCountsDownAMinuteAtATimeAndAtZeroRevealsTheEnemy()
    {
        var enemy = Fight();
        var timer = TerrainControl.code;
        (timer.minutes, timer.seconds) = (19, 1);
        // From 19:01, 50 frames take one second off, and 50 more cross into the previous minute,
        // 18:59.
        Host.Run(50);
        Assert.Equal((19, 0), (timer.minutes, timer.seconds));
        Host.Run(50);
        Assert.Equal((18, 59), (timer.minutes, timer.seconds));
        (timer.minutes, timer.seconds) = (0, 1);
        // From 0:01, 100 frames end the count at 0:00, which gives the first enemy squad a
        // revealer.
        Host.Run(100);
        Assert.Equal("0:00", UICombat.code.timer.text);
        Assert.True(enemy.squads.items[0].GetComponent<Squad>().squadRevealer);
    }

    [Fact]
    public void TouchingTheExitAsksToWithdrawAndYesReturnsToTheWorld()
    {
        Fight();
        var exit = Object.FindObjectOfType<EVPoint>().transform;
        // Placed 3 units past the exit on z, slightly raised and moving at 50 toward it, so it is
        // touched within 5 frames.
        Player.code.transform.position = exit.position + new Vector3(0, 0.2f, 3);
        Player.code.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, -50);
        Host.Run(5);
        Assert.Equal("Withdraw", UIConfirmation.code.stats);
        Assert.True(UIConfirmation.code.gameObject.activeSelf);
        UIConfirmation.code.Confirm();
        Assert.True(Host.RunUntil(() => Application.loadedLevelName == "World", 100));
    }

    [Fact]
    public void WhenThePlayerFallsThePartyMayFightOnToTheResult()
    {
        var enemy = Fight();
        // Damage goes straight to the player's root Health; the fall opens the result as
        // PlayerDie, with the option to fight on without him.
        Player.code.GetComponent<Health>().TakeDamage(new Damage(1000, 1, Units(enemy)[0]));
        Assert.True(Host.RunUntil(() => UIResult.code.gameObject.activeSelf, 400));
        Assert.Equal("PlayerDie", MapAgent.code.result);
        Assert.True(UIResult.code.btnEngageWithoutYou.activeSelf);
        UIResult.code.EngageWithoutYou();
        // Two frames after fighting on, the result is already a win or a loss and Continue is
        // offered.
        Host.Run(2);
        Assert.Contains(MapAgent.code.result, new[] { "WinSkirmish", "LostSkirmish" });
        Assert.True(UIResult.code.btnContinue.activeSelf);
    }

    [Fact]
    public void ContinueAfterTheFallWithAnEmptyStorageCountsTheLossTakesCoinsAndGoesBackToTheWorld()
    {
        var enemy = Fight();
        // Storage must start empty, and Add1000 adds credits before the fall. After Continue
        // counts the loss, the credits must land between 7000 and 8000.
        Assert.Empty(MapAgent.code._Storage.items.items);
        UICheat.code.Add1000();
        Player.code.GetComponent<Health>().TakeDamage(new Damage(1000, 1, Units(enemy)[0]));
        Assert.True(Host.RunUntil(() => UIResult.code.gameObject.activeSelf, 400));
        MapAgent.code.Continue();
        Assert.Equal(1, MapAgent.code.battlesLose);
        Assert.InRange(MapAgent.code._Storage.credits, 7000, 8000);
        Assert.True(Host.RunUntil(() => Application.loadedLevelName == "World", 300));
    }

    [Fact]
    public void TheEscortWinsNearItsDestinationAndFailsWhenTheVipIsGone()
    {
        var enemy = Fight(mission: true);
        // A Mission component on the army turns the attack into an escort, with a VIP squad in
        // combat and a destination.
        Assert.Equal("Escort", MapAgent.code.agentAction);
        var destination = Object.FindObjectOfType<VIPDestination>();
        var vip = destination.vip.GetComponent<Squad>();
        Assert.True(vip.inCombat);
        Player.code.transform.position = new Vector3(500, 0, 100);
        // the escort is judged by the VIP alone: with the enemy down, no chance shot decides it
        foreach (var unit in Units(enemy)) Hit(unit, "head", 1000, Player.code.transform);
        // 0.1 s frames, up to 3000 of them, for the VIP to walk its waypoint to the destination
        // and win.
        Host.frameTime = 0.1f;
        vip.AIAddWaypoint(destination.transform.position, 0);
        vip.Charge();
        Assert.True(Host.RunUntil(() => UIResult.code.gameObject.activeSelf, 3000));
        Assert.Equal("WinMission", MapAgent.code.result);

        // Fight launches a new game for the second escort, deploying only the first squad.
        Fight(mission: true, all: false);
        destination = Object.FindObjectOfType<VIPDestination>();
        // Destroying the VIP squad through the party's squad list ends the mission as lost within
        // 100 frames.
        MapAgent.code.GetComponent<Army>().squads.DestroyItem(destination.vip);
        Assert.True(Host.RunUntil(() => UIResult.code.gameObject.activeSelf, 100));
        Assert.Equal("LoseMission", MapAgent.code.result);
    }
}
