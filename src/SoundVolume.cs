/*
 * Ties an AudioSource's volume to the SFX or radio setting in UISettings.code, times a per-object
 * multiplier, and rechecks it every second.
 */
using UnityEngine;

[System.Serializable]
public class SoundVolume : MonoBehaviour {

	public bool isSFX;
	public bool isRadio;
	public AudioSource audioSource;
	public float multiplier;
	
	public bool controlledByScript;

	public void Start () {
		// Undefined volume
		if (multiplier == 0) {
			multiplier = 1.0f;
		}
		// Add the audiosource
		if (!audioSource) {
			if (GetComponent<AudioSource>()) {
				audioSource = GetComponent<AudioSource>();
			}
		}
		// Set the values
		if (UISettings.code) {
			CS();
		}
		InvokeRepeating("CS", 1, 1);
	}
	
	public void CS () {
		if (UISettings.code) {
			if (!controlledByScript) {
				// A source marked neither SFX nor radio is left untouched.
				if (isSFX) {
					audioSource.volume = UISettings.code.sfxVolume * multiplier;
				} else if (isRadio) {
					audioSource.volume = UISettings.code.radioVolume * multiplier;
				}
			} else {
				// When a script drives the volume, the setting acts only as a ceiling. For
				// example, sfxVolume 0.8 with multiplier 0.5 caps the volume at 0.4 but leaves 0.2
				// as it is.
				if (isSFX) {
					if (audioSource.volume > UISettings.code.sfxVolume * multiplier) {
						audioSource.volume = UISettings.code.sfxVolume * multiplier;
					}
				} else if (isRadio) {
					if (audioSource.volume > UISettings.code.radioVolume * multiplier) {
						audioSource.volume = UISettings.code.radioVolume * multiplier;
					}
				}
			}
		}
	}

}
