/*
 * Holds the seven Text references for a squad's name, cost and stats; Start and Main do nothing.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class SquadDetailBar : MonoBehaviour
{
	public Text squadname;

	public Text cost;

	public Text marksmanship;

	public Text health;

	public Text attack;

	public Text sight;

	public Text speed;

	public SquadDetailBar()
	{
	}

	public virtual void Start()
	{
	}

	public virtual void Main()
	{
	}
}
