/*
 * Keeps one Mainframe alive across scene loads and starts a new game by blacking out the screen,
 * destroying the Core object and loading the World scene a frame later.
 */
using UnityEngine; using System.Collections; using UnityEngine.SceneManagement; using UnityEngine.UI; using System.Collections.Generic;
using UnityEngine.AI;
using Boo.Lang;
using UnityScript.Lang;
using System;

[Serializable]
public class Mainframe : MonoBehaviour
{
		[NonSerialized]
		public static Mainframe code;
		public virtual void Awake()
		{
			// The first instance survives scene changes; any later copy, such as one in a reloaded
			// scene, destroys its own object.
			if(!(bool)((UnityEngine.Object)code)) 
			{
				code = this;
				UnityEngine.Object.DontDestroyOnLoad((UnityEngine.Object)(this.gameObject));
			}
			else
			{
				UnityEngine.Object.Destroy(this.gameObject);
			}
		}
		
		public virtual void NewGame()
		{
			Fader.code.toBlack = true;
			// The fader's alpha is set to 1 at once, so the screen is fully black straight away.
			Color faderColor = ((Graphic)(Fader.code.img)).color;
			faderColor.a = ((float)(1));
			((Graphic)(Fader.code.img)).color = faderColor;
			if((bool)((UnityEngine.Object)(WorldCamera.code)))
			{
				((Behaviour)((Camera)(WorldCamera.code.GetComponent(typeof(Camera))))).enabled = false;
			}
			newgamePressed = true;
			UnityEngine.Object.Destroy(Core.code.gameObject);
			StartCoroutine(LoadWorld());
		}
		
		public virtual IEnumerator LoadWorld()
		{
			yield return null;
			// Time scale is set back to 1 before loading, so the new scene does not start paused
			// or slowed.
			Time.timeScale = ((float)(1));
			SceneManager.LoadSceneAsync("World");
		}
		
		public virtual void Main()
		{
		}
		
		public bool newgamePressed;
		
		public bool gameStarted;
		
}
