using UnityEngine;

/// <summary>
/// The in-game screen: once a battle map has placed the player, FadeOut lifts the black fader.
/// </summary>
[System.Serializable]
public class UIGame : MonoBehaviour {
	public static UIGame code;

	public virtual void Awake(){
		if(!UIGame.code)
			UIGame.code = this;
		else
			Destroy(gameObject);
	}

	public virtual void FadeOut(){
		if(Fader.code)
			Fader.code.toBlack = false;
	}
}
