/*
 * Fades a full-screen Image's alpha: Awake makes it opaque, and after a 0.2-second wait each fixed
 * step moves alpha by 0.01 toward 1 if toBlack is set, otherwise toward 0. ToBlack changes the
 * direction after a delay. The txt object is shown only while alpha is above 0.9.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityScript.Lang;

[System.Serializable]
public class Fader : MonoBehaviour
{
	[System.NonSerialized]
	public static Fader code;

	public Image img;
	public bool isActive;
	public bool toBlack;
	public GameObject txt;

	public new void Awake()
	{
		// The first instance becomes the shared Fader.code, and later instances are not
		// registered.
		if (!code) {
			code = this;
		}
		this.img = (Image)base.GetComponent(typeof(Image));
		Color color = this.img.color;
		color.a = 1;
		this.img.color = color;
		this.isActive = false;
		base.StartCoroutine(Initiate());
	}

	public new IEnumerator Initiate()
	{
		yield return new WaitForSeconds(0.2f);
		this.isActive = true;
	}

	public new IEnumerator ToBlack(bool stats, float delay)
	{
		yield return new WaitForSeconds(delay);
		this.toBlack = stats;
	}

	public new void FixedUpdate()
	{
		if (this.isActive) {
			if (this.toBlack) {
				// A full fade takes 100 fixed steps, for example from alpha 1 down to 0.
				if (this.img.color.a < 1) {
					Color color = this.img.color;
					color.a = this.img.color.a + 0.01f;
					this.img.color = color;
				}
			}
			else {
				if (this.img.color.a > 0) {
					Color color = this.img.color;
					color.a = this.img.color.a - 0.01f;
					this.img.color = color;
				}
			}
			
			if (this.img.color.a > 0.9f) {
				this.txt.SetActive(true);
			}
			else {
				this.txt.SetActive(false);
			}
		}                   
	}

	public new void Main()
	{
	}
}
