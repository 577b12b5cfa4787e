using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The campaign's world state: the lists that the world's objects register themselves in, the
/// clock's day and night, the radio, and saving and loading the campaign.
/// </summary>
[System.Serializable]
public class Global : MonoBehaviour {
	public static Global code;

	public CommonArray factions;
	public CommonArray armies;
	public CommonArray locations;
	public CommonArray companions;
	public CommonArray surrenderedUnits;
	public CommonArray squadSpawners;
	public CommonArray cores;
	public CommonArray secondaries;
	public CommonArray reinforcementPositions;
	public CommonArray battleSounds;
	public CommonArray deployedEquipments;
	public CommonArray covers;
	public CommonArray defendZones;

	public bool onGUI;
	public bool atNight;
	public Light sunLight;
	public AudioSource audioSFX;
	public Transform armyFolder;

	public virtual void Awake(){
		if(!Global.code)
			Global.code = this;
		else
			Destroy(gameObject);
	}

	public virtual Faction GetFactionByIndex(FactionIndex index){
		foreach(Transform faction in factions.items){
			if(faction && ((Faction)faction.GetComponent(typeof(Faction))).factionIndex == index)
				return (Faction)faction.GetComponent(typeof(Faction));
		}
		return null;
	}

	/// <summary>
	/// The player hears the radio of the squads under command, at the radio volume.
	/// </summary>
	public virtual void PlayRadio(AudioClip clip, Squad squad){
		if(clip && squad && squad.factionIndex == FactionIndex.player)
			audioSFX.PlayOneShot(clip, UISettings.code.radioVolume);
	}

	public virtual Transform GetEnterPos(string sceneName){
		return null;
	}

	public virtual void ResetMapAgent(){
	}

	public virtual void SaveGame(){
	}

	public virtual void LoadGame(){
	}
}
