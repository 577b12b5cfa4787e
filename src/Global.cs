using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The campaign's world state: the lists that the world's objects register themselves in, whether
/// a screen holds the player's input, day and night, the radio, and saving and loading the campaign
/// to Global.txt.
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

	// The equipment places of a character, in the order a save lists them.
	private string[] places = {"rifle", "pistol", "launcher", "shirt", "armor", "pants", "shoes", "helmet", "mask", "kneepad", "glove",
		"rifleScope", "rifleSilencer", "pistolSilencer", "rifleFlashlight", "pistolFlashlight",
		"misc1", "misc2", "misc3", "misc4", "misc5", "misc6", "misc7", "misc8", "misc9", "misc10", "misc11", "misc12"};

	public virtual void Awake(){
		if(!Global.code)
			Global.code = this;
		else
			Destroy(gameObject);
	}

	public virtual void Update(){
		// Any screen that takes the player's input pauses the world map.
		onGUI = IsOpen(UIDesktop.code) || IsOpen(UIGameMode.code) || IsOpen(UIGovernment.code) || IsOpen(UISettings.code)
			|| IsOpen(UITown.code) || IsOpen(UIParty.code) || IsOpen(UIInventory.code) || IsOpen(UITrading.code)
			|| IsOpen(UIData.code) || IsOpen(UIDialog.code) || IsOpen(UIMission.code) || IsOpen(UIGarrison.code)
			|| IsOpen(UIConfirmation.code) || IsOpen(UIPrisoners.code) || IsOpen(UIInstruction.code) || IsOpen(UIGameResult.code)
			|| IsOpen(UICheat.code) || IsOpen(UIEvent.code) || IsOpen(UIMenu.code) || IsOpen(UINotice.code);
		// Night lasts from 8 pm to 6 am by the hour that Sky holds, and the sun dims with it.
		if(Sky.code){
			atNight = Sky.code.hour >= 20 || Sky.code.hour < 6;
			sunLight.intensity = atNight ? 0.1f : 1;
		}
		// While the map holds the input, the keys that the settings bind open the datapad and the
		// prisoners, and quick-save or quick-load the campaign.
		if(!onGUI){
			if(Input.GetKeyDown(UISettings.code.keyDatapad)) UIData.code.gameObject.SetActive(true);
			if(Input.GetKeyDown(UISettings.code.keyPrisoners)){ UIPrisoners.code.isCapture = false; UIPrisoners.code.gameObject.SetActive(true); }
			if(Input.GetKeyDown(UISettings.code.keyQuickSave)) SaveGame();
			if(Input.GetKeyDown(UISettings.code.keyQuickLoad)) LoadGame();
		}
	}

	private bool IsOpen(MonoBehaviour screen){
		return screen && screen.gameObject.activeInHierarchy;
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

	/// <summary>
	/// When the party comes back into a scene it left through an entrance, that entrance is where it
	/// enters; otherwise it is the scene's arrival point (an entrance with no scene name), if any.
	/// </summary>
	public virtual Transform GetEnterPos(string sceneName){
		Transform enterPos = null;
		bool back = MapAgent.code && MapAgent.code.lastSceneName == sceneName;
		foreach(Entrance entrance in FindObjectsOfType(typeof(Entrance))){
			if(back ? !enterPos || Vector3.Distance(entrance.transform.position, MapAgent.code.lastPos) < Vector3.Distance(enterPos.position, MapAgent.code.lastPos) : string.IsNullOrEmpty(entrance.sceneName))
				enterPos = entrance.transform;
		}
		return enterPos;
	}

	/// <summary>
	/// Readies the party for a new campaign: no coins, skills, counters, squads or stored items,
	/// nowhere to go, and the character (MapAgent.gen) kept as created.
	/// </summary>
	public virtual void ResetMapAgent(){
		MapAgent agent = MapAgent.code;
		SetAgentStats(new int[24]);
		agent.GetComponent<Storage>().credits = 0;
		agent.GetComponent<Storage>().items.DeleteItems();
		agent.GetComponent<Army>().squads.DeleteItems();
		agent.curLocation = null;
		agent.curArmy = null;
		agent.targetLocation = null;
		agent.agentAction = "";
		agent.lastSceneName = "";
		agent.GetComponent<UnityEngine.AI.NavMeshAgent>().ResetPath();
		agent.canMove = true;
	}

	private int[] GetAgentStats(){
		MapAgent a = MapAgent.code;
		return new int[]{a.reputation, a.karma, a.playerPoints, a.firstaid, a.inventorymanagement, a.heavyequipment, a.trading,
			a.carrying, a.navigation, a.commanding, a.medical, a.looting, a.training, a.playerKills, a.playerTotalKills,
			a.partyKills, a.playerDeathes, a.partyDeathes, a.battlesWon, a.battlesLose, a.moneyMade, a.paydays,
			a.wageNeedsToPay, a.wageDue};
	}

	private void SetAgentStats(int[] s){
		MapAgent a = MapAgent.code;
		a.reputation = s[0]; a.karma = s[1]; a.playerPoints = s[2]; a.firstaid = s[3]; a.inventorymanagement = s[4];
		a.heavyequipment = s[5]; a.trading = s[6]; a.carrying = s[7]; a.navigation = s[8]; a.commanding = s[9];
		a.medical = s[10]; a.looting = s[11]; a.training = s[12]; a.playerKills = s[13]; a.playerTotalKills = s[14];
		a.partyKills = s[15]; a.playerDeathes = s[16]; a.partyDeathes = s[17]; a.battlesWon = s[18]; a.battlesLose = s[19];
		a.moneyMade = s[20]; a.paydays = s[21]; a.wageNeedsToPay = s[22]; a.wageDue = s[23];
	}

	/// <summary>
	/// Writes the campaign to Global.txt: the party, its character, squads and storage, each
	/// faction, each town and the day.
	/// </summary>
	public virtual void SaveGame(){
		MapAgent agent = MapAgent.code;
		Vector3 pos = agent.transform.position;
		ES2.Save(new float[]{pos.x, pos.y, pos.z}, "Global.txt?tag=agentPos");
		ES2.Save(GetAgentStats(), "Global.txt?tag=agentStats");
		ES2.Save(agent.GetComponent<Storage>().credits, "Global.txt?tag=credits");
		ES2.Save(Names(agent.GetComponent<Storage>().items.items), "Global.txt?tag=storage");
		SaveUnit("player", agent.gen);

		Transform[] squads = agent.GetComponent<Army>().squads.items;
		ES2.Save(Names(squads), "Global.txt?tag=squads");
		for(int i = 0; i < squads.Length; i++){
			Squad squad = (Squad)squads[i].GetComponent(typeof(Squad));
			ES2.Save(squad.GetName(), "Global.txt?tag=squad" + i + "name");
			ES2.Save(Names(squad.originalUnits), "Global.txt?tag=squad" + i + "units");
			for(int j = 0; j < squad.originalUnits.Length; j++)
				if(squad.originalUnits[j]) SaveUnit("squad" + i + "unit" + j, (NPCGen)squad.originalUnits[j].GetComponent(typeof(NPCGen)));
		}

		foreach(Transform f in factions.items){
			Faction faction = (Faction)f.GetComponent(typeof(Faction));
			ES2.Save(faction.GetName(), "Global.txt?tag=faction" + f.name + "name");
			ES2.Save(new int[]{faction.relationship, faction.wealth}, "Global.txt?tag=faction" + f.name);
		}
		foreach(Transform t in locations.items){
			Location town = (Location)t.GetComponent(typeof(Location));
			ES2.Save(new int[]{(int)((Army)t.GetComponent(typeof(Army))).factionIndex, town.loyalty, town.tax}, "Global.txt?tag=town" + t.name);
			ES2.Save(Names(town.builtConstructions.items), "Global.txt?tag=town" + t.name + "constructions");
		}
		Texture2D banner = GetFactionByIndex(FactionIndex.player).icon;
		ES2.Save(banner ? banner.name : "", "Global.txt?tag=banner");
		ES2.Save(Sky.code.day, "Global.txt?tag=day");
		ES2.Save(Sky.code.hour, "Global.txt?tag=hour");
		// There is a save to load now.
		UIDesktop.code.btnLoadGame.SetActive(true);
	}

	private string[] Names(Transform[] list){
		string[] names = new string[list.Length];
		for(int i = 0; i < list.Length; i++)
			names[i] = list[i] ? list[i].name : "";
		return names;
	}

	private void SaveUnit(string key, NPCGen gen){
		ES2.Save(gen.characterName, "Global.txt?tag=" + key + "name");
		ES2.Save(new int[]{(int)gen.sex, gen.level, gen.curExp, gen.nextExp, gen.attributePoints, gen.weaponPoints, gen.constitution,
			gen.marksmanship, gen.agility, gen.leadership, gen.intelligence, gen.pistolPoints, gen.smgPoints, gen.shotgunPoints,
			gen.riflePoints, gen.assaultRiflePoints, gen.machinegunPoints, gen.launcherPoints, gen.morale, gen.reputation},
			"Global.txt?tag=" + key + "stats");
		string[] gear = new string[places.Length];
		for(int i = 0; i < places.Length; i++){
			Transform item = (Transform)typeof(NPCGen).GetField(places[i]).GetValue(gen);
			gear[i] = item ? item.name : "";
		}
		ES2.Save(gear, "Global.txt?tag=" + key + "gear");
	}

	private void LoadUnit(string key, NPCGen gen){
		gen.characterName = ES2.Load<string>("Global.txt?tag=" + key + "name");
		int[] s = ES2.Load<int[]>("Global.txt?tag=" + key + "stats");
		gen.sex = (Sex)s[0]; gen.level = s[1]; gen.curExp = s[2]; gen.nextExp = s[3]; gen.attributePoints = s[4]; gen.weaponPoints = s[5];
		gen.constitution = s[6]; gen.marksmanship = s[7]; gen.agility = s[8]; gen.leadership = s[9]; gen.intelligence = s[10];
		gen.pistolPoints = s[11]; gen.smgPoints = s[12]; gen.shotgunPoints = s[13]; gen.riflePoints = s[14];
		gen.assaultRiflePoints = s[15]; gen.machinegunPoints = s[16]; gen.launcherPoints = s[17]; gen.morale = s[18]; gen.reputation = s[19];
		string[] gear = ES2.Load<string[]>("Global.txt?tag=" + key + "gear");
		for(int i = 0; i < places.Length; i++){
			Transform old = (Transform)typeof(NPCGen).GetField(places[i]).GetValue(gen);
			if(old && old.tag == "Insta") Destroy(old.gameObject);
			typeof(NPCGen).GetField(places[i]).SetValue(gen, null);
			Transform prefab = RM.code.FindPrefab(gear[i], RM.code.allItems);
			if(prefab) gen.AddItem(Utility.Instantiate(prefab), places[i], true);
		}
	}

	public virtual Transform FindSquad(string squadName){
		Transform squad = RM.code.FindPrefab(squadName, RM.code.mercSquads.items);
		if(!squad) squad = RM.code.FindPrefab(squadName, RM.code.allSquads.items);
		if(!squad) squad = RM.code.FindPrefab(squadName, RM.code.jobs);
		return squad;
	}

	/// <summary>
	/// Brings the campaign in Global.txt back into a freshly loaded World. The work runs on
	/// Mainframe, which outlives the Core that the reload replaces.
	/// </summary>
	public virtual void LoadGame(){
		if(ES2.Exists("Global.txt"))
			Mainframe.code.StartCoroutine(Loading());
	}

	public virtual IEnumerator Loading(){
		Mainframe.code.NewGame();
		// This is a load, not a new campaign, so the new-game screens stay closed.
		Mainframe.code.newgamePressed = false;
		// The fresh World's objects register themselves within their first frames, and the party's
		// army makes its squads from its list (within a second) before the saved ones join it.
		yield return null;
		while(Application.loadedLevelName != "World" || !Global.code || Global.code.locations.items.Length < FindObjectsOfType(typeof(Location)).Length)
			yield return null;
		yield return new WaitForSeconds(1);
		Global.code.Restore();
	}

	public virtual void Restore(){
		MapAgent agent = MapAgent.code;
		foreach(Transform f in factions.items){
			Faction faction = (Faction)f.GetComponent(typeof(Faction));
			if(!ES2.Exists("Global.txt?tag=faction" + f.name)) continue;
			faction.SetName(ES2.Load<string>("Global.txt?tag=faction" + f.name + "name"));
			int[] values = ES2.Load<int[]>("Global.txt?tag=faction" + f.name);
			faction.relationship = values[0];
			faction.wealth = values[1];
		}
		foreach(Transform t in locations.items){
			if(!ES2.Exists("Global.txt?tag=town" + t.name)) continue;
			Location town = (Location)t.GetComponent(typeof(Location));
			int[] values = ES2.Load<int[]>("Global.txt?tag=town" + t.name);
			((Army)t.GetComponent(typeof(Army))).SetFaction((FactionIndex)values[0]);
			town.loyalty = values[1];
			town.tax = values[2];
			foreach(string constructionName in ES2.Load<string[]>("Global.txt?tag=town" + t.name + "constructions")){
				Transform construction = RM.code.FindPrefab(constructionName, RM.code.constructions.items);
				if(!construction) continue;
				construction = Utility.Instantiate(construction);
				construction.parent = t;
				town.builtConstructions.AddItem(construction);
			}
		}
		Sky.code.day = ES2.Load<int>("Global.txt?tag=day");
		Sky.code.hour = ES2.Load<int>("Global.txt?tag=hour");
		Sky.code.Load();

		float[] pos = ES2.Load<float[]>("Global.txt?tag=agentPos");
		agent.GetComponent<UnityEngine.AI.NavMeshAgent>().Warp(new Vector3(pos[0], pos[1], pos[2]));
		SetAgentStats(ES2.Load<int[]>("Global.txt?tag=agentStats"));
		Storage storage = agent.GetComponent<Storage>();
		storage.credits = ES2.Load<int>("Global.txt?tag=credits");
		foreach(string itemName in ES2.Load<string[]>("Global.txt?tag=storage")){
			Transform item = RM.code.FindPrefab(itemName, RM.code.allItems);
			if(item) storage.AddItem(Utility.Instantiate(item));
		}
		LoadUnit("player", agent.gen);
		agent.gen.icon = agent.gen.sex == Sex.female ? RM.code.iconFemale : RM.code.iconMale;
		Texture2D flag = RM.code.FindTexture(ES2.Load<string>("Global.txt?tag=banner"), RM.code.flags);
		if(flag) GetFactionByIndex(FactionIndex.player).icon = flag;

		string[] squads = ES2.Load<string[]>("Global.txt?tag=squads");
		for(int i = 0; i < squads.Length; i++){
			Transform prefab = FindSquad(squads[i]);
			if(!prefab) continue;
			Transform squad = Utility.Instantiate(prefab);
			Squad script = (Squad)squad.GetComponent(typeof(Squad));
			script.SetName(ES2.Load<string>("Global.txt?tag=squad" + i + "name"));
			// The squad makes its units from originalUnits a frame after it wakes; they are the
			// saved units' own kinds, and their records are put back once they exist.
			string[] units = ES2.Load<string[]>("Global.txt?tag=squad" + i + "units");
			script.originalUnits = new Transform[units.Length];
			for(int j = 0; j < units.Length; j++)
				script.originalUnits[j] = RM.code.FindPrefab(units[j], RM.code.allUnits.items);
			agent.GetComponent<Army>().AddSquad(squad);
			StartCoroutine(RestoreUnits(script, i));
		}
		Mainframe.code.gameStarted = true;
		UIDesktop.code.gameObject.SetActive(false);
	}

	public virtual IEnumerator RestoreUnits(Squad squad, int index){
		yield return null;
		yield return null;
		for(int j = 0; j < squad.originalUnits.Length; j++)
			if(squad.originalUnits[j]) LoadUnit("squad" + index + "unit" + j, (NPCGen)squad.originalUnits[j].GetComponent(typeof(NPCGen)));
	}
}
