/*
 * Component whose Start, Update and Main hooks are all empty, so attaching it adds no behaviour of
 * its own.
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
public class Coin : MonoBehaviour
{
	public void Start()
	{
	}

	public void Update()
	{
	}

	public void Main()
	{
	}
}
