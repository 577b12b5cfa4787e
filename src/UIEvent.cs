/*
 * Popup that shows an event's text and picture. It registers as UIEvent.code and hides itself in
 * Awake, so ShowEvent is what opens it and fills both fields.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class UIEvent : MonoBehaviour 
{
	static public UIEvent code;
	public Text		text;
	public RawImage picture;
	
	public void Awake()
	{
		if (!code)
		{
			code = this;
			this.gameObject.SetActive(false);
		}
	}
	
	public void OnEnable()
	{
		if (RM.code)
			Cursor.SetCursor(RM.code.cursorNormal, Vector2.zero, CursorMode.Auto);
	}

	public void OnDisable()
	{
	}

	public void ShowEvent(string _text, Texture texture)
	{
		this.gameObject.SetActive(true);
		text.text		= _text;
		picture.texture	= texture;
	}
}
