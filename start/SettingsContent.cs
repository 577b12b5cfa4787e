// The settings, key binding and instruction screens' own content: a localized label on the menu and
// on the settings screen, a binding row (named after its key field) for each action that the jobs
// rebind, and a group of lines on each instruction page.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void Localized(string name, Transform parent, params string[] texts)
    {
        var go = Obj(name, parent, typeof(Text), typeof(LocalizationText));
        go.GetComponent<Text>().text = texts[0];
        go.GetComponent<LocalizationText>().texts = texts;
    }

    static partial void SettingsContent(Transform core)
    {
        var canvas = core.Find("Canvas");
        Localized("New Game", canvas.Find("UIDesktop"), "New Game", "新游戏");
        var settings = canvas.Find("UISettings").GetComponent<UISettings>();
        Localized("Title", settings.transform, "Settings", "设置");
        foreach (var key in new[] { "keyNV", "keyInteract", "keyFire", "keyAim", "keyJump", "keyReload" })
            Obj(key, settings.panelControls.transform, typeof(KeybindingButton));

        var instruction = canvas.Find("UIInstruction").GetComponent<UIInstruction>();
        foreach (var page in new[] { instruction.panelGeneral, instruction.panelCombat, instruction.panelStrategy,
            instruction.panelWorld, instruction.panelHints, instruction.panelParty })
        {
            var group = page.AddComponent<InstructionGroup>();
            group.instructionsEN = new[] { page.name + " 1", page.name + " 2" };
            group.instructionsCN = new[] { page.name + " 一", page.name + " 二" };
        }
    }
}
