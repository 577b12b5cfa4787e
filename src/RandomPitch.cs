/*
 * Plays this object's AudioSource once at start with a pitch drawn between min and max, 0.8 to 1
 * by default.
 */
using UnityEngine;

[System.Serializable]
public class RandomPitch : MonoBehaviour
{
 public float min;
 public float max;
 public RandomPitch()
 {
  min = .8f;
  max = 1f;
 }
 public virtual void Start()
 {
  (GetComponent(typeof(AudioSource)) as AudioSource).pitch = Random.Range(min, max);
  (GetComponent(typeof(AudioSource)) as AudioSource).Play();
 }
}
