/*
 * Click handler that sends this object's RawImage texture, cast to Texture2D, to
 * UIGovernment.code.FlagButtonClicked.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityScript.Lang;

[System.Serializable]
public class FlagButton : MonoBehaviour
{
	public new void FlagButtonClicked() => UIGovernment.code.FlagButtonClicked((Texture2D)((RawImage)GetComponent(typeof(RawImage))).texture);

	public new void Main()
	{
	}
}
