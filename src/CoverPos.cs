/*
 * Component with only an empty Main method, so it carries no data and adds no behaviour.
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
public class CoverPos : MonoBehaviour
{
	public void Main()
	{
	}
}
