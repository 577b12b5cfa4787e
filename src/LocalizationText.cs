/*
 * Sets this object's Text to the entry in texts chosen by UISettings.code.language, and registers
 * the object in UISettings.code.allLocalizationTexts.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityScript.Lang;

[System.Serializable]
public class LocalizationText : MonoBehaviour
{
    public string[] texts;

    public virtual void Awake ()
    {
        if (Extensions.get_length(texts) > 0)
        {
            int index = 0;
            string[] tempTexts = texts;
            int textCount = tempTexts.Length;
            while (index < textCount)
            {
                // Empty slots are filled with the text authored on the Text component, so a
                // language without its own entry falls back to that text.
                if (tempTexts[index] == string.Empty)
                {
                    tempTexts[index] = ((Text)GetComponent(typeof(Text))).text;
                }
                index++;
            }
        }
    }

    public virtual void OnEnable ()
    {
        Localize();
        // Localizes at once and again one frame later, so the text is still set if UISettings.code
        // was not yet available at enable time.
        StartCoroutine(Initiate());
    }

    public virtual IEnumerator Initiate ()
    {
        yield return null;
        Localize();
    }

    public virtual void Localize ()
    {
        if ((bool)UISettings.code)
        {
            UISettings.code.allLocalizationTexts.AddItemDifferentObject(this.transform);
            // For example, language 2 with only two entries, or an empty entry, leaves the current
            // text as it is.
            if (Extensions.get_length(texts) > UISettings.code.language && !string.IsNullOrEmpty(texts[UISettings.code.language]))
            {
                ((Text)GetComponent(typeof(Text))).text = texts[UISettings.code.language];
            }
        }
    }

    public virtual void Main ()
    {
    }
}
