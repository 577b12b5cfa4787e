/*
 * A singleton confirmation dialog: the first instance to wake becomes the shared static reference
 * and hides itself one frame later. The stats string names the pending action, and Confirm runs it
 * and hides the panel. Hiding clears stats and reopens whatever panel backToPanel records.
 */
using System; // [Serializable], [NonSerialized]
using UnityEngine; // Component, Coroutine, GameObject, MonoBehaviour, Vector2
using UnityScript.Lang;
using System.Collections; // IEnumerator
[Serializable]
public class UIConfirmation : MonoBehaviour {
	[NonSerialized]
	public static UIConfirmation code;
	public UnityEngine.UI.Text txt;
	public GameObject groupYesNo;
	public GameObject groupClose;
	public GameObject backToPanel;
	public string stats;
	public virtual void Awake () {
		// Only the first instance claims the static reference; later ones are never stored.
		if (!code) {
			code = this;
			StartCoroutine(Initiate());
		}
	}
	public virtual IEnumerator Initiate () {
		// The one-frame wait before deactivating leaves the object hidden after startup.
		yield return (Coroutine) null;
		gameObject.SetActive(false);
	}
	/// <summary>
	/// Donate (500) and Hospital (150) close only if AddCoin accepts the cost; unmatched or null
	/// stats does nothing.
	/// </summary>
	public virtual void Confirm () {
		if (stats == "Withdraw") {
			gameObject.SetActive(false);
			MapAgent.code.LoadWorld();
		} else {
			if (stats == "Donate") {
				if (MapAgent.code.AddCoin(-500)) {
					gameObject.SetActive(false);
					((Location) MapAgent.code.curLocation.GetComponent(typeof(Location))).Donate();
				}
			} else {
				if (stats == "Disband") {
					UIParty.code.Disband();
					gameObject.SetActive(false);
				} else {
					if (stats == "Attack") {
						MapAgent.code.Attack();
						gameObject.SetActive(false);
					} else {
						if (stats == "Hospital") {
							if (MapAgent.code.AddCoin(-150)) {
								MapAgent.code.Hospital();
								gameObject.SetActive(false);
							}
						} else {
							if (stats == "LoadGame") {
								Global.code.LoadGame();
								gameObject.SetActive(false);
							} else {
								if (stats == "SaveGame") {
									Global.code.SaveGame();
									gameObject.SetActive(false);
								} else {
									if (stats == "NewGame") {
										Mainframe.code.NewGame();
										gameObject.SetActive(false);
									}
								}
							}
						}
					}
				}
			}
		}
	}
	public virtual void OnEnable () {
		groupYesNo.SetActive(false);
		groupClose.SetActive(false);
		if ((bool) RM.code) UnityEngine.Cursor.SetCursor(RM.code.cursorNormal, Vector2.zero, UnityEngine.CursorMode.Auto);
	}
	public virtual void OnDisable () {
		if (backToPanel) {
			// A UIData panel reopens on its factions view; otherwise a UITown triggers ShowTown.
			if ((bool) ((UIData) backToPanel.GetComponent(typeof(UIData)))) {
				backToPanel.SetActive(true);
				((UIData) backToPanel.GetComponent(typeof(UIData))).ButtonFactions();
				backToPanel = null;
			} else {
				if ((bool) ((UITown) backToPanel.GetComponent(typeof(UITown)))) UITown.code.ShowTown();
				backToPanel = null;
			}
		}
		// Cleared so a later Confirm without a new stats does nothing.
		stats = null;
	}
	public virtual void Main () {
	}
}
