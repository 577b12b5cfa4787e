using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty world with its own save folder and boots the start's scenes.</summary>
public abstract class GameTest : IDisposable
{
    protected readonly string saveDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Directory.CreateDirectory(saveDir);
        Application.persistentDataPath = saveDir;
        UnityEngine.Random.InitState(1);
    }

    /// <summary>Boots the first scene and runs until the World's main menu is up.</summary>
    protected void Launch()
    {
        Scenes.Boot();
        Assert.True(Host.RunUntil(() => Application.loadedLevelName == "World" && UIDesktop.code && Host.frameCount > 60, 500));
    }

    /// <summary>A started game whose party has the given number of merc squads, an FCA army of one
    /// squad beside it (under Global.armyFolder, so that it outlives the World scene).</summary>
    protected Army StartWithEnemy(int squads = 1)
    {
        Launch();
        UIDesktop.code.Skip();
        Host.Run(30);
        for (int i = 0; i < squads; i++) MapAgent.code.GetComponent<Army>().AddSquad(Utility.Instantiate(RM.code.mercSquads.items[0]));
        return EnemyBeside();
    }

    /// <summary>An FCA army of one squad beside the party, under Global.armyFolder.</summary>
    protected static Army EnemyBeside()
    {
        var army = new GameObject("FCA Patrol").AddComponent<Army>();
        army.factionIndex = FactionIndex.fca;
        army.squads.AddItem(Global.code.GetFactionByIndex(FactionIndex.fca).basicSquad);
        army.transform.SetParent(Global.code.armyFolder);
        army.transform.position = MapAgent.code.transform.position + new Vector3(5, 0, 0);
        Host.Run(60);
        return army;
    }

    /// <summary>A key pressed for a frame and released for the next.</summary>
    protected static void Key(KeyCode key)
    {
        Input.Press(key);
        Host.Step();
        Input.Release(key);
        Host.Step();
    }

    public void Dispose()
    {
        Assert.True(Host.exceptions == 0, string.Join("\n", Host.log.Where(l => l.Contains("Exception")).Take(3)));
        Assert.Equal(0, Host.errors);
        Host.Reset();
        try { Directory.Delete(saveDir, true); } catch (IOException) { }
    }
}
