/*
 * Drives the skirmish flow end to end. Attacking an adjacent army loads the small map in
 * deployment, and the squad buttons deploy the party. An Escape tap or the deploy button then
 * starts the fight, and killing every foe leads through the result, trading and prisoner screens
 * back to the world map.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests : GameTest
{
    /// <summary>Attacks the army beside the party and runs until the skirmish map is set up.</summary>
    protected Army OpenSkirmish(int squads = 1) => Skirmish(StartWithEnemy(squads));

    /// <summary>
    /// Sets the party's current location to the enemy before calling Attack. Then it steps the host
    /// until SmallMap is loaded and Logics exists and reports initiated, failing if that takes more
    /// than 600 steps.
    /// </summary>
    static Army Skirmish(Army enemy)
    {
        MapAgent.code.curLocation = enemy.transform;
        MapAgent.code.Attack();
        Assert.True(Host.RunUntil(() => Application.loadedLevelName == Scenes.SmallMap && Logics.code && Logics.code.initiated, 600));
        return enemy;
    }

    /// <summary>
    /// Distance on the ground plane, ignoring height: (0,5,0) to (3,0,4) gives 5.
    /// </summary>
    static float Flat(Vector3 a, Vector3 b) => new Vector2(a.x - b.x, a.z - b.z).magnitude;

    /// <summary>
    /// Deals 1000 damage to the unit's pelvis Health, with the given transform as the damage's
    /// source.
    /// </summary>
    static void Kill(Transform unit, Transform by) => unit.Find("pelvis").GetComponent<Health>().TakeDamage(new Damage(1000, 1, by));

    [Fact]
    public void AttackingAnArmyOpensTheSkirmishForDeployment()
    {
        var enemy = OpenSkirmish();
        Assert.True(UIStrategy.code.gameObject.activeSelf);
        Assert.False(UIStrategy.code.combatStarted);
        Assert.Equal("Skirmish", MapAgent.code.agentAction);
        Assert.True(Logics.code.setSkirmish.activeSelf);
        Assert.False(Logics.code.setInvasion.activeSelf);
        Assert.Equal(enemy.GetUnitsLeft(), enemy.combatStartUnitsCount);
    }

    [Fact]
    public void DeployingTheSquadStartsTheFight()
    {
        var enemy = OpenSkirmish();
        Host.Run(5);
        var squad = MapAgent.code.GetComponent<Army>().squads.items[0];
        var button = UIStrategy.code.groupSquads.GetComponentInChildren<SquadMemberButton>();
        button.Clicked();
        Assert.True(squad.GetComponent<Squad>().deployed);
        // Escape is held for exactly one step, a single-frame key press; the 100 frames after it
        // let the fight begin.
        Input.Press(KeyCode.Escape);
        Host.Step();
        Input.Release(KeyCode.Escape);
        Host.Run(100);
        Assert.False(UIStrategy.code.gameObject.activeSelf);
        Assert.True(Player.code);
        Assert.True(UIStrategy.code.combatStarted);
        Assert.True(squad.GetComponent<Squad>().inCombat);
        Assert.True(squad.GetComponent<Squad>().units.items.Length > 0);
        Assert.True(enemy.squads.items.Any(s => s.GetComponent<Squad>().inCombat));
        // the player starts where his icon was placed, in the deployment zone, and the icon follows him
        var at = Player.code.transform.position;
        // On the ground plane the player must be within 1 unit of the zone's centre and within 0.1
        // of his map icon.
        Assert.True(Flat(at, DeploymentZone.code.transform.position) < 1, at.ToString());
        Assert.True(Flat(at, PlayerMapIcon.code.transform.position) < 0.1f);
    }

    [Fact]
    public void TwoBattlesInARowAreFoughtAndLeftThoughASquadIsWipedOut()
    {
        var enemy = OpenSkirmish(2);
        // The party's first squad, which is wiped out in the first battle only.
        var wiped = MapAgent.code.GetComponent<Army>().squads.items[0].GetComponent<Squad>();
        for (int battle = 1; battle <= 2; battle++)
        {
            // every squad deploys and the fight starts with the map still open
            foreach (var button in UIStrategy.code.groupSquads.GetComponentsInChildren<SquadMemberButton>()) { button.Clicked(); Host.Step(); }
            UIStrategy.code.ButtonDeploy();
            Host.Run(100);
            var foes = enemy.squads.items.SelectMany(s => s.GetComponent<Squad>().units.items).Where(u => u).ToArray();
            Assert.NotEmpty(foes);
            Assert.All(Global.code.squadSpawners.items.Concat(Global.code.cores.items), s => Assert.True(s));
            if (battle == 1)
            {
                // Every unit of that squad is killed by the first foe. After 60 frames the squad
                // must report no units left, and its squadInfo must be gone.
                foreach (var unit in wiped.units.items) Kill(unit, foes[0]);
                Host.Run(60);
                Assert.Equal(0, wiped.GetUnitsLeft());
                Assert.False(wiped.squadInfo);
            }
            foreach (var foe in foes) Kill(foe, Player.code.transform);
            Assert.True(Host.RunUntil(() => UIResult.code.gameObject.activeSelf, 300));
            MapAgent.code.Continue();
            UITrading.code.Quit();
            UIPrisoners.code.gameObject.SetActive(false);
            Assert.True(Host.RunUntil(() => Application.loadedLevelName == "World", 300));
            Host.Run(60);
            // For the second round, enemy becomes the next army beside the party, and the loop
            // deploys again on its map; both rounds must end counted as wins.
            if (battle == 1) enemy = Skirmish(EnemyBeside());
        }
        Assert.Equal(2, MapAgent.code.battlesWon);
    }
}
