/*
 * Menu button that shows a hover visual and plays a sound on pointer enter, and each physics step
 * eases its uniform scale toward 110% of its starting size while hovered, or back otherwise.
 */
using UnityEngine;

[System.Serializable]
public class DesktopButton : MonoBehaviour {

	public bool hover;
	public GameObject hoverVisual;
	/// <summary>
	/// X scale at start, which the hover targets use on all three axes.
	/// </summary>
	public float originalScale;

	public void Start() {
		originalScale = transform.localScale.x;
		hoverVisual.SetActive(false);
	}

	public void PointerEnter () {
		hover = true;
		hoverVisual.SetActive(true);
		((AudioSource) RM.code.GetComponent(typeof(AudioSource))).PlayOneShot(RM.code.sndPointerEnter);
	}

	public void PointerExit () {
		hover = false;
		hoverVisual.SetActive(false);
	}

	public  void FixedUpdate () {
		if(hover)
			transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(originalScale*1.1f, originalScale*1.1f, originalScale*1.1f), Time.deltaTime*12);
		else
			transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(originalScale, originalScale, originalScale), Time.deltaTime*12);
	}

	public void Clicked () {

	}

	public void Main() {

	}

}
