/*
 * Keeps the first UIMission in the static code field, hides its object in Start, and shows it
 * again through ShowMission.
 */
using UnityEngine;

[System.Serializable]
public class UIMission : MonoBehaviour
{
    [System.NonSerialized]
    public static UIMission code;
    public UnityEngine.UI.Text title;

    public void Awake()
    {
        if (!code)
            code = this;
    }

    public void Start()
    {
        gameObject.SetActive(false);
    }

    public void OnEnable()
    {
        // Each enable resets the cursor, but only once RM.code is set.
        if (RM.code)
            Cursor.SetCursor(RM.code.cursorNormal, Vector2.zero, CursorMode.Auto);
    }

    public void ShowMission()
    {
        gameObject.SetActive(true);
    }
}
