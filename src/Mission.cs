/*
 * Offers Initiate, which takes an army transform; its body is empty.
 */
using UnityEngine;

[System.Serializable]
public class Mission : MonoBehaviour
{
 public virtual void Initiate(Transform army)
 {
 }
}
