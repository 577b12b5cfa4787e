/*
 * Randomizes the object's start with a random local Y angle and a world-space offset on each axis
 * drawn from its ranges.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class RandomTransform : MonoBehaviour
{
 public Range randomX;
 public Range randomY;
 public Range randomZ;
 public virtual void Start()
 {
  // Integer Random.Range gives whole degrees from 0 to 359.
  int randomYr = Random.Range(0, 360);
  transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, randomYr, transform.localEulerAngles.z);
  // Offsets add to the placed position; for example, a range of -2 to 2 shifts it up to two units.
  transform.position = new Vector3(transform.position.x + Random.Range(randomX.min, randomX.max), transform.position.y, transform.position.z);
  transform.position = new Vector3(transform.position.x, transform.position.y + Random.Range(randomY.min, randomY.max), transform.position.z);
  transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z + Random.Range(randomZ.min, randomZ.max));
 }
}
