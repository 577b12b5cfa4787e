/*
 * Holds every option the settings menu exposes and keeps labels, sliders, toggles and dropdowns in
 * step with the fields. It saves the options as tagged entries of Settings.txt through ES2.
 * Enabling the object resets all options to defaults and then applies whichever tags LoadSettings
 * finds, so any missing tag keeps its default. Each Change method stores one option, redraws its
 * label in the current language and pushes the value to live game objects. Rebinding works as a
 * small state machine: SelectKeybingding arms it, OnGUI captures keys and Update captures mouse
 * buttons. Disabling the object hands the keys to the player and saves.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class UISettings : MonoBehaviour
{
	[NonSerialized]
	public static UISettings code;

	/// <summary>
	/// Transforms whose LocalizationText component ChangeLanguage re-runs after a switch. Null
	/// entries in its items array are skipped.
	/// </summary>
	public CommonArray allLocalizationTexts;

	/// <summary>
	/// Labels whose text the Change methods build in code. Because their text is not fixed,
	/// ChangeLanguage calls those methods again after a language switch to redraw them.
	/// </summary>
	public Text txtMusicVolume;

	public Text txtRadioVolume;

	public Text txtSFXVolume;

	public Text txtDamageToPlayer;

	public Text txtSensitivityNormal;

	/// <summary>
	/// Sliders written back by each Change method. This way a value loaded from file or set as a
	/// default also moves its slider, not just the field.
	/// </summary>
	public Slider sliderMusicVolume;

	public Slider sliderSFXVolume;

	public Slider sliderSensitivity;

	public Slider sliderDamageToPlayer;

	public Slider sliderRadioVolume;

	/// <summary>
	/// Index of the UI language. In every Change method 0 produces English labels and 1 Chinese
	/// labels; any other value leaves labels as they were. It also indexes languageDropdown and is
	/// saved under the language tag.
	/// </summary>
	public int language;

	/// <summary>
	/// Effects volume as the slider's raw value. ChangeSFXVolume shows it as a truncated
	/// two-decimal number rather than a percent: 0.756 shows as 0.75.
	/// </summary>
	public float sfxVolume;

	public float radioVolume;

	public float musicVolume;

	/// <summary>
	/// Multiplier derived from damageToPlayerInt by ChangeDamageToPlayer: 0.5, 0.7, 1, 1.3 or 1.5
	/// for steps 0 to 4. It is never saved itself; only the step is, and the multiplier is rebuilt
	/// from it on load.
	/// </summary>
	public float damageToPlayer;

	public float damageToFriends;

	/// <summary>
	/// Mouse sensitivity. It is sent to the player camera through SetSensitivity when a player
	/// exists, defaults to 2 and is shown truncated to two decimals.
	/// </summary>
	public float sensitivity;

	/// <summary>
	/// Difficulty step from 0 (very easy) to 4 (very hard), default 2. This step, not the
	/// multiplier, is what gets persisted and what the slider holds.
	/// </summary>
	public int damageToPlayerInt;

	/// <summary>
	/// Strategy map scroll speed, default 1.5, shown truncated to two decimals.
	/// </summary>
	public float scrollSpeedSM;

	public Slider sliderScrollSpeedSM;

	public Text txtScrollSpeedSM;

	/// <summary>
	/// Three panels of which the Button methods show exactly one, after ResetAllPanels has hidden
	/// all three.
	/// </summary>
	public GameObject panelControls;

	public GameObject panelGameplay;

	public GameObject panelGraphics;

	/// <summary>
	/// Start of the key bindings. The field names double as the Transform names that rebinding
	/// buttons must carry: OnGUI and Update choose the field to overwrite by comparing
	/// selectedKeybinding.name with these exact strings. An action freed by ResetMouseKey holds
	/// KeyCode.Mouse6.
	/// </summary>
	public KeyCode keyNV;

	public KeyCode keyInteract;

	public KeyCode keyCrouch;

	public KeyCode keyProne;

	public KeyCode keyRun;

	public KeyCode keyJump;

	public KeyCode keyDrawPistol;

	public KeyCode keyDrawRifle;

	public KeyCode keyDrawLauncher;

	public KeyCode keyHolster;

	public KeyCode keyFireMode;

	public KeyCode keyMap;

	public KeyCode keyInventory;

	public KeyCode keyDatapad;

	public KeyCode keyReload;

	public KeyCode keyMedkit;

	public KeyCode keyBinocular;

	public KeyCode keyParty;

	public KeyCode keyArmy;

	public KeyCode keyCharacter;

	public KeyCode keyPrisoners;

	public KeyCode keyGrenade;

	public KeyCode keyHideUI;

	public KeyCode keyQuickSave;

	public KeyCode keyQuickLoad;

	public KeyCode keyFire;

	public KeyCode keyAim;

	public KeyCode keySquad1;

	public KeyCode keySquad2;

	public KeyCode keySquad3;

	public KeyCode keySquad4;

	public KeyCode keySquad5;

	public KeyCode keySquad6;

	public KeyCode keySquad7;

	public KeyCode keyLeanLeft;

	public KeyCode keyLeanRight;

	public KeyCode keyLeft;

	public KeyCode keyRight;

	public KeyCode keyForward;

	public KeyCode keyBack;

	/// <summary>
	/// Set active by OnGUI on every call while a binding is armed. It is hidden on the first OnGUI
	/// call after selectedKeybinding is cleared.
	/// </summary>
	public GameObject txtAssignHint;

	/// <summary>
	/// Transforms carrying KeybindingButton components. RefreshKeys restarts the Refresh coroutine
	/// of each non-null entry so its label follows the current fields.
	/// </summary>
	public CommonArray keyButtons;

	/// <summary>
	/// Button that is waiting for input. While it is non-null, OnGUI and Update treat the next key
	/// or mouse press as its new binding. Both set it back to null once a field with a matching
	/// name has been assigned; a name that matches no field leaves capture armed.
	/// </summary>
	public Transform selectedKeybinding;

	public bool vsync;

	public bool fullScreen;

	/// <summary>
	/// Level last passed to ChangeGraphicalQuality. SaveSettings writes no tag for it or for
	/// fullScreen, and LoadSettings reads none.
	/// </summary>
	public int quality;

	public int resolution;

	public int shadowQuality;

	/// <summary>
	/// Holds the rescaled distance produced by ChangeGrassDistance, not the slider input, and this
	/// rescaled value is what gets saved. Any code passing it back to ChangeGrassDistance must
	/// first apply the inverse (g + 20.76923) / 1.1384616.
	/// </summary>
	public float grassDistance;

	/// <summary>
	/// Dropdowns for quality, resolution, shadows and language. Of these, this class writes only
	/// the shadow and language dropdowns.
	/// </summary>
	public Dropdown qualityDropdown;

	public Dropdown resolutionDropdown;

	public Dropdown shadowQualityDropdown;

	public Dropdown languageDropdown;

	public Slider sliderGrassDistance;

	public Text txtGrassDistance;

	/// <summary>
	/// Axis inversion flags for the world view and the first-person view. All default to false, and
	/// the Invert methods keep their toggles equal to them.
	/// </summary>
	public bool invertWorldX;

	public bool invertWorldY;

	public bool invertFPSX;

	public bool invertFPSY;

	/// <summary>
	/// Toggles mirrored by the Invert methods, ChangeFullscreen and ChangeVsync, so a value set in
	/// code also shows in the UI.
	/// </summary>
	public Toggle invertWorldXToggle;

	public Toggle invertWorldYToggle;

	public Toggle invertFPSXToggle;

	public Toggle invertFPSYToggle;

	public Toggle fullScreenToggle;

	public Toggle vsyncToggle;

	/// <summary>
	/// Registers the first instance as code. Awake runs before OnEnable, so the Change methods
	/// called from OnEnable can already read code.language. Unity's null check treats a destroyed
	/// instance as missing, so an instance that wakes after the first is destroyed takes over.
	/// </summary>
	public virtual void  Awake()
	{
		if (!code)
		{
			code = this;
		}
	}

	/// <summary>
	/// Unity calls Start once, after the first OnEnable of an active object. On that first
	/// activation the settings load and apply, and then the object hides itself. The deactivation
	/// fires OnDisable, which passes keys to Player.code if it exists and writes Settings.txt, so
	/// the file exists after the first run even if the menu was never opened.
	/// </summary>
	public virtual void  Start()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Runs every time the menu opens. Defaults come first and LoadSettings second, so any tag
	/// missing from the file falls back to its default instead of a value left over from the last
	/// opening. Reversing the two calls would let the defaults overwrite the saved values.
	/// </summary>
	public virtual void  OnEnable()
	{
		DefaultGeneral();
		DefaultGraphics();
		DefaultKeys();
		LoadSettings();
		ResetAllPanels();
		ButtonGameplay();
		// When RM.code exists, RM.code.cursorNormal becomes the cursor, with its hotspot at the
		// texture's top-left corner.
		if (RM.code)
		{
			Cursor.SetCursor(RM.code.cursorNormal, Vector2.zero, CursorMode.Auto);
		}
	}
	
	/// <summary>
	/// Reads each tag only when both Settings.txt and that tag exist, so a file lacking some tags
	/// still loads and those options keep the defaults set just before. Loaded values go through
	/// their Change method so labels, sliders and live objects update. Key bindings are the
	/// exception: they are plain field writes.
	/// </summary>
	public virtual void LoadSettings()
	{
		if (ES2.Exists("Settings.txt"))
		{
			// Language is applied before anything else. ChangeLanguage redraws every label from
			// the fields as they stand, which are still the defaults. Each later Change call then
			// redraws its own label again, with the loaded value in the loaded language.
			if (ES2.Exists("Settings.txt?tag=language"))
			{
				language = ES2.Load<int>("Settings.txt?tag=language");
				ChangeLanguage(language);
				// ChangeLanguage has already set this index, so this assignment leaves the
				// dropdown where it is.
				languageDropdown.value = language;
			}
			if (ES2.Exists("Settings.txt?tag=keyNV"))
			{
				// Keys are stored as integer KeyCode values. The cast accepts any integer, so a
				// number with no named KeyCode loads as an unnamed enum value instead of failing.
				keyNV = ((KeyCode) ES2.Load<int>("Settings.txt?tag=keyNV"));
			}
			if (ES2.Exists("Settings.txt?tag=keyInteract"))
			{
				keyInteract = ((KeyCode) ES2.Load<int>("Settings.txt?tag=keyInteract"));
			}
			if (ES2.Exists("Settings.txt?tag=keyCrouch"))
			{
				keyCrouch = ((KeyCode) ES2.Load<int>("Settings.txt?tag=keyCrouch"));
			}
			if (ES2.Exists("Settings.txt?tag=keyProne"))
			{
				keyProne = ((KeyCode) ES2.Load<int>("Settings.txt?tag=keyProne"));
			}
			if (ES2.Exists("Settings.txt?tag=keyRun"))
			{
				keyRun = ((KeyCode) ES2.Load<int>("Settings.txt?tag=keyRun"));
			}
			if (ES2.Exists("Settings.txt?tag=keyJump"))
			{
				keyJump = ((KeyCode) ES2.Load<int>("Settings.txt?tag=keyJump"));
			}
			if (ES2.Exists("Settings.txt?tag=keyDrawPistol"))
			{
				keyDrawPistol = ((KeyCode) ES2.Load<int>("Settings.txt?tag=keyDrawPistol"));
			}
			if (ES2.Exists("Settings.txt?tag=keyDrawRifle"))
			{
				keyDrawRifle = ((KeyCode) ES2.Load<int>("Settings.txt?tag=keyDrawRifle"));
			}
			if (ES2.Exists("Settings.txt?tag=keyDrawLauncher"))
			{
				keyDrawLauncher = ((KeyCode) ES2.Load<int>("Settings.txt?tag=keyDrawLauncher"));
			}
			if (ES2.Exists("Settings.txt?tag=keyHolster"))
			{
				keyHolster = ((KeyCode) ES2.Load<int>("Settings.txt?tag=keyHolster"));
			}
			if (ES2.Exists("Settings.txt?tag=keyFireMode"))
			{
				keyFireMode = ((KeyCode) ES2.Load<int>("Settings.txt?tag=keyFireMode"));
			}
			if (ES2.Exists("Settings.txt?tag=keyGrenade"))
			{
				keyGrenade = ((KeyCode) ES2.Load<int>("Settings.txt?tag=keyGrenade"));
			}
			if (ES2.Exists("Settings.txt?tag=keyQuickSave"))
			{
				keyQuickSave = ((KeyCode) ES2.Load<int>("Settings.txt?tag=keyQuickSave"));
			}
			if (ES2.Exists("Settings.txt?tag=keyQuickLoad"))
			{
				keyQuickLoad = ((KeyCode) ES2.Load<int>("Settings.txt?tag=keyQuickLoad"));
			}
			if (ES2.Exists("Settings.txt?tag=keyMedkit"))
			{
				keyMedkit = ((KeyCode) ES2.Load<int>("Settings.txt?tag=keyMedkit"));
			}
			if (ES2.Exists("Settings.txt?tag=keyBinocular"))
			{
				keyBinocular = ((KeyCode) ES2.Load<int>("Settings.txt?tag=keyBinocular"));
			}
			if (ES2.Exists("Settings.txt?tag=keyLeft"))
			{
				keyLeft = ((KeyCode) ES2.Load<int>("Settings.txt?tag=keyLeft"));
			}
			if (ES2.Exists("Settings.txt?tag=keyRight"))
			{
				keyRight = ((KeyCode) ES2.Load<int>("Settings.txt?tag=keyRight"));
			}
			if (ES2.Exists("Settings.txt?tag=keyForward"))
			{
				keyForward = ((KeyCode) ES2.Load<int>("Settings.txt?tag=keyForward"));
			}
			if (ES2.Exists("Settings.txt?tag=keyBack"))
			{
				keyBack = ((KeyCode) ES2.Load<int>("Settings.txt?tag=keyBack"));
			}
			if (ES2.Exists("Settings.txt?tag=keyHideUI"))
			{
				keyHideUI = ((KeyCode) ES2.Load<int>("Settings.txt?tag=keyHideUI"));
			}
			if (ES2.Exists("Settings.txt?tag=keyMap"))
			{
				keyMap = ((KeyCode) ES2.Load<int>("Settings.txt?tag=keyMap"));
			}
			if (ES2.Exists("Settings.txt?tag=keyInventory"))
			{
				keyInventory = ((KeyCode) ES2.Load<int>("Settings.txt?tag=keyInventory"));
			}
			if (ES2.Exists("Settings.txt?tag=keyDatapad"))
			{
				keyDatapad = ((KeyCode) ES2.Load<int>("Settings.txt?tag=keyDatapad"));
			}
			if (ES2.Exists("Settings.txt?tag=keyReload"))
			{
				keyReload = ((KeyCode) ES2.Load<int>("Settings.txt?tag=keyReload"));
			}
			if (ES2.Exists("Settings.txt?tag=keyParty"))
			{
				keyParty = ((KeyCode) ES2.Load<int>("Settings.txt?tag=keyParty"));
			}
			if (ES2.Exists("Settings.txt?tag=keyCharacter"))
			{
				keyCharacter = ((KeyCode) ES2.Load<int>("Settings.txt?tag=keyCharacter"));
			}
			if (ES2.Exists("Settings.txt?tag=keyPrisoners"))
			{
				keyPrisoners = ((KeyCode) ES2.Load<int>("Settings.txt?tag=keyPrisoners"));
			}
			if (ES2.Exists("Settings.txt?tag=keyLeanLeft"))
			{
				keyLeanLeft = ((KeyCode) ES2.Load<int>("Settings.txt?tag=keyLeanLeft"));
			}
			if (ES2.Exists("Settings.txt?tag=keyLeanRight"))
			{
				keyLeanRight = ((KeyCode) ES2.Load<int>("Settings.txt?tag=keyLeanRight"));
			}
			if (ES2.Exists("Settings.txt?tag=keyFire"))
			{
				keyFire = ((KeyCode) ES2.Load<int>("Settings.txt?tag=keyFire"));
			}
			if (ES2.Exists("Settings.txt?tag=keyAim"))
			{
				keyAim = ((KeyCode) ES2.Load<int>("Settings.txt?tag=keyAim"));
			}
			if (ES2.Exists("Settings.txt?tag=keySquad1"))
			{
				keySquad1 = ((KeyCode) ES2.Load<int>("Settings.txt?tag=keySquad1"));
			}
			if (ES2.Exists("Settings.txt?tag=keySquad2"))
			{
				keySquad2 = ((KeyCode) ES2.Load<int>("Settings.txt?tag=keySquad2"));
			}
			if (ES2.Exists("Settings.txt?tag=keySquad3"))
			{
				keySquad3 = ((KeyCode) ES2.Load<int>("Settings.txt?tag=keySquad3"));
			}
			if (ES2.Exists("Settings.txt?tag=keySquad4"))
			{
				keySquad4 = ((KeyCode) ES2.Load<int>("Settings.txt?tag=keySquad4"));
			}
			if (ES2.Exists("Settings.txt?tag=keySquad5"))
			{
				keySquad5 = ((KeyCode) ES2.Load<int>("Settings.txt?tag=keySquad5"));
			}
			if (ES2.Exists("Settings.txt?tag=keySquad6"))
			{
				keySquad6 = ((KeyCode) ES2.Load<int>("Settings.txt?tag=keySquad6"));
			}
			if (ES2.Exists("Settings.txt?tag=keySquad7"))
			{
				keySquad7 = ((KeyCode) ES2.Load<int>("Settings.txt?tag=keySquad7"));
			}
			if (ES2.Exists("Settings.txt?tag=invertWorldX"))
			{
				invertWorldX = ES2.Load<bool>("Settings.txt?tag=invertWorldX");
			}
			if (ES2.Exists("Settings.txt?tag=invertWorldY"))
			{
				invertWorldY = ES2.Load<bool>("Settings.txt?tag=invertWorldY");
			}
			if (ES2.Exists("Settings.txt?tag=invertFPSX"))
			{
				invertFPSX = ES2.Load<bool>("Settings.txt?tag=invertFPSX");
			}
			if (ES2.Exists("Settings.txt?tag=invertFPSY"))
			{
				invertFPSY = ES2.Load<bool>("Settings.txt?tag=invertFPSY");
			}
			if (ES2.Exists("Settings.txt?tag=damageToPlayerInt"))
			{
				// Only the step was stored. ChangeDamageToPlayer rebuilds the multiplier from it;
				// for example, a stored 3 gives 1.3.
				damageToPlayerInt = ES2.Load<int>("Settings.txt?tag=damageToPlayerInt");
				ChangeDamageToPlayer(damageToPlayerInt);
			}
			if (ES2.Exists("Settings.txt?tag=musicVolume"))
			{
				musicVolume = ES2.Load<float>("Settings.txt?tag=musicVolume");
				// If MusicPlayer.code exists at load time, the loaded volume also reaches its
				// enabled music members here.
				ChangeMusicVolume(musicVolume);
			}
			if (ES2.Exists("Settings.txt?tag=sfxVolume"))
			{
				sfxVolume = ES2.Load<float>("Settings.txt?tag=sfxVolume");
				ChangeSFXVolume(sfxVolume);
			}
			if (ES2.Exists("Settings.txt?tag=radioVolume"))
			{
				radioVolume = ES2.Load<float>("Settings.txt?tag=radioVolume");
				ChangeRadioVolume(radioVolume);
			}
			if (ES2.Exists("Settings.txt?tag=sensitivity"))
			{
				sensitivity = ES2.Load<float>("Settings.txt?tag=sensitivity");
				ChangeSensitivity(sensitivity);
			}
			if (ES2.Exists("Settings.txt?tag=shadowQuality"))
			{
				shadowQuality = ES2.Load<int>("Settings.txt?tag=shadowQuality");
				ChangeShadowQuality(shadowQuality);
				// ChangeShadowQuality leaves the dropdown alone, so the dropdown is synced here by
				// hand.
				shadowQualityDropdown.value = shadowQuality;
			}
			if (ES2.Exists("Settings.txt?tag=grassDistance"))
			{
				grassDistance = ES2.Load<float>("Settings.txt?tag=grassDistance");
				// grassDistance was saved after rescaling, so it is mapped back before
				// ChangeGrassDistance rescales it again. A saved 93.07692 becomes (93.07692 +
				// 20.76923) / 1.1384616 ≈ 100, which the rescale turns back into about 93.077,
				// give or take float rounding.
				ChangeGrassDistance((grassDistance + 20.76923f) / 1.1384616f);
			}
			if (ES2.Exists("Settings.txt?tag=scrollSpeedSM"))
			{
				scrollSpeedSM = ES2.Load<float>("Settings.txt?tag=scrollSpeedSM");
				ChangeScrollSpeedSM(scrollSpeedSM);
			}
			if (ES2.Exists("Settings.txt?tag=vsync"))
			{
				vsync = ES2.Load<bool>("Settings.txt?tag=vsync");
				ChangeVsync(vsync);
			}
			
			// These four calls run whenever the file exists, whether or not the invert tags were
			// found. The toggles therefore always end up matching the fields, which hold either
			// the loaded flags or the false defaults from DefaultGeneral.
			InvertWorldX(invertWorldX);
			InvertWorldY(invertWorldY);
			InvertFPSX(invertFPSX);
			InvertFPSY(invertFPSY);
		}
	}

	/// <summary>
	/// Stores the flag and mirrors it on the toggle. Setting isOn on a Unity Toggle raises its
	/// change event only when the value differs. If that event calls back into this method, the
	/// second call finds the value unchanged and the round trip stops there.
	/// </summary>
	public virtual void  InvertWorldX(bool val)
	{
		invertWorldX = val;
		invertWorldXToggle.isOn = val;
	}

	public virtual void  InvertWorldY(bool val)
	{
		invertWorldY = val;
		invertWorldYToggle.isOn = val;
	}

	public virtual void  InvertFPSX(bool val)
	{
		invertFPSX = val;
		invertFPSXToggle.isOn = val;
	}

	public virtual void  InvertFPSY(bool val)
	{
		invertFPSY = val;
		invertFPSYToggle.isOn = val;
	}

	/// <summary>
	/// Passing true as the second argument makes Unity apply expensive changes, such as
	/// anti-aliasing, immediately, which can stall a frame. The level is held only in the field and
	/// in QualitySettings; no tag in Settings.txt stores it.
	/// </summary>
	public virtual void  ChangeGraphicalQuality(int val)
	{
		quality = val;
		QualitySettings.SetQualityLevel(val, true);
	}

	/// <summary>
	/// Sets the window mode through Screen.fullScreen, then updates the field and the toggle. Unity
	/// applies a screen mode change at the end of the frame rather than instantly.
	/// </summary>
	public virtual void  ChangeFullscreen(bool val)
	{
		Screen.fullScreen = val;
		fullScreen = val;
		fullScreenToggle.isOn = val;
	}

	/// <summary>
	/// When on, vSyncCount 2 makes Unity wait for every second vertical blank, so a 60 Hz display
	/// presents at most 30 frames a second. When off, 0 removes the wait. The field and toggle
	/// follow either way.
	/// </summary>
	public virtual void  ChangeVsync(bool val)
	{
		if (val)
		{
			QualitySettings.vSyncCount = 2;
		}
		else
		{
			QualitySettings.vSyncCount = 0;
		}
		vsync = val;
		vsyncToggle.isOn = val;
	}

	/// <summary>
	/// Each Refresh coroutine is started on this component, so Unity stops them all if the menu
	/// object is deactivated before they finish. Missing Transforms are skipped; every other entry
	/// must carry a KeybindingButton component.
	/// </summary>
	public virtual void RefreshKeys()
	{
		foreach (Transform keyButton in keyButtons.items)
		{
			if (keyButton)
			{
				StartCoroutine(((KeybindingButton) keyButton.GetComponent(typeof(KeybindingButton))).Refresh());
			}
		}
	}

	/// <summary>
	/// Pushes the bindings to Player.code before saving, so closing the menu makes new keys live at
	/// once. This happens even when nothing changed. When Player.code is absent, only the save
	/// happens. Unity also calls this when the object is destroyed.
	/// </summary>
	public virtual void OnDisable()
	{
		if (Player.code)
		{
			Player.code.SetKeys();
		}
		SaveSettings();
	}

	/// <summary>
	/// Takes the slider's float and truncates it to a step, so 2.9 becomes 2. It then picks the
	/// label and multiplier by language and step. Steps outside 0 to 4, and languages other than 0
	/// and 1, leave both the label and damageToPlayer unchanged, yet the step field and the slider
	/// still take the new value.
	/// </summary>
	public virtual void ChangeDamageToPlayer(float val)
	{
		int playerVal = (int) val;
		// The language comes from the shared code instance; when this object is code, that is its
		// own language field.
		if (code.language == 0)
		{
			switch (playerVal)
			{
			case 0:
				txtDamageToPlayer.text = "Difficulty (Very Easy)";
				damageToPlayer = 0.5f;
				break;
			case 1:
				txtDamageToPlayer.text = "Difficulty (Easy)";
				damageToPlayer = 0.7f;
				break;
			case 2:
				txtDamageToPlayer.text = "Difficulty (Normal)";
				damageToPlayer = 1f;
				break;
			case 3:
				txtDamageToPlayer.text = "Difficulty (Hard)";
				damageToPlayer = 1.3f;
				break;
			case 4:
				txtDamageToPlayer.text = "Difficulty (Very Hard)";
				damageToPlayer = 1.5f;
				break;
			}
		}
		else
		{
			if (code.language == 1)
			{
				switch (playerVal)
				{
				case 0:
					txtDamageToPlayer.text = "难易度(非常简单)";
					damageToPlayer = 0.5f;
					break;
				case 1:
					txtDamageToPlayer.text = "难易度(简单)";
					damageToPlayer = 0.7f;
					break;
				case 2:
					txtDamageToPlayer.text = "难易度(正常)";
					damageToPlayer = 1f;
					break;
				case 3:
					txtDamageToPlayer.text = "难易度(困难)";
					damageToPlayer = 1.3f;
					break;
				case 4:
					txtDamageToPlayer.text = "难易度(非常难)";
					damageToPlayer = 1.5f;
					break;
				}
			}
		}
		// Written after the switch, so the step is stored even when no case matched.
		damageToPlayerInt = playerVal;
		sliderDamageToPlayer.value = val;
	}

	/// <summary>
	/// The label shows the value truncated, not rounded, to two decimals: 1.567 gives Floor(156.7)
	/// / 100 = 1.56. The default 1.5 shows as 1.5, because float ToString drops trailing zeros.
	/// </summary>
	public virtual void ChangeScrollSpeedSM(float val)
	{
		int currentLanguage = code.language;
		if (currentLanguage == 0)
		{
			txtScrollSpeedSM.text = "Strategy Map Scroll Speed " + (Mathf.Floor(val * 100) / 100).ToString();
		}
		else
		{
			if (currentLanguage == 1)
			{
				txtScrollSpeedSM.text = "战术地图滚动速度" + (Mathf.Floor(val * 100) / 100).ToString();
			}
		}
		scrollSpeedSM = val;
		// The field is assigned before the slider. A Unity Slider clamps an assigned value to its
		// min and max, so an out-of-range input can leave the slider at its limit while the field
		// keeps the unclamped number.
		sliderScrollSpeedSM.value = val;
	}

	/// <summary>
	/// Shows the slider value as a whole percent, truncated, so the default 0.3 shows as 30%. The
	/// volume is applied only to those of the four MusicPlayer.code members that are enabled right
	/// now. A member that is disabled keeps its old volume until this method runs again while it is
	/// enabled.
	/// </summary>
	public virtual void ChangeMusicVolume(float val)
	{
		int currentLanguage = code.language;
		if (currentLanguage == 0)
		{
			txtMusicVolume.text = "Music Volume (" + Mathf.Floor(val * 100) + "%)";
		}
		else
		{
			if (currentLanguage == 1)
			{
				txtMusicVolume.text = "音乐音量(" + Mathf.Floor(val * 100) + "%)";
			}
		}
		musicVolume = val;
		sliderMusicVolume.value = val;
		if (MusicPlayer.code)
		{
			if (MusicPlayer.code.ambient.enabled)
			{
				MusicPlayer.code.ambient.volume = val;
			}
			if (MusicPlayer.code.low.enabled)
			{
				MusicPlayer.code.low.volume = val;
			}
			if (MusicPlayer.code.med.enabled)
			{
				MusicPlayer.code.med.volume = val;
			}
			if (MusicPlayer.code.high.enabled)
			{
				MusicPlayer.code.high.volume = val;
			}
		}
	}

	/// <summary>
	/// Stores and labels the radio volume only; this method changes no audio. The value takes
	/// effect only where other code reads radioVolume.
	/// </summary>
	public virtual void ChangeRadioVolume(float val)
	{
		int currentLanguage = code.language;
		if (currentLanguage == 0)
		{
			txtRadioVolume.text = "Radio Volume (" + Mathf.Floor(val * 100) + "%)";
		}
		else
		{
			if (currentLanguage == 1)
			{
				txtRadioVolume.text = "小队无线电音量(" + Mathf.Floor(val * 100) + "%)";
			}
		}
		radioVolume = val;
		sliderRadioVolume.value = val;
	}

	/// <summary>
	/// Unlike music and radio, this label shows a truncated two-decimal fraction instead of a
	/// percent: 0.756 shows as 0.75, and the default 1 shows as 1. No audio is changed here.
	/// </summary>
	public virtual void ChangeSFXVolume(float val)
	{
		int currentLanguage = code.language;
		if (currentLanguage == 0)
		{
			txtSFXVolume.text = "SFX Volume " + (Mathf.Floor(val * 100) / 100).ToString();
		}
		else
		{
			if (currentLanguage == 1)
			{
				txtSFXVolume.text = "音效音量" + (Mathf.Floor(val * 100) / 100).ToString();
			}
		}
		sfxVolume = val;
		sliderSFXVolume.value = val;
	}

	/// <summary>
	/// SendMessage invokes SetSensitivity on every component of the camera's GameObject, and with
	/// default options Unity logs an error if none has it. Without Player.code the call is skipped,
	/// so the camera gets the value only when this runs again with a player present, such as on the
	/// next OnEnable.
	/// </summary>
	public virtual void ChangeSensitivity(float val)
	{
		int currentLanguage = code.language;
		if (currentLanguage == 0)
		{
			txtSensitivityNormal.text = "Mouse Sensitivity " + (Mathf.Floor(val * 100) / 100).ToString();
		}
		else
		{
			if (currentLanguage == 1)
			{
				txtSensitivityNormal.text = "鼠标灵敏度" + (Mathf.Floor(val * 100) / 100).ToString();
			}
		}
		sensitivity = val;
		sliderSensitivity.value = val;
		if (Player.code)
		{
			Player.code.cam.SendMessage("SetSensitivity", sensitivity);
		}
	}

	/// <summary>
	/// The label is English whatever the language. After storing the value, the method calls
	/// Player.code.SetKeys, the same call OnDisable makes, on every change while a player exists.
	/// </summary>
	public virtual void ChangeGrassDistance(float val)
	{
		// The incoming value is rescaled: 100 becomes 100 × 1.1384616 − 20.76923 ≈ 93.08, shown as
		// "93.07". The field and the slider hold the rescaled value, not the input, so LoadSettings
		// and ChangeLanguage undo the rescale when they pass the stored value back in.
		val = val * 1.1384616f + -20.76923f;
		txtGrassDistance.text = "Grass Distance " + (Mathf.Floor(val * 100) / 100).ToString();
		grassDistance = val;
		sliderGrassDistance.value = val;
		// This runs from OnEnable's defaults, from LoadSettings and from ChangeLanguage as well as
		// from the slider. Opening the menu can therefore call SetKeys several times whenever
		// Player.code exists.
		if (Player.code)
		{
			Player.code.SetKeys();
		}
	}

	/// <summary>
	/// After storing the language, re-localizes every listed text and then calls each Change method
	/// with its current field, so labels built in code switch language too. Vsync, shadows and
	/// grass are reapplied with their current values as part of this.
	/// </summary>
	public virtual void ChangeLanguage(int val)
	{
		language = val;
		
		switch (val)
		{
			case 0:
				QualitySettings.shadowResolution = ShadowResolution.Low;
				break;
			case 1:
				QualitySettings.shadowResolution = ShadowResolution.Medium;
				break;
			case 2:
				QualitySettings.shadowResolution = ShadowResolution.High;
				break;
			case 3:
				QualitySettings.shadowResolution = ShadowResolution.VeryHigh;
				break;
		}

		// Setting a Unity Dropdown's value raises its change event only when the index differs. A
		// dropdown that calls back into this method therefore stops after one extra round.
		languageDropdown.value = language;
		if (allLocalizationTexts.items.Length > 0)
		{
			foreach (Transform localizationText in allLocalizationTexts.items)
			{
				// Null Transforms are skipped; every other entry must carry a LocalizationText
				// component.
				if (localizationText)
				{
					((LocalizationText) localizationText.GetComponent(typeof(LocalizationText))).Localize();
				}
			}
		}
		// These calls use the fields as they stand. During DefaultGeneral and LoadSettings they
		// redraw with whatever values are current at that moment, and later calls in those methods
		// may replace them.
		ChangeDamageToPlayer(damageToPlayerInt);
		ChangeMusicVolume(musicVolume);
		ChangeSFXVolume(sfxVolume);
		ChangeRadioVolume(radioVolume);
		ChangeSensitivity(sensitivity);
		ChangeShadowQuality(shadowQuality);
		// Uses the same inverse as LoadSettings, so switching language leaves grassDistance
		// unchanged apart from float rounding.
		ChangeGrassDistance((grassDistance + 20.76923f) / 1.1384616f);
		ChangeScrollSpeedSM(scrollSpeedSM);
		ChangeVsync(vsync);
	}

	/// <summary>
	/// Maps 0 to 3 onto Low, Medium, High and VeryHigh shadow resolution. Any other value is still
	/// stored but leaves the resolution alone. The default is 3, VeryHigh.
	/// </summary>
	public virtual void ChangeShadowQuality(int val)
	{
		shadowQuality = val;
		switch (val)
		{
			case 0:
				QualitySettings.shadowResolution = ShadowResolution.Low;
				break;
			case 1:
				QualitySettings.shadowResolution = ShadowResolution.Medium;
				break;
			case 2:
				QualitySettings.shadowResolution = ShadowResolution.High;
				break;
			case 3:
				QualitySettings.shadowResolution = ShadowResolution.VeryHigh;
				break;
		}
	}

	/// <summary>
	/// Each panel button hides all three panels first, so exactly one panel shows afterwards.
	/// </summary>
	public virtual void ButtonControls()
	{
		ResetAllPanels();
		panelControls.SetActive(true);
	}

	public virtual void ButtonGameplay()
	{
		ResetAllPanels();
		panelGameplay.SetActive(true);
	}

	public virtual void ButtonGraphics()
	{
		ResetAllPanels();
		panelGraphics.SetActive(true);
	}

	/// <summary>
	/// OnEnable calls this before ButtonGameplay, so the menu always reopens on the gameplay panel.
	/// </summary>
	public virtual void ResetAllPanels()
	{
		panelControls.SetActive(false);
		panelGameplay.SetActive(false);
		panelGraphics.SetActive(false);
	}

	/// <summary>
	/// ChangeLanguage(0) runs first and, as part of its work, reapplies every option from whatever
	/// the fields hold at that moment. The calls after it then overwrite the general options with
	/// their defaults. The shadow, grass and vsync values reapplied by ChangeLanguage are replaced
	/// right after by DefaultGraphics in OnEnable.
	/// </summary>
	public virtual void DefaultGeneral()
	{
		ChangeLanguage(0);
		ChangeDamageToPlayer(2);
		ChangeMusicVolume(0.3f);
		// With these defaults the labels read 2 for sensitivity, 30% for music and 1.5 for scroll
		// speed.
		ChangeSensitivity(2);
		ChangeScrollSpeedSM(1.5f);
		ChangeSFXVolume(1);
		ChangeRadioVolume(1);
		InvertWorldX(false);
		InvertWorldY(false);
		InvertFPSX(false);
		InvertFPSY(false);
	}

	/// <summary>
	/// The grass default of 100 is slider input; after rescaling, the stored grassDistance is about
	/// 93.08. The shadow dropdown is synced by hand because ChangeShadowQuality doesn't set it.
	/// </summary>
	public virtual void DefaultGraphics()
	{
		ChangeShadowQuality(3);
		ChangeGrassDistance(100);
		ChangeVsync(false);
		shadowQualityDropdown.value = shadowQuality;
	}

	/// <summary>
	/// Sets each binding field directly, without ResetMouseKey, so two actions can share a key:
	/// keyDrawLauncher and keyHolster both start on Alpha3. keyHideUI starts as KeyCode.None.
	/// RefreshKeys at the end redraws the buttons, and LoadSettings, called next by OnEnable, then
	/// changes only the fields.
	/// </summary>
	public virtual void DefaultKeys()
	{
		keyLeft = KeyCode.A;
		keyRight = KeyCode.D;
		keyForward = KeyCode.W;
		keyBack = KeyCode.S;
		keyNV = KeyCode.N;
		keyInteract = KeyCode.F;
		keyCrouch = KeyCode.LeftControl;
		keyProne = KeyCode.Z;
		keyRun = KeyCode.LeftShift;
		keyJump = KeyCode.Space;
		keyDrawPistol = KeyCode.Alpha1;
		keyDrawRifle = KeyCode.Alpha2;
		keyDrawLauncher = KeyCode.Alpha3;
		keyHolster = KeyCode.Alpha3;
		keyGrenade = KeyCode.G;
		keyFireMode = KeyCode.V;
		keyMap = KeyCode.M;
		keyHideUI = KeyCode.None;
		keyInventory = KeyCode.I;
		keyDatapad = KeyCode.Tab;
		keyReload = KeyCode.R;
		keyParty = KeyCode.P;
		keyCharacter = KeyCode.C;
		keyPrisoners = KeyCode.O;
		keyMedkit = KeyCode.X;
		keyBinocular = KeyCode.B;
		keyLeanRight = KeyCode.E;
		keyLeanLeft = KeyCode.Q;
		// Fire and aim default to the left and right mouse buttons. Binding either button to
		// another action through Update therefore first moves these actions to Mouse6.
		keyFire = KeyCode.Mouse0;
		keyAim = KeyCode.Mouse1;
		keySquad1 = KeyCode.F1;
		keySquad2 = KeyCode.F2;
		keySquad3 = KeyCode.F3;
		keySquad4 = KeyCode.F4;
		keySquad5 = KeyCode.F5;
		keySquad6 = KeyCode.F6;
		keySquad7 = KeyCode.F7;
		keyQuickSave = KeyCode.F9;
		keyQuickLoad = KeyCode.F11;
		RefreshKeys();
	}

	/// <summary>
	/// Unity can call OnGUI several times a frame, once per GUI event such as layout, repaint or
	/// key input. Keyboard capture happens here because the GUI Event carries the key code of the
	/// pressed key directly. Mouse buttons are captured in Update instead.
	/// </summary>
	public virtual void  OnGUI()
	{
		// The bool cast uses Unity's object check, so a destroyed button counts as not armed and
		// only hides the hint.
		if ((bool) selectedKeybinding)
		{
			Event e = Event.current;
			// Any event with Shift held is treated as LeftShift. Both Shift keys therefore bind as
			// LeftShift, and any key pressed while Shift is down also binds as LeftShift rather
			// than as itself.
			if (e.shift)
			{
				e.keyCode = KeyCode.LeftShift;
			}
			// isKey holds for both key-down and key-up events. ResetMouseKey first moves the
			// action already holding this key to Mouse6, RefreshKeys redraws the buttons, and only
			// then is the armed action given the key. A press therefore takes the key away from
			// its previous owner.
			if (e.shift || e.isKey)
			{
				ResetMouseKey(e.keyCode);
				RefreshKeys();
				
				// The Transform's name selects the field, matched exactly and case-sensitively.
				// Each matching branch assigns the key, starts that button's Refresh coroutine and
				// clears selectedKeybinding to end capture.
				string bindingName = selectedKeybinding.name;
				if (bindingName == "keyNV")
				{
					keyNV = e.keyCode;
					StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
					selectedKeybinding = null;
				}
				else
				{
					if (bindingName == "keyInteract")
					{
						keyInteract = e.keyCode;
						StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
						selectedKeybinding = null;
					}
					else
					{
						if (bindingName == "keyCrouch")
						{
							keyCrouch = e.keyCode;
							StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
							selectedKeybinding = null;
						}
						else
						{
							if (bindingName == "keyProne")
							{
								keyProne = e.keyCode;
								StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
								selectedKeybinding = null;
							}
							else
							{
								if (bindingName == "keyRun")
								{
									keyRun = e.keyCode;
									StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
									selectedKeybinding = null;
								}
								else
								{
									if (bindingName == "keyJump")
									{
										keyJump = e.keyCode;
										StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
										selectedKeybinding = null;
									}
									else
									{
										if (bindingName == "keyDrawPistol")
										{
											keyDrawPistol = e.keyCode;
											StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
											selectedKeybinding = null;
										}
										else
										{
											if (bindingName == "keyDrawRifle")
											{
												keyDrawRifle = e.keyCode;
												StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
												selectedKeybinding = null;
											}
											else
											{
												if (bindingName == "keyDrawLauncher")
												{
													keyDrawLauncher = e.keyCode;
													StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
													selectedKeybinding = null;
												}
												else
												{
													if (bindingName == "keyFireMode")
													{
														keyFireMode = e.keyCode;
														StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
														selectedKeybinding = null;
													}
													else
													{
														if (bindingName == "keyReload")
														{
															keyReload = e.keyCode;
															StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
															selectedKeybinding = null;
														}
														else
														{
															if (bindingName == "keyGrenade")
															{
																keyGrenade = e.keyCode;
																StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
																selectedKeybinding = null;
															}
															else
															{
																if (bindingName == "keyHolster")
																{
																	keyHolster = e.keyCode;
																	StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
																	selectedKeybinding = null;
																}
																else
																{
																	if (bindingName == "keyMap")
																	{
																		keyMap = e.keyCode;
																		StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
																		selectedKeybinding = null;
																	}
																	else
																	{
																		if (bindingName == "keyInventory")
																		{
																			keyInventory = e.keyCode;
																			StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
																			selectedKeybinding = null;
																		}
																		else
																		{
																			if (bindingName == "keyDatapad")
																			{
																				keyDatapad = e.keyCode;
																				StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
																				selectedKeybinding = null;
																			}
																			else
																			{
																				if (bindingName == "keyParty")
																				{
																					keyParty = e.keyCode;
																					StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
																					selectedKeybinding = null;
																				}
																				else
																				{
																					if (bindingName == "keyCharacter")
																					{
																						keyCharacter = e.keyCode;
																						StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
																						selectedKeybinding = null;
																					}
																					else
																					{
																						if (bindingName == "keyPrisoners")
																						{
																							keyPrisoners = e.keyCode;
																							StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
																							selectedKeybinding = null;
																						}
																						else
																						{
																							if (bindingName == "keyHideUI")
																							{
																								keyHideUI = e.keyCode;
																								StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
																								selectedKeybinding = null;
																							}
																							else
																							{
																								if (bindingName == "keyQuickSave")
																								{
																									keyQuickSave = e.keyCode;
																									StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
																									selectedKeybinding = null;
																								}
																								else
																								{
																									if (bindingName == "keyQuickLoad")
																									{
																										keyQuickLoad = e.keyCode;
																										StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
																										selectedKeybinding = null;
																									}
																									else
																									{
																										if (bindingName == "keyAim")
																										{
																											keyAim = e.keyCode;
																											StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
																											selectedKeybinding = null;
																										}
																										else
																										{
																											if (bindingName == "keyFire")
																											{
																												keyFire = e.keyCode;
																												StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
																												selectedKeybinding = null;
																											}
																											else
																											{
																												if (bindingName == "keyLeft")
																												{
																													keyLeft = e.keyCode;
																													StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
																													selectedKeybinding = null;
																												}
																												else
																												{
																													if (bindingName == "keyRight")
																													{
																														keyRight = e.keyCode;
																														StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
																														selectedKeybinding = null;
																													}
																													else
																													{
																														if (bindingName == "keyForward")
																														{
																															keyForward = e.keyCode;
																															StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
																															selectedKeybinding = null;
																														}
																														else
																														{
																															if (bindingName == "keyBack")
																															{
																																keyBack = e.keyCode;
																																StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
																																selectedKeybinding = null;
																															}
																															else
																															{
																																if (bindingName == "keyLeanLeft")
																																{
																																	keyLeanLeft = e.keyCode;
																																	StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
																																	selectedKeybinding = null;
																																}
																																else
																																{
																																	if (bindingName == "keyLeanRight")
																																	{
																																		keyLeanRight = e.keyCode;
																																		StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
																																		selectedKeybinding = null;
																																	}
																																	else
																																	{
																																		if (bindingName == "keyMedkit")
																																		{
																																			keyMedkit = e.keyCode;
																																			StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
																																			selectedKeybinding = null;
																																		}
																																		else
																																		{
																																			if (bindingName == "keyBinocular")
																																			{
																																				keyBinocular = e.keyCode;
																																				StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
																																				selectedKeybinding = null;
																																			}
																																			else
																																			{
																																				if (bindingName == "keySquad1")
																																				{
																																					keySquad1 = e.keyCode;
																																					StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
																																					selectedKeybinding = null;
																																				}
																																				else
																																				{
																																					if (bindingName == "keySquad2")
																																					{
																																						keySquad2 = e.keyCode;
																																						StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
																																						selectedKeybinding = null;
																																					}
																																					else
																																					{
																																						if (bindingName == "keySquad3")
																																						{
																																							keySquad3 = e.keyCode;
																																							StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
																																							selectedKeybinding = null;
																																						}
																																						else
																																						{
																																							if (bindingName == "keySquad4")
																																							{
																																								keySquad4 = e.keyCode;
																																								StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
																																								selectedKeybinding = null;
																																							}
																																							else
																																							{
																																								if (bindingName == "keySquad5")
																																								{
																																									keySquad5 = e.keyCode;
																																									StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
																																									selectedKeybinding = null;
																																								}
																																								else
																																								{
																																									if (bindingName == "keySquad6")
																																									{
																																										keySquad6 = e.keyCode;
																																										StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
																																										selectedKeybinding = null;
																																									}
																																									else
																																									{
																																										if (bindingName == "keySquad7")
																																										{
																																											keySquad7 = e.keyCode;
																																											StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
																																											selectedKeybinding = null;
																																										}
																																									}
																																								}
																																							}
																																						}
																																					}
																																				}
																																			}
																																		}
																																	}
																																}
																															}
																														}
																													}
																												}
																											}
																										}
																									}
																								}
																							}
																						}
																					}
																				}
																			}
																		}
																	}
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
				// Logged for every key event while armed, including events whose button name
				// matched no field.
				Debug.Log("Detected key code: " + e.keyCode);
			}
			// This is still inside the armed branch. The file is written on every OnGUI call while
			// a binding is armed, including the call that assigned the key, so a new binding is
			// saved immediately. For the same reason the hint stays on for that call and is hidden
			// on the next one.
			SaveSettings();
			txtAssignHint.SetActive(true);
		}
		else
		{
			txtAssignHint.SetActive(false);
		}
	}

	/// <summary>
	/// Handles mouse buttons for the armed binding. Input.anyKey is true while any key or mouse
	/// button is held. The GetMouseButtonDown checks narrow that to buttons pressed this frame, so
	/// a button merely held from an earlier frame is ignored.
	/// </summary>
	public virtual void  Update()
	{
		if ((bool) selectedKeybinding && Input.anyKey)
		{
			// new KeyCode() is the enum's zero value, KeyCode.None, which the check below reads as
			// no button pressed.
			KeyCode mouseKey = new KeyCode();
			// When several buttons go down in the same frame, each one is taken from its holder,
			// but the highest index wins because later checks overwrite mouseKey. Only buttons 0 to 5
			// are checked, so Mouse6 can never be captured and stays free as the unbound mark.
			if (Input.GetMouseButtonDown(0))
			{
				// Freeing comes first: with the defaults, keyFire holds Mouse0, so it becomes
				// Mouse6 before the armed action takes Mouse0.
				ResetMouseKey(KeyCode.Mouse0);
				RefreshKeys();
				mouseKey = KeyCode.Mouse0;
			}
			if (Input.GetMouseButtonDown(1))
			{
				ResetMouseKey(KeyCode.Mouse1);
				RefreshKeys();
				mouseKey = KeyCode.Mouse1;
			}
			if (Input.GetMouseButtonDown(2))
			{
				ResetMouseKey(KeyCode.Mouse2);
				RefreshKeys();
				mouseKey = KeyCode.Mouse2;
			}
			if (Input.GetMouseButtonDown(3))
			{
				ResetMouseKey(KeyCode.Mouse3);
				RefreshKeys();
				mouseKey = KeyCode.Mouse3;
			}
			if (Input.GetMouseButtonDown(4))
			{
				ResetMouseKey(KeyCode.Mouse4);
				RefreshKeys();
				mouseKey = KeyCode.Mouse4;
			}
			if (Input.GetMouseButtonDown(5))
			{
				ResetMouseKey(KeyCode.Mouse5);
				RefreshKeys();
				mouseKey = KeyCode.Mouse5;
			}
			// The branches mirror OnGUI: the armed Transform's name picks the field, which
			// receives the mouse key, and capture ends.
			if (mouseKey != KeyCode.None)
			{
				string bindingName = selectedKeybinding.name;
				if (bindingName == "keyNV")
				{
					keyNV = mouseKey;
					StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
					selectedKeybinding = null;
				}
				else
				{
					if (bindingName == "keyInteract")
					{
						keyInteract = mouseKey;
						StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
						selectedKeybinding = null;
					}
					else
					{
						if (bindingName == "keyCrouch")
						{
							keyCrouch = mouseKey;
							StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
							selectedKeybinding = null;
						}
						else
						{
							if (bindingName == "keyProne")
							{
								keyProne = mouseKey;
								StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
								selectedKeybinding = null;
							}
							else
							{
								if (bindingName == "keyRun")
								{
									keyRun = mouseKey;
									StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
									selectedKeybinding = null;
								}
								else
								{
									if (bindingName == "keyJump")
									{
										keyJump = mouseKey;
										StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
										selectedKeybinding = null;
									}
									else
									{
										if (bindingName == "keyDrawPistol")
										{
											keyDrawPistol = mouseKey;
											StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
											selectedKeybinding = null;
										}
										else
										{
											if (bindingName == "keyDrawRifle")
											{
												keyDrawRifle = mouseKey;
												StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
												selectedKeybinding = null;
											}
											else
											{
												if (bindingName == "keyDrawLauncher")
												{
													keyDrawLauncher = mouseKey;
													StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
													selectedKeybinding = null;
												}
												else
												{
													if (bindingName == "keyFireMode")
													{
														keyFireMode = mouseKey;
														StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
														selectedKeybinding = null;
													}
													else
													{
														if (bindingName == "keyReload")
														{
															keyReload = mouseKey;
															StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
															selectedKeybinding = null;
														}
														else
														{
															if (bindingName == "keyGrenade")
															{
																keyGrenade = mouseKey;
																StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
																selectedKeybinding = null;
															}
															else
															{
																if (bindingName == "keyHolster")
																{
																	keyHolster = mouseKey;
																	StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
																	selectedKeybinding = null;
																}
																else
																{
																	if (bindingName == "keyMap")
																	{
																		keyMap = mouseKey;
																		StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
																		selectedKeybinding = null;
																	}
																	else
																	{
																		if (bindingName == "keyInventory")
																		{
																			keyInventory = mouseKey;
																			StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
																			selectedKeybinding = null;
																		}
																		else
																		{
																			if (bindingName == "keyDatapad")
																			{
																				keyDatapad = mouseKey;
																				StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
																				selectedKeybinding = null;
																			}
																			else
																			{
																				if (bindingName == "keyParty")
																				{
																					keyParty = mouseKey;
																					StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
																					selectedKeybinding = null;
																				}
																				else
																				{
																					if (bindingName == "keyCharacter")
																					{
																						keyCharacter = mouseKey;
																						StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
																						selectedKeybinding = null;
																					}
																					else
																					{
																						if (bindingName == "keyPrisoners")
																						{
																							keyPrisoners = mouseKey;
																							StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
																							selectedKeybinding = null;
																						}
																						else
																						{
																							if (bindingName == "keyHideUI")
																							{
																								keyHideUI = mouseKey;
																								StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
																								selectedKeybinding = null;
																							}
																							else
																							{
																								if (bindingName == "keyQuickSave")
																								{
																									keyQuickSave = mouseKey;
																									StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
																									selectedKeybinding = null;
																								}
																								else
																								{
																									if (bindingName == "keyQuickLoad")
																									{
																										keyQuickLoad = mouseKey;
																										StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
																										selectedKeybinding = null;
																									}
																									else
																									{
																										if (bindingName == "keyAim")
																										{
																											keyAim = mouseKey;
																											StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
																											selectedKeybinding = null;
																										}
																										else
																										{
																											if (bindingName == "keyFire")
																											{
																												keyFire = mouseKey;
																												StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
																												selectedKeybinding = null;
																											}
																											else
																											{
																												if (bindingName == "keyLeft")
																												{
																													keyLeft = mouseKey;
																													StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
																													selectedKeybinding = null;
																												}
																												else
																												{
																													if (bindingName == "keyRight")
																													{
																														keyRight = mouseKey;
																														StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
																														selectedKeybinding = null;
																													}
																													else
																													{
																														if (bindingName == "keyForward")
																														{
																															keyForward = mouseKey;
																															StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
																															selectedKeybinding = null;
																														}
																														else
																														{
																															if (bindingName == "keyBack")
																															{
																																keyBack = mouseKey;
																																StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
																																selectedKeybinding = null;
																															}
																															else
																															{
																																if (bindingName == "keyLeanLeft")
																																{
																																	keyLeanLeft = mouseKey;
																																	StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
																																	selectedKeybinding = null;
																																}
																																else
																																{
																																	if (bindingName == "keyLeanRight")
																																	{
																																		keyLeanRight = mouseKey;
																																		StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
																																		selectedKeybinding = null;
																																	}
																																	else
																																	{
																																		if (bindingName == "keyMedkit")
																																		{
																																			keyMedkit = mouseKey;
																																			StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
																																			selectedKeybinding = null;
																																		}
																																		else
																																		{
																																			if (bindingName == "keyBinocular")
																																			{
																																				keyBinocular = mouseKey;
																																				StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
																																				selectedKeybinding = null;
																																			}
																																			else
																																			{
																																				if (bindingName == "keySquad1")
																																				{
																																					keySquad1 = mouseKey;
																																					StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
																																					selectedKeybinding = null;
																																				}
																																				else
																																				{
																																					if (bindingName == "keySquad2")
																																					{
																																						keySquad2 = mouseKey;
																																						StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
																																						selectedKeybinding = null;
																																					}
																																					else
																																					{
																																						if (bindingName == "keySquad3")
																																						{
																																							keySquad3 = mouseKey;
																																							StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
																																							selectedKeybinding = null;
																																						}
																																						else
																																						{
																																							if (bindingName == "keySquad4")
																																							{
																																								keySquad4 = mouseKey;
																																								StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
																																								selectedKeybinding = null;
																																							}
																																							else
																																							{
																																								if (bindingName == "keySquad5")
																																								{
																																									keySquad5 = mouseKey;
																																									StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
																																									selectedKeybinding = null;
																																								}
																																								else
																																								{
																																									if (bindingName == "keySquad6")
																																									{
																																										keySquad6 = mouseKey;
																																										StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
																																										selectedKeybinding = null;
																																									}
																																									else
																																									{
																																										if (bindingName == "keySquad7")
																																										{
																																											keySquad7 = mouseKey;
																																											StartCoroutine(((KeybindingButton) selectedKeybinding.GetComponent(typeof(KeybindingButton))).Refresh());
																																											selectedKeybinding = null;
																																										}
																																									}
																																								}
																																							}
																																						}
																																					}
																																				}
																																			}
																																		}
																																	}
																																}
																															}
																														}
																													}
																												}
																											}
																										}
																									}
																								}
																							}
																						}
																					}
																				}
																			}
																		}
																	}
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Frees a key before it is reassigned by moving the first action holding it to Mouse6. It is
	/// called for keyboard codes from OnGUI as well as for mouse buttons. Because the chain is
	/// else-if, only the first match in this order is freed. With the defaults, pressing Alpha3
	/// frees keyDrawLauncher and leaves keyHolster on Alpha3.
	/// </summary>
	public virtual void ResetMouseKey(KeyCode keyCode)
	{
		if (keyInteract == keyCode)
		{
			// Mouse6 serves as the unbound mark. SaveSettings and LoadSettings store it like any
			// other key, so a freed action stays freed across sessions until it is bound again.
			keyInteract = KeyCode.Mouse6;
		}
		else
		{
			if (keyNV == keyCode)
			{
				keyNV = KeyCode.Mouse6;
			}
			else
			{
				if (keyCrouch == keyCode)
				{
					keyCrouch = KeyCode.Mouse6;
				}
				else
				{
					if (keyProne == keyCode)
					{
						keyProne = KeyCode.Mouse6;
					}
					else
					{
						if (keyRun == keyCode)
						{
							keyRun = KeyCode.Mouse6;
						}
						else
						{
							if (keyJump == keyCode)
							{
								keyJump = KeyCode.Mouse6;
							}
							else
							{
								if (keyDrawPistol == keyCode)
								{
									keyDrawPistol = KeyCode.Mouse6;
								}
								else
								{
									if (keyDrawRifle == keyCode)
									{
										keyDrawRifle = KeyCode.Mouse6;
									}
									else
									{
										if (keyDrawLauncher == keyCode)
										{
											keyDrawLauncher = KeyCode.Mouse6;
										}
										else
										{
											if (keyGrenade == keyCode)
											{
												keyGrenade = KeyCode.Mouse6;
											}
											else
											{
												if (keyFireMode == keyCode)
												{
													keyFireMode = KeyCode.Mouse6;
												}
												else
												{
													if (keyHolster == keyCode)
													{
														keyHolster = KeyCode.Mouse6;
													}
													else
													{
														if (keyMap == keyCode)
														{
															keyMap = KeyCode.Mouse6;
														}
														else
														{
															if (keyParty == keyCode)
															{
																keyParty = KeyCode.Mouse6;
															}
															else
															{
																if (keyCharacter == keyCode)
																{
																	keyCharacter = KeyCode.Mouse6;
																}
																else
																{
																	if (keyPrisoners == keyCode)
																	{
																		keyPrisoners = KeyCode.Mouse6;
																	}
																	else
																	{
																		if (keyInventory == keyCode)
																		{
																			keyInventory = KeyCode.Mouse6;
																		}
																		else
																		{
																			if (keyDatapad == keyCode)
																			{
																				keyDatapad = KeyCode.Mouse6;
																			}
																			else
																			{
																				if (keyLeft == keyCode)
																				{
																					keyLeft = KeyCode.Mouse6;
																				}
																				else
																				{
																					if (keyRight == keyCode)
																					{
																						keyRight = KeyCode.Mouse6;
																					}
																					else
																					{
																						if (keyForward == keyCode)
																						{
																							keyForward = KeyCode.Mouse6;
																						}
																						else
																						{
																							if (keyBack == keyCode)
																							{
																								keyBack = KeyCode.Mouse6;
																							}
																							else
																							{
																								if (keyHideUI == keyCode)
																								{
																									keyHideUI = KeyCode.Mouse6;
																								}
																								else
																								{
																									if (keyQuickSave == keyCode)
																									{
																										keyQuickSave = KeyCode.Mouse6;
																									}
																									else
																									{
																										if (keyQuickLoad == keyCode)
																										{
																											keyQuickLoad = KeyCode.Mouse6;
																										}
																										else
																										{
																											if (keyMedkit == keyCode)
																											{
																												keyMedkit = KeyCode.Mouse6;
																											}
																											else
																											{
																												if (keyBinocular == keyCode)
																												{
																													keyBinocular = KeyCode.Mouse6;
																												}
																												else
																												{
																													if (keyLeanLeft == keyCode)
																													{
																														keyLeanLeft = KeyCode.Mouse6;
																													}
																													else
																													{
																														if (keyLeanRight == keyCode)
																														{
																															keyLeanRight = KeyCode.Mouse6;
																														}
																														else
																														{
																															if (keyFire == keyCode)
																															{
																																keyFire = KeyCode.Mouse6;
																															}
																															else
																															{
																																if (keyAim == keyCode)
																																{
																																	keyAim = KeyCode.Mouse6;
																																}
																																else
																																{
																																	if (keySquad1 == keyCode)
																																	{
																																		keySquad1 = KeyCode.Mouse6;
																																	}
																																	else
																																	{
																																		if (keySquad2 == keyCode)
																																		{
																																			keySquad2 = KeyCode.Mouse6;
																																		}
																																		else
																																		{
																																			if (keySquad3 == keyCode)
																																			{
																																				keySquad3 = KeyCode.Mouse6;
																																			}
																																			else
																																			{
																																				if (keySquad4 == keyCode)
																																				{
																																					keySquad4 = KeyCode.Mouse6;
																																				}
																																				else
																																				{
																																					if (keySquad5 == keyCode)
																																					{
																																						keySquad5 = KeyCode.Mouse6;
																																					}
																																					else
																																					{
																																						if (keySquad6 == keyCode)
																																						{
																																							keySquad6 = KeyCode.Mouse6;
																																						}
																																						else
																																						{
																																							if (keySquad7 == keyCode)
																																							{
																																								keySquad7 = KeyCode.Mouse6;
																																							}
																																							else
																																							{
																																								if (keyReload == keyCode)
																																								{
																																									keyReload = KeyCode.Mouse6;
																																								}
																																							}
																																						}
																																					}
																																				}
																																			}
																																		}
																																	}
																																}
																															}
																														}
																													}
																												}
																											}
																										}
																									}
																								}
																							}
																						}
																					}
																				}
																			}
																		}
																	}
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Writes the bindings and options as separate tags in Settings.txt. Keys go out as integers,
	/// the inverse of the casts in LoadSettings. Write order doesn't matter because each tag is
	/// read back by name.
	/// </summary>
	public virtual void SaveSettings()
	{
		ES2.Save((int) keyInteract, "Settings.txt?tag=keyInteract");
		ES2.Save((int) keyCrouch, "Settings.txt?tag=keyCrouch");
		ES2.Save((int) keyProne, "Settings.txt?tag=keyProne");
		ES2.Save((int) keyRun, "Settings.txt?tag=keyRun");
		ES2.Save((int) keyJump, "Settings.txt?tag=keyJump");
		ES2.Save((int) keyDrawPistol, "Settings.txt?tag=keyDrawPistol");
		ES2.Save((int) keyDrawRifle, "Settings.txt?tag=keyDrawRifle");
		ES2.Save((int) keyDrawLauncher, "Settings.txt?tag=keyDrawLauncher");
		ES2.Save((int) keyGrenade, "Settings.txt?tag=keyGrenade");
		ES2.Save((int) keyFireMode, "Settings.txt?tag=keyFireMode");
		ES2.Save((int) keyHolster, "Settings.txt?tag=keyHolster");
		ES2.Save((int) keyMap, "Settings.txt?tag=keyMap");
		ES2.Save((int) keyInventory, "Settings.txt?tag=keyInventory");
		ES2.Save((int) keyDatapad, "Settings.txt?tag=keyDatapad");
		ES2.Save((int) keyReload, "Settings.txt?tag=keyReload");
		ES2.Save((int) keyParty, "Settings.txt?tag=keyParty");
		ES2.Save((int) keyCharacter, "Settings.txt?tag=keyCharacter");
		ES2.Save((int) keyPrisoners, "Settings.txt?tag=keyPrisoners");
		ES2.Save((int) keyNV, "Settings.txt?tag=keyNV");
		ES2.Save((int) keyQuickSave, "Settings.txt?tag=keyQuickSave");
		ES2.Save((int) keyQuickLoad, "Settings.txt?tag=keyQuickLoad");
		ES2.Save((int) keyMedkit, "Settings.txt?tag=keyMedkit");
		
		ES2.Save((int) keyFire, "Settings.txt?tag=keyFire");
		ES2.Save((int) keyAim, "Settings.txt?tag=keyAim");

		ES2.Save((int) keyBinocular, "Settings.txt?tag=keyBinocular");

		ES2.Save(invertWorldX, "Settings.txt?tag=invertWorldX");
		ES2.Save(invertWorldY, "Settings.txt?tag=invertWorldY");
		ES2.Save(invertFPSX, "Settings.txt?tag=invertFPSX");
		ES2.Save(invertFPSY, "Settings.txt?tag=invertFPSY");

		ES2.Save((int) keyHideUI, "Settings.txt?tag=keyHideUI");
		ES2.Save((int) keyLeft, "Settings.txt?tag=keyLeft");
		ES2.Save((int) keyRight, "Settings.txt?tag=keyRight");
		ES2.Save((int) keyForward, "Settings.txt?tag=keyForward");
		ES2.Save((int) keyBack, "Settings.txt?tag=keyBack");
		ES2.Save((int) keyLeanRight, "Settings.txt?tag=keyLeanRight");
		ES2.Save((int) keyLeanLeft, "Settings.txt?tag=keyLeanLeft");
		ES2.Save((int) keySquad1, "Settings.txt?tag=keySquad1");
		ES2.Save((int) keySquad2, "Settings.txt?tag=keySquad2");
		ES2.Save((int) keySquad3, "Settings.txt?tag=keySquad3");
		ES2.Save((int) keySquad4, "Settings.txt?tag=keySquad4");
		ES2.Save((int) keySquad5, "Settings.txt?tag=keySquad5");
		ES2.Save((int) keySquad6, "Settings.txt?tag=keySquad6");
		ES2.Save((int) keySquad7, "Settings.txt?tag=keySquad7");

		// Only the difficulty step is written; the multiplier is derived again on load.
		ES2.Save(damageToPlayerInt, "Settings.txt?tag=damageToPlayerInt");
		ES2.Save(musicVolume, "Settings.txt?tag=musicVolume");
		ES2.Save(sfxVolume, "Settings.txt?tag=sfxVolume");
		ES2.Save(radioVolume, "Settings.txt?tag=radioVolume");
		ES2.Save(language, "Settings.txt?tag=language");
		ES2.Save(sensitivity, "Settings.txt?tag=sensitivity");
		ES2.Save(shadowQuality, "Settings.txt?tag=shadowQuality");
		// Saved rescaled, as held in the field; LoadSettings applies the inverse before reusing
		// it.
		ES2.Save(grassDistance, "Settings.txt?tag=grassDistance");
		ES2.Save(vsync, "Settings.txt?tag=vsync");
		ES2.Save(scrollSpeedSM, "Settings.txt?tag=scrollSpeedSM");
	}

	/// <summary>
	/// Arms capture: OnGUI and Update assign the next key or mouse button to the field whose name
	/// matches this Transform's name. Calling it again before a press replaces the armed button.
	/// Passing null disarms capture without changing any binding.
	/// </summary>
	public virtual void SelectKeybingding(Transform key)
	{
		selectedKeybinding = key;
	}

}
