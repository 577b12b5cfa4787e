/*
 * Shows, on a settings-screen button, the key currently bound to one action, and passes clicks on
 * it to UISettings.code. Start registers the button's transform in UISettings.code.keyButtons, and
 * Select hands that same transform to SelectKeybingding. Each time the object is enabled, Refresh
 * waits one frame, reads the UISettings.code field whose name equals the GameObject's name, and
 * writes its ToString() text into txt. It then rewrites a few mouse-button names into readable red
 * labels. The GameObject name is the only link between a button and its binding, so renaming an
 * object leaves its label unchanged without any error.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

[System.Serializable]
public class KeybindingButton : MonoBehaviour
{
    /// <summary>
    /// Label that Refresh overwrites. It must be assigned in the Inspector, because once
    /// UISettings.code exists Refresh writes txt.text and txt.color with no null check.
    /// </summary>
    public Text txt;

    /// <summary>
    /// Unity creates MonoBehaviours itself, so set-up belongs in Start and OnEnable rather than in
    /// this constructor.
    /// </summary>
    public KeybindingButton ()
    {
    }

    /// <summary>
    /// Start runs once, on the first frame the object is active, so the button is registered once
    /// even though OnEnable may fire many times. Unlike Refresh, it does not test UISettings.code,
    /// so that object must already be set when the first button starts.
    /// </summary>
    public virtual void Start ()
    {
        UISettings.code.keyButtons.AddItem(this.transform);
    }

    /// <summary>
    /// Sends this button's transform to SelectKeybingding. The object's name, which Refresh also
    /// relies on, travels with that transform.
    /// </summary>
    public virtual void Select ()
    {
        UISettings.code.SelectKeybingding(this.transform);
    }

    public virtual void UnSelect ()
    {
    }

    /// <summary>
    /// OnEnable fires on every activation, not only the first. Reopening the panel therefore
    /// re-reads every binding and shows changes made while it was hidden.
    /// </summary>
    public virtual void OnEnable ()
    {
        // Refresh runs as a coroutine rather than as a direct call so that it can put off its work
        // by one frame.
        StartCoroutine(Refresh());
    }

    /// <summary>
    /// Resolves this button's binding by object name and formats it. Its only inputs are that name,
    /// the fields of UISettings.code, and the current txt.text, which the mouse-name rewrite at the
    /// end reads back. Because this class starts Refresh only from OnEnable, a binding changed
    /// later is not shown until the object is enabled again.
    /// </summary>
    public virtual IEnumerator Refresh ()
    {
        // Resumes after one frame, so components enabled in the same frame, such as the one that
        // sets UISettings.code, get to run their start-up first.
        yield return null;
        // Unity's bool conversion is false when UISettings.code is unset or destroyed. In that
        // case neither the text nor the colour changes.
        if ((bool)UISettings.code)
        {
            // The GameObject name is the lookup key and must equal one of the literals below
            // exactly, case included. With no match, txt.text keeps whatever it held, and that old
            // text still goes through the colour and mouse-name steps after the chain.
            string NAME = this.transform.name;
            // The chain compares the name against 39 distinct literals one after another and stops
            // at the first match. Their order only affects how many comparisons run: one for
            // keyNV, and all 39 for keySquad7 or for an unmatched name.
            if (NAME == "keyNV")
            {
                // Each branch copies the ToString() text of the same-named UISettings.code field.
                // A field and its button object must therefore carry the same name for the label
                // to show that field.
                txt.text = UISettings.code.keyNV.ToString();
            }
            else
            {
                // Second comparison. If keyInteract prints as "Mouse0", the steps after the chain
                // turn the label into "Mouse Left" in red.
                if (NAME == "keyInteract")
                {
                    txt.text = UISettings.code.keyInteract.ToString();
                }
                else
                {
                    // keyCrouch and keyProne are separate fields feeding separate buttons. Nothing
                    // here compares one binding with another, so two buttons can show the same
                    // key.
                    if (NAME == "keyCrouch")
                    {
                        txt.text = UISettings.code.keyCrouch.ToString();
                    }
                    else
                    {
                        // Fourth comparison. A name that differs only in case, such as "KeyProne",
                        // matches nothing and keeps its old text.
                        if (NAME == "keyProne")
                        {
                            txt.text = UISettings.code.keyProne.ToString();
                        }
                        else
                        {
                            // If keyRun prints as anything other than the four mouse names handled
                            // below, its text passes through unchanged and is shown in black.
                            if (NAME == "keyRun")
                            {
                                txt.text = UISettings.code.keyRun.ToString();
                            }
                            else
                            {
                                // Sixth comparison. If keyJump prints as "Mouse6", the label reads
                                // "Not Assigned" in red.
                                if (NAME == "keyJump")
                                {
                                    txt.text = UISettings.code.keyJump.ToString();
                                }
                                else
                                {
                                    // Each draw branch reads only its own field. A further binding
                                    // needs both a new field on UISettings and a new branch here;
                                    // otherwise its button keeps the text authored in the scene.
                                    if (NAME == "keyDrawPistol")
                                    {
                                        txt.text = UISettings.code.keyDrawPistol.ToString();
                                    }
                                    else
                                    {
                                        // Eighth comparison. If keyDrawRifle prints as "Mouse1",
                                        // the label becomes "Mouse Right" in red.
                                        if (NAME == "keyDrawRifle")
                                        {
                                            txt.text = UISettings.code.keyDrawRifle.ToString();
                                        }
                                        else
                                        {
                                            // Ninth comparison, and the last of the three draw
                                            // bindings.
                                            if (NAME == "keyDrawLauncher")
                                            {
                                                txt.text = UISettings.code.keyDrawLauncher.ToString();
                                            }
                                            else
                                            {
                                                // If keyReload prints as "Mouse2", the label becomes
                                                // "Mouse Middle" in red.
                                                if (NAME == "keyReload")
                                                {
                                                    txt.text = UISettings.code.keyReload.ToString();
                                                }
                                                else
                                                {
                                                    // Eleventh comparison. The branch assigns txt.text
                                                    // even when the text is the same as before, so the
                                                    // colour steps below always run on the current text.
                                                    if (NAME == "keyGrenade")
                                                    {
                                                        txt.text = UISettings.code.keyGrenade.ToString();
                                                    }
                                                    else
                                                    {
                                                        // Twelfth comparison. The button object must be
                                                        // named exactly "keyHolster".
                                                        if (NAME == "keyHolster")
                                                        {
                                                            txt.text = UISettings.code.keyHolster.ToString();
                                                        }
                                                        else
                                                        {
                                                            // keyFireMode is tested before keyFire. Since the
                                                            // test is exact equality rather than a prefix match,
                                                            // neither name can match the other's button.
                                                            if (NAME == "keyFireMode")
                                                            {
                                                                txt.text = UISettings.code.keyFireMode.ToString();
                                                            }
                                                            else
                                                            {
                                                                // Fourteenth comparison. If keyMap prints as
                                                                // "Mouse0", the label reads "Mouse Left" in red.
                                                                if (NAME == "keyMap")
                                                                {
                                                                    txt.text = UISettings.code.keyMap.ToString();
                                                                }
                                                                else
                                                                {
                                                                    // Fifteenth comparison. Any text other than the four
                                                                    // mouse names is shown in black.
                                                                    if (NAME == "keyInventory")
                                                                    {
                                                                        txt.text = UISettings.code.keyInventory.ToString();
                                                                    }
                                                                    else
                                                                    {
                                                                        // Sixteenth comparison. keyDatapad is used as it
                                                                        // stands, as both the object name and the field
                                                                        // name.
                                                                        if (NAME == "keyDatapad")
                                                                        {
                                                                            txt.text = UISettings.code.keyDatapad.ToString();
                                                                        }
                                                                        else
                                                                        {
                                                                            // Seventeenth comparison. If keyParty prints as
                                                                            // "Mouse6", the label reads "Not Assigned" in red.
                                                                            if (NAME == "keyParty")
                                                                            {
                                                                                txt.text = UISettings.code.keyParty.ToString();
                                                                            }
                                                                            else
                                                                            {
                                                                                // Eighteenth comparison. The name is read from the
                                                                                // transform, which is the GameObject's name.
                                                                                if (NAME == "keyPrisoners")
                                                                                {
                                                                                    txt.text = UISettings.code.keyPrisoners.ToString();
                                                                                }
                                                                                else
                                                                                {
                                                                                    // Nineteenth comparison. If keyHideUI prints as
                                                                                    // "Mouse2", the label becomes "Mouse Middle" in red.
                                                                                    if (NAME == "keyHideUI")
                                                                                    {
                                                                                        txt.text = UISettings.code.keyHideUI.ToString();
                                                                                    }
                                                                                    else
                                                                                    {
                                                                                        // Twentieth comparison, at the halfway point of the
                                                                                        // chain.
                                                                                        if (NAME == "keyCharacter")
                                                                                        {
                                                                                            txt.text = UISettings.code.keyCharacter.ToString();
                                                                                        }
                                                                                        else
                                                                                        {
                                                                                            // keyBack, keyForward, keyLeft and keyRight are
                                                                                            // tested one after another. Any of them that prints
                                                                                            // as "Mouse6" shows "Not Assigned" in red.
                                                                                            if (NAME == "keyBack")
                                                                                            {
                                                                                                txt.text = UISettings.code.keyBack.ToString();
                                                                                            }
                                                                                            else
                                                                                            {
                                                                                                // Twenty-second comparison. If keyForward prints as
                                                                                                // "Mouse1", the label becomes "Mouse Right" in red.
                                                                                                if (NAME == "keyForward")
                                                                                                {
                                                                                                    txt.text = UISettings.code.keyForward.ToString();
                                                                                                }
                                                                                                else
                                                                                                {
                                                                                                    // An object named "keyLeft" matches here and never
                                                                                                    // reaches keyLeanLeft, because the test is exact
                                                                                                    // equality.
                                                                                                    if (NAME == "keyLeft")
                                                                                                    {
                                                                                                        txt.text = UISettings.code.keyLeft.ToString();
                                                                                                    }
                                                                                                    else
                                                                                                    {
                                                                                                        // Twenty-fourth comparison. Only an exact "keyRight"
                                                                                                        // matches; "keyLeanRight" falls through to its own
                                                                                                        // branch two tests later.
                                                                                                        if (NAME == "keyRight")
                                                                                                        {
                                                                                                            txt.text = UISettings.code.keyRight.ToString();
                                                                                                        }
                                                                                                        else
                                                                                                        {
                                                                                                            // Twenty-fifth comparison. keyLeanLeft is told apart
                                                                                                            // from keyLeft only by exact equality.
                                                                                                            if (NAME == "keyLeanLeft")
                                                                                                            {
                                                                                                                txt.text = UISettings.code.keyLeanLeft.ToString();
                                                                                                            }
                                                                                                            else
                                                                                                            {
                                                                                                                // Twenty-sixth comparison. If keyLeanRight prints as
                                                                                                                // "Mouse0", the label reads "Mouse Left" in red.
                                                                                                                if (NAME == "keyLeanRight")
                                                                                                                {
                                                                                                                    txt.text = UISettings.code.keyLeanRight.ToString();
                                                                                                                }
                                                                                                                else
                                                                                                                {
                                                                                                                    // keyQuickSave and keyQuickLoad are separate fields,
                                                                                                                    // each shown on its own button.
                                                                                                                    if (NAME == "keyQuickSave")
                                                                                                                    {
                                                                                                                        txt.text = UISettings.code.keyQuickSave.ToString();
                                                                                                                    }
                                                                                                                    else
                                                                                                                    {
                                                                                                                        // Twenty-eighth comparison. If keyQuickLoad prints
                                                                                                                        // as "Mouse6", the label reads "Not Assigned" in
                                                                                                                        // red.
                                                                                                                        if (NAME == "keyQuickLoad")
                                                                                                                        {
                                                                                                                            txt.text = UISettings.code.keyQuickLoad.ToString();
                                                                                                                        }
                                                                                                                        else
                                                                                                                        {
                                                                                                                            // Twenty-ninth comparison. Any text other than the
                                                                                                                            // four mouse names is shown in black.
                                                                                                                            if (NAME == "keyMedkit")
                                                                                                                            {
                                                                                                                                txt.text = UISettings.code.keyMedkit.ToString();
                                                                                                                            }
                                                                                                                            else
                                                                                                                            {
                                                                                                                                // Thirtieth comparison. If keyBinocular prints as
                                                                                                                                // "Mouse2", the label becomes "Mouse Middle" in red.
                                                                                                                                if (NAME == "keyBinocular")
                                                                                                                                {
                                                                                                                                    txt.text = UISettings.code.keyBinocular.ToString();
                                                                                                                                }
                                                                                                                                else
                                                                                                                                {
                                                                                                                                    // keyFire is reached only after keyFireMode has
                                                                                                                                    // failed, and exact equality keeps the two apart.
                                                                                                                                    if (NAME == "keyFire")
                                                                                                                                    {
                                                                                                                                        txt.text = UISettings.code.keyFire.ToString();
                                                                                                                                    }
                                                                                                                                    else
                                                                                                                                    {
                                                                                                                                        // Thirty-second comparison. If keyAim prints as
                                                                                                                                        // "Mouse1", the label becomes "Mouse Right" in red.
                                                                                                                                        if (NAME == "keyAim")
                                                                                                                                        {
                                                                                                                                            txt.text = UISettings.code.keyAim.ToString();
                                                                                                                                        }
                                                                                                                                        else
                                                                                                                                        {
                                                                                                                                            // Seven numbered squad bindings follow, and the
                                                                                                                                            // number is part of each literal. A button named
                                                                                                                                            // "keySquad8" matches nothing and keeps its text.
                                                                                                                                            if (NAME == "keySquad1")
                                                                                                                                            {
                                                                                                                                                txt.text = UISettings.code.keySquad1.ToString();
                                                                                                                                            }
                                                                                                                                            else
                                                                                                                                            {
                                                                                                                                                // Thirty-fourth comparison. If keySquad2 prints as
                                                                                                                                                // "Mouse0", the label reads "Mouse Left" in red.
                                                                                                                                                if (NAME == "keySquad2")
                                                                                                                                                {
                                                                                                                                                    txt.text = UISettings.code.keySquad2.ToString();
                                                                                                                                                }
                                                                                                                                                else
                                                                                                                                                {
                                                                                                                                                    // Thirty-fifth comparison. The name must carry no
                                                                                                                                                    // spaces or suffixes; for example, "keySquad3 (1)"
                                                                                                                                                    // matches nothing.
                                                                                                                                                    if (NAME == "keySquad3")
                                                                                                                                                    {
                                                                                                                                                        txt.text = UISettings.code.keySquad3.ToString();
                                                                                                                                                    }
                                                                                                                                                    else
                                                                                                                                                    {
                                                                                                                                                        // Thirty-sixth comparison. If keySquad4 prints as
                                                                                                                                                        // "Mouse6", the label reads "Not Assigned" in red.
                                                                                                                                                        if (NAME == "keySquad4")
                                                                                                                                                        {
                                                                                                                                                            txt.text = UISettings.code.keySquad4.ToString();
                                                                                                                                                        }
                                                                                                                                                        else
                                                                                                                                                        {
                                                                                                                                                            // Thirty-seventh comparison. Any text other than the
                                                                                                                                                            // four mouse names is shown in black.
                                                                                                                                                            if (NAME == "keySquad5")
                                                                                                                                                            {
                                                                                                                                                                txt.text = UISettings.code.keySquad5.ToString();
                                                                                                                                                            }
                                                                                                                                                            else
                                                                                                                                                            {
                                                                                                                                                                // Thirty-eighth comparison. If keySquad6 prints as
                                                                                                                                                                // "Mouse2", the label becomes "Mouse Middle" in red.
                                                                                                                                                                if (NAME == "keySquad6")
                                                                                                                                                                {
                                                                                                                                                                    txt.text = UISettings.code.keySquad6.ToString();
                                                                                                                                                                }
                                                                                                                                                                else
                                                                                                                                                                {
                                                                                                                                                                    // This is the last test, reached after 39
                                                                                                                                                                    // comparisons. A name that fails it too leaves
                                                                                                                                                                    // txt.text untouched.
                                                                                                                                                                    if (NAME == "keySquad7")
                                                                                                                                                                    {
                                                                                                                                                                        txt.text = UISettings.code.keySquad7.ToString();
                                                                                                                                                                    }
                                                                                                                                                                }
                                                                                                                                                            }
                                                                                                                                                        }
                                                                                                                                                    }
                                                                                                                                                }
                                                                                                                                            }
                                                                                                                                        }
                                                                                                                                    }
                                                                                                                                }
                                                                                                                            }
                                                                                                                        }
                                                                                                                    }
                                                                                                                }
                                                                                                            }
                                                                                                        }
                                                                                                    }
                                                                                                }
                                                                                            }
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // The colour is reset to black before the mouse checks. A label that was red from an
            // earlier mouse binding therefore turns black when the binding is now something else,
            // and the checks below turn it red again where needed.
            txt.color = Color.black;
            // Only "Mouse0", "Mouse1" and "Mouse2" get readable names here. Other mouse texts such
            // as "Mouse3" are left as printed and stay black; "Mouse6" is handled separately
            // below.
            if (txt.text == "Mouse0")
            {
                // For example, a binding that prints as "Mouse0" ends up as "Mouse Left" in red.
                txt.text = "Mouse Left";
                txt.color = Color.red;
            }
            else
            {
                if (txt.text == "Mouse1")
                {
                    // For example, a binding that prints as "Mouse1" ends up as "Mouse Right" in
                    // red.
                    txt.text = "Mouse Right";
                    txt.color = Color.red;
                }
                else
                {
                    if (txt.text == "Mouse2")
                    {
                        // For example, a binding that prints as "Mouse2" ends up as "Mouse Middle"
                        // in red.
                        txt.text = "Mouse Middle";
                        txt.color = Color.red;
                    }
                }
            }
            // This test stands apart from the chain above but cannot clash with it. After that
            // chain the text is either one of the three readable names or unchanged, so only an
            // original "Mouse6" reaches this branch.
            if (txt.text == "Mouse6")
            {
                // The code shows "Not Assigned" in red for a binding whose text is "Mouse6". For
                // this label to appear, a binding meant to be empty must hold that value.
                txt.text = "Not Assigned";
                txt.color = Color.red;
            }
        }
    }

    public virtual void Main ()
    {
    }
}
