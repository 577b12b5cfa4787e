/*
 * Holds the game's shared asset catalogue as one persistent instance reached through RM.code. The
 * first instance to wake claims that static, survives scene loads and fills most of its arrays by
 * loading folders from Resources; later instances destroy themselves. Other code then reads the
 * prefabs, textures, clips and presets straight from the fields, and can look entries up by name
 * with FindPrefab or FindTexture. The small serializable classes group inspector data:
 * per-situation voice clips, first-name pools, music intensity tiers, loot presets and ranks whose
 * display names depend on the UI language.
 */
using UnityEngine;

[System.Serializable]
public class Voice{
public AudioClip[] idle;
public AudioClip[] moving;
public AudioClip[] ok;
public AudioClip[] engaging;
public AudioClip[] tangoDown;
public AudioClip[] clear;
public AudioClip[] takecover;
public AudioClip[] needHelp;
public AudioClip[] takingCasualty;
public AudioClip[] retreat;
public AudioClip[] hurt;
}
[System.Serializable]
public class CharacterName{
public string[] maleFirstNames;
public string[] femaleFirstNames;
}
[System.Serializable]
public class MusicSet{
public AudioClip ambient;
public AudioClip low;
public AudioClip med;
public AudioClip high;
}
[System.Serializable]
public class LootPreset{
public string presetName;
public Transform[] loots;
public bool generateRandomItems;
}
[System.Serializable]
public class Rank{
public Texture2D icon;
public int level;
public string[] names;
/// <summary>
/// Indexes names by the current UI language number, so names needs an entry for every language:
/// with language 1 it returns names[1], and an index past the end throws.
/// </summary>
public virtual  string GetName (){
return names[UISettings.code.language];
}
}
[System.Serializable]
public class RM:MonoBehaviour{
/// <summary>
/// Set by the first instance's Awake and left unchanged by later ones, so every reader sees the
/// same catalogue.
/// </summary>
public static RM code;

public Texture2D logo;
public Texture2D mapIconPlayer;
public Texture2D mapIconInventory;
public Texture2D indicatorIconDot;
public Texture2D indicatorIconDiamond;
public Texture2D indicatorIconDialog;
public Texture2D indicatorIconMerc;
public Texture2D indicatorIconMerchant;
public Texture2D indicatorIconWeaponShop;
public Texture2D indicatorIconClothShop;
public Texture2D indicatorIconPlayerSquadUnit;
public Texture2D indicatorRetreat;
public Texture2D indicatorIconInventory;

public Transform objectIndicator;
public Transform worldMapIconLocation;
public Transform worldMapIconArmy;
public Transform worldMapIconMission;

public Transform fxHitMetal;
public Transform fxHitWood;
public Transform fxHitGlass;
public Transform fxHitDirt;
public Transform fxHitSoftbody;
public Transform fxHitConcrete;
public Transform fxHitFlesh;
public Transform fxHitWater;
public Transform fxHitChain;

public Transform fxFireGrenade;
public Transform fxSmokeGrenade;

public Transform motar;
public Transform grenade;
public Transform rifleGrenade;
public Transform smokeGrenade;

public Transform destinationMarker;

public Material skybox;

public Transform[] bloodDecals;

public Transform fpsPlayer;

public Voice[] femaleVoices;
public Voice[] maleVoices;

/// <summary>
/// These arrays, together with jobs, flags, squadIcons and the customization arrays below, are
/// overwritten by LoadResources during Awake, so values set for them in the inspector do not
/// survive.
/// </summary>
public Transform[] allItems;
public Transform[] attachments;
public Transform[] heavyEquipments;
public Transform[] heavyEquipmentAmmos;
public Transform[] weapons;
public Transform[] ammos;
public Transform[] clothing;
public Transform[] items;
/// <summary>
/// The CommonArray fields must already exist when LoadResources runs, because it writes
/// constructions.items and mercSquads.items and adds to allSquads directly.
/// </summary>
public CommonArray constructions;
public Transform[] jobs;
public CommonArray allSquads;
public CommonArray allUnits;
public CommonArray mercSquads;


public Transform inventoryBox;
public Transform flag;
public object reinforcementDropship;
public Transform coin;

public Transform battleZone;

public Transform inventorySlot;
public Transform dialogQuestionButton;
public Transform eventQuestionButton;
public Transform partyQuestionButton;
public Transform townDialogButton;
public Transform unitInfoSlot;

public Transform mapIcon;
public Transform interactionIcon;

public Transform companionProfileButton;
public Transform questButton;

public Transform squadButton;
public Transform squadItemButton;
public Transform squadBoughtItemButton;
public Transform squadRevealer;

public Transform rollHintText;

public Transform squadInfo;

public Transform unitIcon;
public Transform unitNameText;

public Texture2D iconHeadShot;
public Texture2D iconFemale;
public Texture2D iconMale;
public Texture2D iconStand;
public Texture2D iconCrouch;
public Texture2D iconProne;
public Texture2D iconBurst;
public Texture2D iconAuto;
public Texture2D iconSingle;
public Texture2D iconLocked;
public Texture2D silverStar;
public Texture2D goldenStar;
public Texture2D veteranStar;

public Texture2D artEnterVillage;
public Texture2D artSkirmish;
public Texture2D artSkirmishWin;
public Texture2D artSeigeWin;
public Texture2D artDefenceWin;

public Texture2D[] flags;

public Transform gotoMarker;
public Transform formationV;

public Transform townHeader;
public Transform destinationInfoHeader;

public Transform mapDestinationMarker;
public Transform squadMapDestinationIcon;
public Transform squadMapIcon;
public Transform unitMapIcon;

public AudioClip sndLevelUp;
public AudioClip sndDryfire;
public AudioClip sndReload;
public AudioClip sndCoin;
public AudioClip sndTerritoryCaptured;
public AudioClip sndPointerEnter;
public AudioClip sndPointerExit;

public AudioClip sndBrightChin;

public AudioClip[] sndStepGrass;
public AudioClip[] sndStepMetal;
public AudioClip[] sndStepConcrete;

public AudioClip sndUra;
public AudioClip sndError;

public AudioClip sndUseMedkit;

public MusicSet[] musicSets;

public Transform battleSound;

public Texture2D cursorNormal;
public Texture2D cursorEnter;
public Texture2D cursorAttack;
public Texture2D cursorAdd;
public Texture2D cursorRemove;

public LootPreset[] lootPresets;

public string[] deserts;
public string[] grasslands;
public string[] forests;
public string[] plainforestsLarge;
public string[] plainforestsSmall;

public Texture2D[] squadIcons;

//Appearance
public Texture2D[] maleComplexions;
public Texture2D[] femaleComplexions;

public Transform[] femaleHeads;
public Transform[] maleHeads;

public Transform[] femaleHairs;
public Transform[] maleHairs;

public Color[] hairColors;
public Texture2D[] eyeTextures;

public Transform[] clothingFemale;
public Transform[] clothingMale;
public Transform baseFemale;
public Transform baseMale;
public Texture2D[] clothingTextures;

public CharacterName[] characterNames;

public Rank[] ranks;

public Transform emptySquadPrefab;

public AudioSource aud;

public Transform trader;

/// <summary>
/// Only the first instance loads resources and persists; a duplicate, such as one placed in a later
/// scene, destroys its own GameObject so RM.code keeps pointing at the original.
/// </summary>
public virtual void Awake (){
	if (!RM.code) {
		RM.code = this;
		DontDestroyOnLoad (this.gameObject);
		LoadResources ();
	}
	else
		Destroy (this.gameObject);
}

public virtual void Start (){
	// aud is filled here rather than in Awake, so it stays unset until this object's Start has
	// run.
	aud = this.GetComponent(typeof(AudioSource)) as AudioSource;
}

public virtual  void LoadResources (){
	// Frees assets no longer referenced before the arrays below are refilled from Resources.
	Resources.UnloadUnusedAssets ();

	// Load All Troops
	UnityScript.Lang.Array objs = new UnityScript.Lang.Array (Resources.LoadAll ("Factions/Player/Squads", typeof(Transform)));
	// These player-faction squad prefabs replace mercSquads' items and are flagged as mercenaries
	// at the end of this method.
	mercSquads.items = (Transform[])objs.ToBuiltin (typeof(Transform));

	// Load All Jobs
	objs = new UnityScript.Lang.Array (Resources.LoadAll ("Jobs", typeof(Transform)));
	jobs = (Transform[])objs.ToBuiltin (typeof(Transform));

	// Load All Squad Flags
	objs = new UnityScript.Lang.Array (Resources.LoadAll ("Flags", typeof(Texture2D)));
	flags = (Texture2D[])objs.ToBuiltin (typeof(Texture2D));

	// Load Squad Icons
	objs = new UnityScript.Lang.Array (Resources.LoadAll ("SquadIcons", typeof(Texture2D)));
	squadIcons = (Texture2D[])objs.ToBuiltin (typeof(Texture2D));

	// Load Props
	objs = new UnityScript.Lang.Array (Resources.LoadAll ("Props/Items", typeof(Transform)));
	items = (Transform[])objs.ToBuiltin (typeof(Transform));

	objs = new UnityScript.Lang.Array (Resources.LoadAll ("Props/Weapons", typeof(Transform)));
	weapons = (Transform[])objs.ToBuiltin (typeof(Transform));

	objs = new UnityScript.Lang.Array (Resources.LoadAll ("Props/HeavyEquipment", typeof(Transform)));
	heavyEquipments = (Transform[])objs.ToBuiltin (typeof(Transform));
	objs = new UnityScript.Lang.Array (Resources.LoadAll ("Props/HeavyEquipmentAmmo", typeof(Transform)));
	heavyEquipmentAmmos = (Transform[])objs.ToBuiltin (typeof(Transform));

	objs = new UnityScript.Lang.Array (Resources.LoadAll ("Props/Attachments", typeof(Transform)));
	attachments = (Transform[])objs.ToBuiltin (typeof(Transform));

	objs = new UnityScript.Lang.Array (Resources.LoadAll ("Props/Ammo", typeof(Transform)));
	ammos = (Transform[])objs.ToBuiltin (typeof(Transform));

	objs = new UnityScript.Lang.Array (Resources.LoadAll ("Props/Clothing", typeof(Transform)));
	clothing = (Transform[])objs.ToBuiltin (typeof(Transform));

	objs = new UnityScript.Lang.Array (Resources.LoadAll ("Constructions", typeof(Transform)));
	constructions.items = (Transform[])objs.ToBuiltin (typeof(Transform));

	objs = new UnityScript.Lang.Array (Resources.LoadAll ("Customization/Complexions/Male", typeof(Texture2D)));
	maleComplexions = (Texture2D[])objs.ToBuiltin (typeof(Texture2D));

	objs = new UnityScript.Lang.Array (Resources.LoadAll ("Customization/Complexions/Female", typeof(Texture2D)));
	femaleComplexions = (Texture2D[])objs.ToBuiltin (typeof(Texture2D));

	objs = new UnityScript.Lang.Array (Resources.LoadAll ("Customization/Clothing/Textures", typeof(Texture2D)));
	clothingTextures = (Texture2D[])objs.ToBuiltin (typeof(Texture2D));

	// Load All Squads
	objs = new UnityScript.Lang.Array (Resources.LoadAll ("NPC Squads", typeof(Transform)));
	Transform[] squads = (Transform[])objs.ToBuiltin (typeof(Transform));

	// Unlike the other lists, NPC squads are not assigned as a whole: each non-null prefab is
	// passed to allSquads.AddItemDifferentObject, and allSquads is not cleared here first.
	foreach(Transform up in squads)if(up)allSquads.AddItemDifferentObject(up);

	//Load all the items into public array allItems
	objs = new UnityScript.Lang.Array (Resources.LoadAll ("Props", typeof(Transform)));
	// allItems is loaded from the Props root in its own call, separate from the per-category Props
	// arrays above.
	allItems = (Transform[])objs.ToBuiltin (typeof(Transform));

	//Load all the hairs
	objs = new UnityScript.Lang.Array (Resources.LoadAll ("Customization/Hairs/Male", typeof(Transform)));
	maleHairs = (Transform[])objs.ToBuiltin (typeof(Transform));

	objs = new UnityScript.Lang.Array (Resources.LoadAll ("Customization/Hairs/Female", typeof(Transform)));
	femaleHairs = (Transform[])objs.ToBuiltin (typeof(Transform));

	//Load all clothes
	objs = new UnityScript.Lang.Array (Resources.LoadAll ("Customization/Clothing/Male", typeof(Transform)));
	clothingMale = (Transform[])objs.ToBuiltin (typeof(Transform));

	objs = new UnityScript.Lang.Array (Resources.LoadAll ("Customization/Clothing/Female", typeof(Transform)));
	clothingFemale = (Transform[])objs.ToBuiltin (typeof(Transform));

	objs = new UnityScript.Lang.Array (Resources.LoadAll ("Customization/Heads/Female", typeof(Transform)));
	femaleHeads = (Transform[])objs.ToBuiltin (typeof(Transform));

	objs = new UnityScript.Lang.Array (Resources.LoadAll ("Customization/Heads/Male", typeof(Transform)));
	maleHeads = (Transform[])objs.ToBuiltin (typeof(Transform));

	objs = null;

	//This will set all troops as mercenaries
	if(mercSquads.items.Length > 0){
	foreach(Transform up in mercSquads.items){
		if(up)((up.GetComponent(typeof(Squad)) as Squad)).isMerc = true;
	}
	}

}
//Find a prefab from an array by its name
public virtual  Transform FindPrefab (object targetName, Transform[] source){
	foreach(Transform up in source){
		if(up && object.Equals(up.name, targetName))return up;
		
	}
return null;
}
//Find a texture from an array by its name
public virtual  Texture2D FindTexture (object targetName, Texture2D[] source){
	foreach(Texture2D up in source){
		if(up && object.Equals(up.name, targetName))return up;
		
	}
return null;
}
}
