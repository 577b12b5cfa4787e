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

    public void Dispose()
    {
        Assert.True(Host.exceptions == 0, string.Join("\n", Host.log.Where(l => l.Contains("Exception")).Take(3)));
        Host.Reset();
        try { Directory.Delete(saveDir, true); } catch (IOException) { }
    }
}
