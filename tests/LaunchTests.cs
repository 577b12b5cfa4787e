/*
 * Checks what booting leaves behind: the loader's first progress text, a single Core and
 * Mainframe, the main menu in World with its save-dependent buttons hidden and every other panel
 * closed, and the Load button when a save file already exists.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LaunchTests : GameTest
{
    [Fact]
    public void LaunchOpensTheMainMenuInTheWorld()
    {
        Scenes.Boot();
        // The loader's text is read after the first frame, while the boot scene still shows it.
        var loaderText = Object.FindObjectOfType<Loader>().txt;
        Host.Step();
        Assert.Equal("Launching: 0%", loaderText.text);
        Host.Run(80);

        Assert.Equal("World", Application.loadedLevelName);
        Assert.True(Mainframe.code && Core.code);
        // Exactly one Core and one Mainframe must exist once World is loaded.
        Assert.Single(Object.FindObjectsOfType<Core>());
        Assert.Single(Object.FindObjectsOfType<Mainframe>());
        Assert.True(UIDesktop.code.gameObject.activeSelf);
        Assert.Equal("Version 1.0", UIDesktop.code.txtVersion.text);
        Assert.False(UIDesktop.code.btnLoadGame.activeSelf);
        Assert.False(UIDesktop.code.btnResume.activeSelf);
        Assert.False(UIDesktop.code.btnSaveGame.activeSelf);
        foreach (var panel in new MonoBehaviour[] { UISettings.code, UIGameMode.code, UIGovernment.code, UIParty.code, UIConfirmation.code })
            Assert.False(panel.gameObject.activeSelf, panel.name);
        // Settings.txt is written into saveDir during launch even though no save exists.
        Assert.True(File.Exists(Path.Combine(saveDir, "Settings.txt")));
    }

    [Fact]
    public void LoadIsOfferedWhenASaveExists()
    {
        // Any Global.txt, even an empty JSON object, is enough for the Load button to show.
        File.WriteAllText(Path.Combine(saveDir, "Global.txt"), "{}");
        Launch();
        Assert.True(UIDesktop.code.btnLoadGame.activeSelf);
    }
}
