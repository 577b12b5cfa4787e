/*
 * Drives the settings screen of a launched game through xUnit facts. Each test starts the game
 * with Launch and opens the singleton UISettings.code by activating it and stepping one frame. It
 * then calls the screen's Change and Button handlers directly and reads back fields, label texts
 * and the engine's QualitySettings. Closing deactivates the object and steps again, and the tests
 * expect Settings.txt under saveDir to be written by then. A second Launch then checks that the
 * saved values come back, and key rows are read through KeybindingButton children of
 * panelControls, found by name.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsTests : GameTest
{
    /// <summary>
    /// Stepping one frame after activation lets the screen's enable-time work run before the handle
    /// is returned. The same singleton comes back on every call, so a test may keep its reference
    /// across Close and Open within one launch.
    /// </summary>
    static UISettings Open()
    {
        UISettings.code.gameObject.SetActive(true);
        Host.Step();
        return UISettings.code;
    }

    /// <summary>
    /// The tests treat deactivation plus one step as closing the screen; later asserts expect the
    /// settings file to have been written by then.
    /// </summary>
    static void Close()
    {
        UISettings.code.gameObject.SetActive(false);
        Host.Step();
    }

    /// <summary>
    /// Reads the label of the key row whose child name is key. Find returns null for an unknown
    /// name, so a wrong key fails here with a null reference.
    /// </summary>
    static string Row(string key) => UISettings.code.panelControls.transform.Find(key).GetComponent<KeybindingButton>().txt.text;

    [Fact]
    public void SettingsAreSavedOnCloseAndShownAgainAfterARestart()
    {
        Launch();
        var s = Open();
        // Difficulty index 3 is shown as Hard here and is later expected to load as multiplier
        // 1.3.
        s.ChangeDamageToPlayer(3);
        s.ChangeMusicVolume(0.5f);
        s.ChangeSFXVolume(0.25f);
        s.ChangeRadioVolume(0.75f);
        s.ChangeSensitivity(3.5f);
        s.ChangeScrollSpeedSM(2.5f);
        s.ChangeGrassDistance(120);
        s.ChangeShadowQuality(1);
        s.ChangeVsync(true);
        s.InvertWorldX(true);
        s.InvertFPSY(true);
        Assert.Equal("Difficulty (Hard)", s.txtDamageToPlayer.text);
        Assert.Equal("Music Volume (50%)", s.txtMusicVolume.text);
        // Music and radio volumes are shown as percentages, while SFX volume and sensitivity show
        // the raw value.
        Assert.Equal("SFX Volume 0.25", s.txtSFXVolume.text);
        Assert.Equal("Radio Volume (75%)", s.txtRadioVolume.text);
        Assert.Equal("Mouse Sensitivity 3.5", s.txtSensitivityNormal.text);
        Assert.Equal("Strategy Map Scroll Speed 2.5", s.txtScrollSpeedSM.text);
        // The label shows 115.84, not the 120 that was passed, so the stored distance is derived
        // from the input; the test keeps s.grassDistance rather than asserting 120.
        Assert.Equal("Grass Distance 115.84", s.txtGrassDistance.text);
        // Shadow quality 1 must reach the engine as ShadowResolution.Medium, and vsync on as a
        // vSyncCount of 2.
        Assert.Equal(ShadowResolution.Medium, QualitySettings.shadowResolution);
        Assert.Equal(2, QualitySettings.vSyncCount);
        Assert.True(s.invertWorldXToggle.isOn && s.invertFPSYToggle.isOn);
        float grass = s.grassDistance;
        Close();
        // This only proves that a grassDistance key was written at close; the value's round trip
        // is checked after the relaunch below.
        Assert.Contains("\"grassDistance\"", File.ReadAllText(Path.Combine(saveDir, "Settings.txt")));

        // A fresh Launch restarts the game, so every value from here on must come from the saved
        // settings.
        Launch();
        s = Open();
        Assert.Equal((1.3f, 3), (s.damageToPlayer, s.damageToPlayerInt));
        Assert.Equal((0.5f, 0.25f, 0.75f, 3.5f, 2.5f), (s.musicVolume, s.sfxVolume, s.radioVolume, s.sensitivity, s.scrollSpeedSM));
        Assert.Equal((grass, 1, true), (s.grassDistance, s.shadowQuality, s.vsync));
        // Only the two inverts switched on earlier may be true after loading; the Y-world and
        // X-FPS inverts must stay false.
        Assert.Equal((true, false, false, true), (s.invertWorldX, s.invertWorldY, s.invertFPSX, s.invertFPSY));
        Assert.Equal("Grass Distance 115.84", s.txtGrassDistance.text);
        Assert.Equal("Radio Volume (75%)", s.txtRadioVolume.text);
    }

    [Fact]
    public void TheGrassDistanceHoldsOverOpeningsAndLanguageChanges()
    {
        Launch();
        var s = Open();
        s.ChangeGrassDistance(120);
        float grass = s.grassDistance;
        // Three close and open cycles, followed by a language round trip, must leave the derived
        // grass value unchanged. Assert.Equal with precision 3 compares it to three decimal
        // places.
        for (int i = 0; i < 3; i++) { Close(); Open(); }
        s.ChangeLanguage(1);
        s.ChangeLanguage(0);
        Assert.Equal(grass, s.grassDistance, 3);
        Assert.Equal("Grass Distance 115.84", s.txtGrassDistance.text);
    }

    [Fact]
    public void TheLanguageTurnsEveryLocalizedTextAndTheLabels()
    {
        Launch();
        var s = Open();
        // The desktop menu label lies outside the settings screen, so this checks that a language
        // change reaches every localized text, not only the screen's own.
        var menuLabel = UIDesktop.code.transform.Find("New Game").GetComponent<Text>();
        var title = s.transform.Find("Title").GetComponent<Text>();
        s.ChangeLanguage(1);
        Assert.Equal(("新游戏", "设置"), (menuLabel.text, title.text));
        Assert.Equal("难易度(正常)", s.txtDamageToPlayer.text);
        // Music volume is still at its launch value here, which shows as 30%.
        Assert.Equal("音乐音量(30%)", s.txtMusicVolume.text);
        Assert.StartsWith("鼠标灵敏度", s.txtSensitivityNormal.text);
        Close();
        Open();
        // The chosen language must survive a close and reopen without being reset.
        Assert.Equal((1, "设置"), (s.language, title.text));
        s.ChangeLanguage(0);
        Assert.Equal(("New Game", "Settings"), (menuLabel.text, title.text));
        Assert.Equal("Difficulty (Normal)", s.txtDamageToPlayer.text);
    }

    [Fact]
    public void DifficultyIndexGivesTheDamageMultiplier()
    {
        Launch();
        var s = Open();
        // Expected multipliers for difficulty indices 0 to 4.
        float[] damage = { 0.5f, 0.7f, 1f, 1.3f, 1.5f };
        for (int i = 0; i < 5; i++)
        {
            // Passing i + 0.9 (for example 2.9) must select index i (2, multiplier 1), so the
            // handler has to drop the fraction rather than round up.
            s.ChangeDamageToPlayer(i + 0.9f);
            Assert.Equal((damage[i], i), (s.damageToPlayer, s.damageToPlayerInt));
        }
    }

    [Fact]
    public void EachPanelButtonShowsOnePanelAndTheScreenOpensOnGameplay()
    {
        Launch();
        var s = Open();
        GameObject[] panels = { s.panelControls, s.panelGameplay, s.panelGraphics };
        // The two arrays run in parallel, so button i must activate only panel i.
        System.Action[] buttons = { s.ButtonControls, s.ButtonGameplay, s.ButtonGraphics };
        for (int i = 0; i < 3; i++)
        {
            buttons[i]();
            Assert.Equal(i, System.Array.FindIndex(panels, p => p.activeSelf));
            Assert.Single(panels, p => p.activeSelf);
        }
        Close();
        // A reopened screen always starts on the gameplay panel, whichever panel was last chosen.
        Open();
        Assert.Equal(new[] { false, true, false }, panels.Select(p => p.activeSelf));
    }

    [Fact]
    public void GraphicsSettingsReachTheEngine()
    {
        Launch();
        var s = Open();
        s.ChangeGraphicalQuality(2);
        s.ChangeFullscreen(false);
        // The quality level must be both stored and applied, and fullscreen off must reach both
        // Screen.fullScreen and the toggle.
        Assert.Equal((2, 2, false, false), (s.quality, QualitySettings.GetQualityLevel(), Screen.fullScreen, s.fullScreenToggle.isOn));
    }

    [Fact]
    public void ARowTakesTheNextKeyFromItsOldHolderAndKeepsIt()
    {
        Launch();
        var s = Open();
        s.ButtonControls();
        // One step after showing the controls panel lets its rows exist before one is selected.
        Host.Step();
        s.panelControls.transform.Find("keyNV").GetComponent<KeybindingButton>().Select();
        Host.Step();
        // The assign hint stays visible while the row waits for a key.
        Assert.True(s.txtAssignHint.activeSelf);
        Input.Press(KeyCode.F);
        Host.Step();
        Input.Release(KeyCode.F);
        // Two frames let the capture finish after the key is released. F was held by keyInteract,
        // which drops to Mouse6, the value that is shown as Not Assigned.
        Host.Run(2);
        Assert.Equal((KeyCode.F, KeyCode.Mouse6), (s.keyNV, s.keyInteract));
        Assert.Equal(("F", "Not Assigned"), (Row("keyNV"), Row("keyInteract")));
        Assert.False(s.txtAssignHint.activeSelf);
        s.panelControls.transform.Find("keyNV").GetComponent<KeybindingButton>().Select();
        Input.Press(KeyCode.R);
        Host.Step();
        Input.Release(KeyCode.R);
        Host.Run(2);
        // The second binding takes R from keyReload in the same way, and keyReload is likewise
        // left at Mouse6.
        Assert.Equal((KeyCode.R, KeyCode.Mouse6), (s.keyNV, s.keyReload));
        Assert.Equal("Not Assigned", Row("keyReload"));
        Close();

        Launch();
        s = Open();
        // After a relaunch, both the new binding and the two cleared rows must load as saved.
        Assert.Equal((KeyCode.R, KeyCode.Mouse6, KeyCode.Mouse6), (s.keyNV, s.keyInteract, s.keyReload));
    }

    [Fact]
    public void MouseButtonsAndShiftBindAndReadByTheirNames()
    {
        Launch();
        var s = Open();
        s.ButtonControls();
        Host.Run(2);
        // Selects a row, then presses and releases one key and waits two frames, as the manual
        // sequence above does.
        void Bind(string row, KeyCode key)
        {
            s.panelControls.transform.Find(row).GetComponent<KeybindingButton>().Select();
            Input.Press(key);
            Host.Step();
            Input.Release(key);
            Host.Run(2);
        }
        // Mouse buttons are displayed by readable names rather than by their KeyCode names.
        Assert.Equal(("Mouse Left", "Mouse Right"), (Row("keyFire"), Row("keyAim")));
        Bind("keyNV", KeyCode.Mouse1);
        Assert.Equal((KeyCode.Mouse1, KeyCode.Mouse6), (s.keyNV, s.keyAim));
        Assert.Equal(("Mouse Right", "Not Assigned"), (Row("keyNV"), Row("keyAim")));
        Bind("keyAim", KeyCode.Mouse2);
        Assert.Equal("Mouse Middle", Row("keyAim"));
        Bind("keyJump", KeyCode.RightShift);
        // Right Shift is stored as LeftShift, so either shift key binds to the same value.
        Assert.Equal(KeyCode.LeftShift, s.keyJump);
        Close();
        // Bindings are saved as the integer KeyCode under a per-row tag in Settings.txt, read here
        // through ES2.
        Assert.Equal((int)KeyCode.Mouse2, ES2.Load<int>("Settings.txt?tag=keyAim"));
    }

    [Fact]
    public void ThePlayerGetsTheSettingsWhenTheScreenCloses()
    {
        Launch();
        var s = Open();
        s.ChangeGrassDistance(60);
        var terrain = TerrainControl.code.GetComponent<Terrain>();
        // While the screen is still open, the new grass distance has not yet reached the terrain.
        Assert.NotEqual(s.grassDistance, terrain.detailObjectDistance);
        new GameObject("Player", typeof(Player));
        // A Player object must exist before the screen is deactivated; the terrain is then
        // expected to be updated during deactivation itself, with no frame step.
        s.gameObject.SetActive(false);
        Assert.Equal(s.grassDistance, terrain.detailObjectDistance);
    }

    [Fact]
    public void EachInstructionButtonShowsItsPageInTheChosenLanguage()
    {
        Launch();
        var ui = UIInstruction.code;
        ui.gameObject.SetActive(true);
        Host.Step();
        string[] Lines() => ui.holder.Cast<Transform>().Select(t => t.GetComponent<Text>().text).ToArray();
        // The instruction screen opens on the World page, whose holder lines read as the page name
        // followed by 1 and 2.
        Assert.Equal(new[] { "panelWorld 1", "panelWorld 2" }, Lines());
        GameObject[] pages = { ui.panelGeneral, ui.panelCombat, ui.panelStrategy, ui.panelWorld, ui.panelHints, ui.panelParty };
        System.Action[] buttons = { ui.ButtonGeneral, ui.ButtonCombat, ui.ButtonStrategy, ui.ButtonWorld, ui.ButtonHints, ui.ButtonParty };
        for (int i = 0; i < pages.Length; i++)
        {
            buttons[i]();
            Host.Step();
            // Each button must leave exactly its own page active and refill the holder from that
            // page.
            Assert.Equal(new[] { pages[i] }, pages.Where(p => p.activeSelf));
            Assert.Equal(new[] { pages[i].name + " 1", pages[i].name + " 2" }, Lines());
        }
        // The language is switched through the settings singleton, and the next instruction page
        // must be filled in that language.
        UISettings.code.ChangeLanguage(1);
        ui.ButtonCombat();
        Host.Step();
        Assert.Equal(new[] { "panelCombat 一", "panelCombat 二" }, Lines());
    }
}
