/*
 * Component holding an ammo amount and its cost per round, with no behaviour.
 */
using UnityEngine;

[System.Serializable]
public class Ammo : MonoBehaviour
{
	public float costPerRound;
	public int amount;
}
