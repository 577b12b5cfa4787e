/*
 * Tracks a stat as a ceiling max, a current cur and a temp value. Each mutator caps temp at cur,
 * and all but AddTemp keep cur at or below max.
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
public class Stats
{
	public float temp;

	public float cur;

	public float max;

	public Stats()
	{
		cur =  100;
		max =  100;
	}

	public virtual void Reset()
	{
		cur = max;
		temp = cur;
	}

	public virtual void AddMax(float points)
	{
		max += points;
		// Example: at 100/100, AddMax(-30) gives max 70 and pulls cur down to 70; max never drops
		// below zero.
		if (max < 0)
		{
			max = 0;
		}
		if (cur > max)
		{
			cur = max;
		}
		if (temp > cur)
		{
			temp = cur;
		}
	}

	public virtual void AddCur(float points)
	{
		cur += points;
		if (cur > max)
		{
			cur = max;
		}
		if (cur < 0)
		{
			cur = 0;
		}
		if (temp > cur)
		{
			temp = cur;
		}
	}

	public virtual void AddTemp(float points)
	{
		temp += points;
		if (temp > cur)
		{
			temp = cur;
		}
	}

	public virtual void SetMax(float val)
	{
		max = val;
		cur = max;
		temp = cur;
	}
}
