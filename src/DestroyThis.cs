/*
 * Each enable schedules deactivating or destroying this object after time seconds.
 */
using UnityEngine;

[System.Serializable]
public class DestroyThis : MonoBehaviour
{
 public bool disable;
 public float time;
 public float decaySpeed;
 public float chance;

 public virtual void OnEnable()
 {
  Do();
 }
 public virtual void Do()
 {
  // With chance 0.25, about three in four enables return here, while zero skips the roll.
  if(chance != 0)if(Random.Range(0f, 1f) > chance)return;
  
  CancelInvoke("Destroy");
  Invoke("Destroy", time);
 }
 public virtual void Destroy()
 {
  if(disable)
   gameObject.SetActive(false);
  else
   Destroy(gameObject);
 }
}
