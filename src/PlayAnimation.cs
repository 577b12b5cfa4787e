/*
 * On each enable, it repeatedly crossfades the named legacy Animation clip and, if actionIndex is
 * nonzero, sets the Animator's Action integer. A coroutine sets Action back to -1. The start delay
 * and repeat interval are each drawn from 0 to 0.2 seconds.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class PlayAnimation : MonoBehaviour
{
	public string anim;

	public int actionIndex;

	public virtual void OnEnable()
	{
		InvokeRepeating("Do", UnityEngine.Random.Range(0f, 0.2f), UnityEngine.Random.Range(0f, 0.2f));
	}

	public virtual void OnDisable()
	{
		// The next enable starts the repeat again.
		CancelInvoke("Do");
	}

	public virtual void Do()
	{
		if (!String.IsNullOrEmpty(anim))
		{
			((Animation)GetComponent(typeof(Animation))).CrossFade(anim);
		}
		if (actionIndex != 0)
		{
			((Animator)GetComponent(typeof(Animator))).SetInteger("Action", actionIndex);
		}
		StartCoroutine(Reset());
	}

	public virtual IEnumerator Reset()
	{
		// Setting Action back to -1 only after a one-frame wait leaves the value in place for that
		// frame.
		yield return null;
		if (actionIndex != 0)
		{
			((Animator)GetComponent(typeof(Animator))).SetInteger("Action", -1);
		}
		yield break;
	}

	public virtual void Main()
	{
	}
}
