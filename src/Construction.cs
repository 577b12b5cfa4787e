/*
 * Holds a building's stat values and derives its price from them in GetCost.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.UI;
using UnityScript.Lang;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;

[System.Serializable]
public class Construction : MonoBehaviour
{
	public int cost;

	public int prosperity;

	public int security;

	public int loyalty;

	public int storage;

	public int garrison;

	public Transform squad;

	public Texture2D icon;

	public int GetCost()
	{
		// Example: prosperity 2, security 1, loyalty 5, storage 10 gives 2000+500+50+800=3350; an
		// assigned squad adds three times its own cost.
		cost =  1000*prosperity + 500*security + 10*loyalty + storage*80;
		if ((bool) squad)
		{
			cost += ((Squad) squad.GetComponent(typeof(Squad))).GetCost()*3;
		}
		return cost;
	}

	public void Main()
	{
	}
}
