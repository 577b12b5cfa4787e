/*
 * Gives the object a random local Z angle and then a random Y angle from its two ranges, keeping
 * the other axes.
 */
using UnityEngine;

[System.Serializable]
public class RandomRotation : MonoBehaviour
{
 public Range rotRangeZ;
 public Range rotRangeY;
 public virtual void Start()
 {
  float randomRotZ = Random.Range(rotRangeZ.min, rotRangeZ.max);
  transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, randomRotZ);
  
  // The angles are read after the Z write, so the new Z is kept.
  float randomRotY = Random.Range(rotRangeY.min, rotRangeY.max);
  transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, randomRotY, transform.localEulerAngles.z);
 }
}
