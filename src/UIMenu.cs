/*
 * Keeps the first UIMenu instance in the static code field and deactivates its object one frame
 * after Awake, so the menu starts hidden.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class UIMenu : MonoBehaviour
{
    [System.NonSerialized]
    public static UIMenu code;

    public void Awake()
    {
        if (!code)
        {
            code = this;
            StartCoroutine(Initiate());
        }
    }

    public IEnumerator Initiate()
    {
        yield return null;
        gameObject.SetActive(false);
    }
}
