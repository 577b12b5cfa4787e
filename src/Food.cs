/*
 * Data-only component marking an object as food with a morale bonus.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class Food : MonoBehaviour
{
	public bool isFood;
	public int moraleBuff;
	public new void Main()
	{
	}
}
