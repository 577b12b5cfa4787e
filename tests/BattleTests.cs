using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests : GameTest
{
    /// <summary>A started game whose party has one squad, facing an FCA army on the map.</summary>
    protected Army StartWithEnemy()
    {
        Launch();
        UIDesktop.code.Skip();
        Host.Run(30);
        MapAgent.code.GetComponent<Army>().AddSquad(Utility.Instantiate(RM.code.mercSquads.items[0]));
        var army = new GameObject("FCA Patrol").AddComponent<Army>();
        army.factionIndex = FactionIndex.fca;
        army.squads.AddItem(Global.code.GetFactionByIndex(FactionIndex.fca).basicSquad);
        army.transform.SetParent(Global.code.armyFolder);
        army.transform.position = MapAgent.code.transform.position + new Vector3(5, 0, 0);
        Host.Run(60);
        return army;
    }

    [Fact]
    public void AttackingAnArmyOpensTheSkirmishForDeployment()
    {
        var enemy = StartWithEnemy();
        MapAgent.code.curLocation = enemy.transform;
        MapAgent.code.Attack();
        Assert.True(Host.RunUntil(() => Application.loadedLevelName == Scenes.SmallMap && Logics.code && Logics.code.initiated, 600));
        Assert.True(UIStrategy.code.gameObject.activeSelf);
        Assert.False(UIStrategy.code.combatStarted);
        Assert.Equal("Skirmish", MapAgent.code.agentAction);
        Assert.True(Logics.code.setSkirmish.activeSelf);
        Assert.False(Logics.code.setInvasion.activeSelf);
        Assert.Equal(enemy.GetUnitsLeft(), enemy.combatStartUnitsCount);
    }
}
