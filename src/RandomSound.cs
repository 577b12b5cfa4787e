/*
 * On every enable, plays one random clip from audioClip, using this object's AudioSource when none
 * is assigned.
 */
using UnityEngine;

[System.Serializable]
public class RandomSound : MonoBehaviour
{
 public AudioClip[] audioClip;
 public AudioSource audioSource;
 public virtual void OnEnable()
 {
  if(!audioSource)audioSource = GetComponent(typeof(AudioSource)) as AudioSource;
  
  int randomSound = Random.Range(0, audioClip.Length);
  audioSource.clip = audioClip[randomSound];
  audioSource.Play();
 }
}
