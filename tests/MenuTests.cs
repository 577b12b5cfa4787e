/*
 * Drives new game, save and load through the menu buttons as a player would. Choose presses a
 * button, expects a confirmation and confirms it; StartNewGame reaches the government screen
 * through the game mode screen, and CreateFactionAndCharacter finishes both creation steps on top
 * of that. The tests then check the created faction and character, the prompts for missing input
 * with the way back to the menu, and a save made from the menu that is later loaded.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Each menu action passed here must open UIConfirmation first; the assertion fails the test if
    /// the button acts without asking.
    /// </summary>
    void Choose(System.Action button)
    {
        button();
        Assert.True(UIConfirmation.code.gameObject.activeSelf);
        UIConfirmation.code.Confirm();
    }

    /// <summary>New game from the menu up to the first step of the government screen.</summary>
    void StartNewGame()
    {
        Launch();
        Choose(UIDesktop.code.ButtonNewGame);
        var oldAgent = MapAgent.code;
        // A new game replaces the map agent, so the wait needs a MapAgent.code different from the
        // one before and the game mode screen open.
        Assert.True(Host.RunUntil(() => MapAgent.code && MapAgent.code != oldAgent && UIGameMode.code.gameObject.activeSelf, 300));
        Assert.False(UIDesktop.code.gameObject.activeSelf);
        UIGameMode.code.ButtonOK();
        Host.Step();
    }

    /// <summary>Both creation steps: the second flag, "Wolves", and the female character "Ada".</summary>
    void CreateFactionAndCharacter()
    {
        StartNewGame();
        var government = UIGovernment.code;
        Assert.True(government.gameObject.activeSelf);
        // One flag button is expected per entry of RM.code.flags, so child 1 corresponds to
        // flags[1], which the test later expects as the faction's icon.
        Assert.Equal(RM.code.flags.Length, government.flagButtonGroup.childCount);
        var flagButton = government.flagButtonGroup.GetChild(1).GetComponent<FlagButton>();
        flagButton.FlagButtonClicked();
        government.InputFactionName("Wolves");
        government.FinishFactionCreation();
        Assert.True(government.panelCharacterCreation.activeSelf);
        government.InputCharacterName("Ada");
        government.SelectFemale(true);
        government.FinishCharacterCreation();
        // A few frames let the finished creation close the government screen and start the game.
        Host.Run(5);
    }

    [Fact]
    public void ANewGameCreatesTheFactionAndTheCharacter()
    {
        CreateFactionAndCharacter();
        var government = UIGovernment.code;
        var player = Global.code.GetFactionByIndex(FactionIndex.player);
        Assert.Equal("Wolves", player.GetName());
        Assert.Same(RM.code.flags[1], player.icon);
        Assert.Equal("Ada", MapAgent.code.gen.characterName);
        Assert.Equal(Sex.female, MapAgent.code.gen.sex);
        Assert.Same(RM.code.iconFemale, MapAgent.code.gen.icon);
        Assert.True(Mainframe.code.gameStarted);
        Assert.False(government.gameObject.activeSelf);
        Assert.False(Global.code.onGUI);
        UIDesktop.code.gameObject.SetActive(true);
        Assert.True(UIDesktop.code.btnResume.activeSelf && UIDesktop.code.btnSaveGame.activeSelf);
        UIDesktop.code.ButtonResume();
        Assert.False(UIDesktop.code.gameObject.activeSelf);
    }

    [Fact]
    public void TheCreationStepsRefuseWhatIsMissing()
    {
        StartNewGame();
        var government = UIGovernment.code;
        government.FinishFactionCreation();
        // The name is checked before the logo: with neither, the prompt asks for a name; with only
        // the name, the faction panel stays open and asks for a logo.
        Assert.Equal("You need a name for your faction.", UICombat.code.prompt.text);
        government.InputFactionName("Wolves");
        government.FinishFactionCreation();
        Assert.True(government.panelFactionCreation.activeSelf);
        Assert.Equal("Please choose a logo.", UICombat.code.prompt.text);

        // This calls the government's own FlagButtonClicked with a flag, unlike the FlagButton
        // component clicked in CreateFactionAndCharacter.
        government.FlagButtonClicked(RM.code.flags[0]);
        government.FinishFactionCreation();
        // Character creation is attempted with no name; it must stay on the government screen and
        // leave the game unstarted.
        government.FinishCharacterCreation();
        Assert.True(government.gameObject.activeSelf);
        Assert.Equal("You need a name for your character.", UICombat.code.prompt.text);
        Assert.False(Mainframe.code.gameStarted);

        // Cancel steps back to the game mode screen, and Back from there returns to the main menu
        // with newgamePressed cleared.
        government.ButtonCancel();
        Assert.True(UIGameMode.code.gameObject.activeSelf);
        UIGameMode.code.ButtonBack();
        Assert.True(UIDesktop.code.gameObject.activeSelf);
        Assert.False(Mainframe.code.newgamePressed);
    }

    [Fact]
    public void SaveFromTheMenuThenLoadBringsTheCampaignBack()
    {
        CreateFactionAndCharacter();
        Host.Run(60);
        MapAgent.code.GetComponent<Storage>().credits = 900;
        // The main menu is opened by activating it directly so its save button can be pressed
        // mid-game.
        UIDesktop.code.gameObject.SetActive(true);
        Choose(UIDesktop.code.ButtonSaveGame);
        Assert.True(File.Exists(Path.Combine(saveDir, "Global.txt")));
        // Once Global.txt exists the menu offers Load.
        Assert.True(UIDesktop.code.btnLoadGame.activeSelf);

        // Credits and loyalty change after saving so the load can be seen to restore the saved
        // values instead.
        MapAgent.code.AddCoin(-400);
        var town = Global.code.locations.items[0].GetComponent<Location>();
        town.loyalty = 10;
        Choose(UIDesktop.code.ButtonLoadGame);
        var oldAgent = MapAgent.code;
        Assert.True(Host.RunUntil(() => MapAgent.code && MapAgent.code != oldAgent && !UIDesktop.code.gameObject.activeSelf, 600));
        Assert.Equal(900, MapAgent.code.GetComponent<Storage>().credits);
        // 70 is the loyalty the town had when saved, not the 10 set afterwards.
        Assert.Equal(70, Global.code.locations.items[0].GetComponent<Location>().loyalty);
        Assert.True(Mainframe.code.gameStarted);
        // The flag and female icon are expected to be restored as the same asset objects, not
        // copies.
        Assert.Same(RM.code.flags[1], Global.code.GetFactionByIndex(FactionIndex.player).icon);
        Assert.Same(RM.code.iconFemale, MapAgent.code.gen.icon);
    }
}
