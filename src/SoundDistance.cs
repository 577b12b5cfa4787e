/*
 * Plays a clip after a delay and with a high-pass filter, both scaled by the clip's distance from
 * the player.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class SoundDistance : MonoBehaviour {

	public AudioClip clip;
	
	public float minPitch;
	public float maxPitch;
	
	public void Start () {
		if (clip) {
			StartCoroutine(Play(clip));
		}
		GetComponent<AudioHighPassFilter>().cutoffFrequency = 0;
	}
	
	public IEnumerator Play (AudioClip snd) {
		if (Player.code) {
			var dist = Vector3.Distance(Player.code.transform.position, transform.position);
			// The wait is distance/250 seconds, so 500 units away waits 2 seconds; nothing plays
			// when Player.code is unset.
			yield return new WaitForSeconds(dist / 250);
			AudioHighPassFilter filter = GetComponent<AudioHighPassFilter>();
			// The cutoff rises 12 per unit beyond 50, so 100 units gives 600.
			filter.cutoffFrequency = (dist-50) * 12;
			if (filter.cutoffFrequency >= 0) {
				filter.enabled = true;
			} else {
				filter.enabled = false;
			}
			GetComponent<AudioSource>().clip = snd;
			GetComponent<AudioSource>().Play();
		}
	}

}
