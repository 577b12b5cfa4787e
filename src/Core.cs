/*
 * Keeps the first Core to wake as the static Core.code and preserves it across scene loads; any
 * later Core destroys its own GameObject.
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
public class Core : MonoBehaviour
{
	[NonSerialized]
	public static Core code;

	public void Awake()
	{
		if ((bool) code == false)
		{
			code = this;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(gameObject);
		}
	}

	public void Main()
	{
	}
}
