using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests : GameTest
{
    /// <summary>Attacks the army beside the party and runs until the skirmish map is set up.</summary>
    protected Army OpenSkirmish()
    {
        var enemy = StartWithEnemy();
        MapAgent.code.curLocation = enemy.transform;
        MapAgent.code.Attack();
        Assert.True(Host.RunUntil(() => Application.loadedLevelName == Scenes.SmallMap && Logics.code && Logics.code.initiated, 600));
        return enemy;
    }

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
        var squad = MapAgent.code.GetComponent<Army>().squads.items[0];
        var button = UIStrategy.code.groupSquads.GetComponentInChildren<SquadMemberButton>();
        button.Clicked();
        Assert.True(squad.GetComponent<Squad>().deployed);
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
    }
}
