/*
 * Keeps a single UINotice: later instances destroy their own object. The kept one hides itself a
 * frame after Awake until ShowNotice enables it.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class UINotice : MonoBehaviour
{
    [System.NonSerialized]
    public static UINotice code;

    public void Awake()
    {
        if (!code)
        {
            code = this;
            StartCoroutine(Initiate());
        }
        else
            Destroy(gameObject);
    }

    public IEnumerator Initiate()
    {
        // The object stays active through its first frame before it is hidden.
        yield return null;
        gameObject.SetActive(false);
    }

    public void ShowNotice()
    {
        gameObject.SetActive(true);
    }

    public void OnEnable()
    {
        if (RM.code)
            Cursor.SetCursor(RM.code.cursorNormal, Vector2.zero, CursorMode.Auto);
    }
}
