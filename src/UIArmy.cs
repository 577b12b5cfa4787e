/*
 * An empty component whose only member, Main, does nothing.
 */
using Boo.Lang.Runtime;
using UnityEngine;
using System;

[Serializable]
public class UIArmy : MonoBehaviour {
	public virtual   void  Main() {}
} // class UIArmy
