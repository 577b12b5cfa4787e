/*
 * Keeps one army's squads, prisoners and loose units as a Unity component, and ties the army to a
 * faction, the global army list and its on-map flag and world-map icon. Start schedules CS every
 * second and runs Initiate, which hides the model, registers the army, applies the faction, and
 * then builds squads and prisoners from prefabs over several frames. In battle, SpawnSquads places
 * undeployed squads at random spawners until 60 units are out, and after that feeds further squads
 * in one at a time through the reinforcement path. AutoCombat settles a fight by strength ratio
 * through KillPercentOfUnits, and may merge armies and destroy the loser. Which registration lists
 * are used depends on whether a Location component is present.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Army : MonoBehaviour {
	private Transform myTransform;
	private Camera mainCamera;
	private MapArmy _MapArmy;
	
	public int lootPresetIndex = 0;	//loot preset list index
	
	public string[] names;
	public FactionIndex factionIndex;
	public Faction faction;
	
	public Transform leader;
	public Transform[] possibleSquads;
	public int maxSquadCount;
	public Range squadCountRange;
	/// <summary>
	/// squads, prisoners and unassignedUnits start as prefab Transforms; the generation coroutines
	/// instantiate the entries they read from each list's items.
	/// </summary>
	public CommonArray squads;
	public CommonArray prisoners;
	public CommonArray unassignedUnits;
	
	[HideInInspector]
	public int destroyTime;
	private int curTime;
	
	/// <summary>
	/// GetDeployedUnitsNum overwrites this on every call, so it holds the last count taken, not a
	/// live value.
	/// </summary>
	public int curDeployedUnitNum;
	
	private Vector3 targetDest;
	
	public Transform autoCombatTargetArmy;
	
	/// <summary>
	/// CS lowers this by one each second while the pause panel is inactive; nothing here clamps it,
	/// so it keeps falling below zero.
	/// </summary>
	public int immuneOfAttack;
	
	/// <summary>
	/// EnterCombat fills this and combatStartStrength with a snapshot of GetUnitsLeft and
	/// GetStrength.
	/// </summary>
	public int combatStartUnitsCount;
	public int combatStartStrength;
	
	/// <summary>
	/// SpawnSquads sets this once deployed units reach 60; from then on, undeployed squads go
	/// through CallReinforcement instead of spawners, until ExitCombat clears it.
	/// </summary>
	private bool canCallReinforcement;
	
	/// <summary>
	/// Only one reinforcement runs at a time: CallReinforcement does nothing while this is set, and
	/// ReinforcementGo clears it.
	/// </summary>
	private Transform reinforcementSquad;
	
	/// <summary>
	/// Set at the end of GenerateSquads; until then GetUnitsLeft never destroys an empty army, so a
	/// fresh army is not removed before its units exist.
	/// </summary>
	private bool squadGenerated = false;
	
	public GameObject rend;
	public Transform flag;
	public Transform worldMapIcon;
	public bool showFlag = false;
	/// <summary>
	/// Only CheckFlagVisibility updates this, and only when a camera exists and MapAgent has no
	/// current army.
	/// </summary>
	public bool inDistance = false;
	
	public virtual void Awake(){
		inDistance = false;
		
		myTransform = transform;
		
		_MapArmy = (MapArmy)GetComponent(typeof(MapArmy));
		
		// The first child is taken as the visual model that Initiate hides and RefreshFlag shows
		// or hides.
		if(transform.childCount > 0)	rend = transform.GetChild(0).gameObject;
	}
	
	public virtual void Start(){
		// CS first runs one second after start and then every second, driving RefreshFlag and the
		// immuneOfAttack countdown.
		InvokeRepeating("CS", 1, 1);
		InvokeRepeating("CS60", 60, 60);
		
		StartCoroutine(Initiate());
	}

	/// <summary>
	/// Blank entries in names are overwritten with the object name, so the array is changed in
	/// place. The entry at the language index is returned; with two names and language 2, the
	/// object name is used instead.
	/// </summary>
	public virtual string GetName(){
		for (int i = 0; i < names.Length; i++){
			if(names[i] == "")	names[i] = transform.name;
		}
		
		string localizedName = null;
		if(names.Length > UISettings.code.language)	localizedName = names[UISettings.code.language];
		else 	localizedName = transform.name;
		
		return localizedName;
	}
	
	public virtual IEnumerator Initiate (){
		//Turn off rend at first so not see slow start
		if(rend)	rend.SetActive(false);
		yield return null;
		
		//Add myself to the global army list
		if(!GetComponent(typeof(Location))){
			// Locations are kept out of Global.armies; OnDestroy applies the same Location test
			// when removing.
			Global.code.armies.AddItemDifferentObject(transform);
		}
		
		//set self to correct faction
		SetFaction(factionIndex);
		// Three empty frames pass between setting the faction and building squads; GenerateSquads
		// and GeneratePrisoners then run side by side as separate coroutines.
		yield return null;
		yield return null;
		yield return null;
		
		//Generate unit in squads & attach to this object
		StartCoroutine(GenerateSquads());
		
		StartCoroutine(GeneratePrisoners());
	}
	
	public virtual IEnumerator GenerateSquads (){
		Transform squad = null;
		
		SetFaction(factionIndex);
		
		//首先生成subordinate squad
		if(factionIndex != FactionIndex.player){
			//if no custom squad defined(possibleSquads), and faction is spawnable
			if(possibleSquads.Length <= 0 )	possibleSquads = faction.factionSquads;	
			
			//if still no possible squads defined, check if any prefabricated squads is included.
			//go to next step if yes
			if(possibleSquads.Length > 0){
				// The list is cleared only when a squad pool exists, so player armies and armies
				// with no pool keep whatever squads were set up in the inspector.
				squads.ClearItems();
				
				//randomize squad count
				if(maxSquadCount == 0)	maxSquadCount = 5;
				// Example: maxSquadCount 0 becomes 5, and Random.Range(2.5, 5) cast to int gives 2
				// to 4, or 5 if the float lands exactly on the top. The result is written back, so
				// another call starts from the smaller number.
				maxSquadCount = (int)Random.Range(maxSquadCount * 0.5f, (float)maxSquadCount);
				// A range with both ends non-zero overrides that: min 3 and max 6 give Floor of a
				// float in [3, 6], almost always 3 to 5.
				if(squadCountRange.min != 0 && squadCountRange.max != 0)	maxSquadCount = (int)Mathf.Floor(Random.Range(squadCountRange.min, squadCountRange.max));
				if(maxSquadCount < 1)	maxSquadCount = 1;
				var count = 0;
				while(count < maxSquadCount){
					// Squads are drawn with replacement, so the same prefab can appear several
					// times.
					squad = possibleSquads[Random.Range(0, possibleSquads.Length)];
					squads.AddItem(squad);
					count++;
				}
			}
		}
		
		//create several squads base on squad index
		Transform[] squadItems = squads.items;
		for(int i = 0; i < squadItems.Length; i++){
			if(squadItems[i]){
				squadItems[i] = InstantiateSquad(squadItems[i]);
			}
			// One entry is handled per frame, which spreads instantiation over frames;
			// squadGenerated stays false until all squads and loose units are done.
			yield return null;
		}
		
		Transform[] unitItems = unassignedUnits.items;
		for(int j = 0; j < unitItems.Length; j++){
			if(unitItems[j]){
				// Loose units are cloned and parented directly, with no faction or army set on
				// them.
				unitItems[j] = Utility.Instantiate(unitItems[j]);
				unitItems[j].parent = transform;
			}
			yield return null;
		}
		squadGenerated = true;
	}
	
	public virtual IEnumerator GeneratePrisoners (){
		SetFaction(factionIndex);
		
		Transform[] prisonerItems = prisoners.items;
		for(int j = 0; j < prisonerItems.Length; j++){
			if(prisonerItems[j]){
				prisonerItems[j] = InstantiateSquad(prisonerItems[j]);
			}
			yield return null;
		}
	}

	/// <summary>
	/// Clones a squad prefab, gives it this army's faction and army link, and parents it under this
	/// object; the prefab must carry a Squad component.
	/// </summary>
	public virtual Transform InstantiateSquad (Transform _squad){
		Transform squad;
		squad = Utility.Instantiate(_squad);
		((Squad)squad.GetComponent(typeof(Squad))).SetFaction(factionIndex);
		((Squad)squad.GetComponent(typeof(Squad))).army = this;
		squad.parent = myTransform;
		return squad;
	}

	/// <summary>
	/// Does nothing when the squad is already listed. Otherwise the squad leaves its previous
	/// army's list, loses its combat and deployed flags, takes this faction and is dropped from
	/// prisoners, so a freed prisoner becomes a normal squad.
	/// </summary>
	public virtual void AddSquad (Transform squad){
		if(squads.AddItemDifferentObject(squad)){
			var script = (Squad)squad.GetComponent(typeof(Squad));
			
			if(script.army && script.army != this){
				script.army.squads.RemoveItem(squad);
			}
			
			script.inCombat = false;
			script.deployed = false;
			script.SetFaction(factionIndex);
			
			prisoners.RemoveItem(squad);
			
			script.army = this;
			squad.parent = myTransform;
			
			RefreshFlag();
		}
	}

	public virtual void AddPrisoner (Transform unit){
		// A unit that is already held is ignored; a new one is untagged and taken off the global
		// surrendered list.
		if(prisoners.AddItemDifferentObject(unit)){
			unit.parent = myTransform;
			unit.gameObject.tag = "Untagged";
			
			Global.code.surrenderedUnits.RemoveItem(unit);
		}
	}

	public virtual void AddUnit (Transform unit){
		if(unassignedUnits.AddItemDifferentObject(unit)){
			unit.parent = myTransform;
			unit.gameObject.tag = "Untagged";
		}
	}

	public virtual void Update (){
		if(!mainCamera && Camera.main){
			mainCamera = Camera.main;
		}
		// Flag and icon upkeep runs only when no Player.code exists; otherwise showFlag is
		// cleared, and RefreshFlag deactivates the flag and icon on its next tick.
		if(!Player.code && mainCamera){
			if (flag){
				// Each axis is written back separately, so the flag ends with a fixed world yaw of
				// 45 degrees and no tilt, whatever the army's heading.
				Vector3 flagAngles = flag.eulerAngles;
				flagAngles.y = 45;
				flag.eulerAngles = flagAngles;
				flagAngles = flag.eulerAngles;
				flagAngles.x = 0;
				flag.eulerAngles = flagAngles;
				flagAngles = flag.eulerAngles;
				flagAngles.z = 0;
				flag.eulerAngles = flagAngles;
			}
			// WorldToScreenPoint gives pixel coordinates, which suits an icon parented under a UI
			// holder.
			if(worldMapIcon)	worldMapIcon.position = mainCamera.WorldToScreenPoint(myTransform.position);
			
			CheckFlagVisibility();
		}
		else{
			showFlag = false;
		}
	}

	/// <summary>
	/// The object leaves the old faction's list before joining the new one, so it sits in one
	/// faction at a time; Location objects use territories and others use armies. With
	/// FactionIndex.none it joins nothing, and faction keeps pointing at the old faction. Every
	/// current squad is switched as well.
	/// </summary>
	public virtual void SetFaction (FactionIndex _factionIndex){
		if(faction){
			if(GetComponent(typeof(Location)))	faction.territories.RemoveItem(transform);
			else faction.armies.RemoveItem(transform);
		}
		
		factionIndex = _factionIndex;
		
		if(factionIndex != FactionIndex.none){
			faction = Global.code.GetFactionByIndex(factionIndex);
			if(GetComponent(typeof(Location)))	faction.territories.AddItemDifferentObject(transform);
			else faction.armies.AddItemDifferentObject(transform);
		}
		
		foreach(Transform squad in squads.items){
			if(squad)	((Squad)squad.GetComponent(typeof(Squad))).SetFaction(factionIndex);
		}
		
		RefreshFlag();
	}

	/// <summary>
	/// The placement loop never yields; only the combat-entry pass waits, 0.1 s per list entry,
	/// null entries included. Example: with 50 units out, a 12-unit squad is placed; the next squad
	/// sees 62, so the flag is set and later squads in this call are skipped. On later calls,
	/// undeployed squads go to CallReinforcement whenever the count is back under 60.
	/// </summary>
	public virtual IEnumerator SpawnSquads (Transform[] squadSpawners){
		Transform spawner;
		int i;
		
		for(i = 0; i < squads.items.Length; i++){
			if(squads.items[i]){
				//limit the total deployed units to 60 each time
				if(GetDeployedUnitsNum() < 60){
					if(!canCallReinforcement){
						if(!((Squad)squads.items[i].GetComponent(typeof(Squad))).deployed && !((Squad)squads.items[i].GetComponent(typeof(Squad))).fleeing){
							// squadSpawners must not be empty here; a random spawner is chosen for
							// each squad.
							spawner = squadSpawners[Random.Range(0, squadSpawners.Length)];
							((Squad)squads.items[i].GetComponent(typeof(Squad))).deployed = true;
							squads.items[i].position = GetSpawnPoint(spawner);
						}
					}
					else{
						if(squads.items[i].GetComponent(typeof(Squad))  && !((Squad)squads.items[i].GetComponent(typeof(Squad))).deployed && !((Squad)squads.items[i].GetComponent(typeof(Squad))).fleeing){
							CallReinforcement(squads.items[i]);
						}
					}
				}
				else{
					canCallReinforcement = true;
				}
			}
		}
		
		if(UIStrategy.code.combatStarted){
			foreach(Transform squad in squads.items){
				if(squad && ((Squad)squad.GetComponent(typeof(Squad))).deployed && !((Squad)squad.GetComponent(typeof(Squad))).fleeing){
					((Squad)squad.GetComponent(typeof(Squad))).EnterCombat();
				}
				
				yield return new WaitForSeconds(0.1f);
			}
		}
	}
	
	/// <summary>
	/// Example: radius 10 and a spawner at (100, 0, 50) give x in [90, 110], z in [40, 60] and a
	/// height 2000 above the spawner, so the spread is a square, not a circle.
	/// </summary>
	private Vector3 GetSpawnPoint (Transform squadSpawner){
		var spawnPoint = new Vector3(0, 0, 0);
		var radius = ((SquadSpawner)squadSpawner.GetComponent(typeof(SquadSpawner))).radius;
		spawnPoint = squadSpawner.position + new Vector3(Random.Range(-radius, radius), 2000, Random.Range(-radius, radius));
		return spawnPoint;
	}
	
	/// <summary>
	/// Skipped while a reinforcement is in progress, and also when GetReinforcementPoint returns
	/// null; the squad then stays undeployed and can be tried again on a later SpawnSquads call.
	/// </summary>
	private void CallReinforcement (Transform squad){
		if(!reinforcementSquad){
			var spawnTransform = GetReinforcementPoint();
		
			if(spawnTransform){
				reinforcementSquad = squad;
				reinforcementSquad.position = spawnTransform.position;
				reinforcementSquad.forward = spawnTransform.forward;
				//spawn units in and call them to attack automatically
				if(((Waypoint)spawnTransform.GetComponent(typeof(Waypoint))).dropship){
					var dropship = Utility.Instantiate((Transform)RM.code.reinforcementDropship);
					dropship.position = spawnTransform.position;
					((ReinforcementDropship)dropship.GetChild(0).GetComponent(typeof(ReinforcementDropship))).army = this;
					var radius = ((Waypoint)spawnTransform.GetComponent(typeof(Waypoint))).radius;
					dropship.position = dropship.position + new Vector3(Random.Range(-radius, radius), 0, Random.Range(-radius, radius));
					var rndAngle = Random.Range(0,360);
					Vector3 dropshipAngles = dropship.eulerAngles;
					dropshipAngles.y = rndAngle;
					dropship.eulerAngles = dropshipAngles;
				}
				else{
					Dropin();
				}
			}
		}
	}
	
	public virtual void Dropin (){
		if(reinforcementSquad){
			((Squad)reinforcementSquad.GetComponent(typeof(Squad))).deployed = true;
			StartCoroutine(ReinforcementGo());
		}
	}
	
	/// <summary>
	/// After one second the squad enters combat, gets alertLevel 15 and charges; clearing
	/// reinforcementSquad afterwards lets the next reinforcement be called.
	/// </summary>
	private IEnumerator ReinforcementGo(){

		yield return new WaitForSeconds(1);	//add delay for exit dropship
		
		((Squad)reinforcementSquad.GetComponent(typeof(Squad))).EnterCombat();
		((Squad)reinforcementSquad.GetComponent(typeof(Squad))).alertLevel = 15;
		((Squad)reinforcementSquad.GetComponent(typeof(Squad))).Charge();
		
		reinforcementSquad = null;
	}

	/// <summary>
	/// One random position is tried per call, with no retry. Dropship points must be more than 100
	/// units from the player and ground points more than 50; a pick that is too close returns null.
	/// With no reinforcement positions, a random squad spawner is used without a distance check.
	/// </summary>
	private Transform GetReinforcementPoint (){
		Transform spawnTransform = null;
		Transform dest = null;
		if(Global.code.reinforcementPositions.items.Length > 0){
			spawnTransform = Global.code.reinforcementPositions.items[Random.Range(0, Global.code.reinforcementPositions.items.Length)];
			if(((Waypoint)spawnTransform.GetComponent(typeof(Waypoint))).dropship){
				if(Vector3.Distance(Player.code.transform.position,spawnTransform.position) > 100){	//reject the reinforcement that is too close
					dest = spawnTransform;
				}
			}else if(Vector3.Distance(Player.code.transform.position,spawnTransform.position) > 50){	//reject the reinforcement that is too close
				dest = spawnTransform;
			}
		}
		else{
			//use squadspawned temporarily
			spawnTransform = Global.code.squadSpawners.items[Random.Range(0, Global.code.squadSpawners.items.Length)];
			dest = spawnTransform;
		}
		
		return dest;
	}

	/// <summary>
	/// Counts only squads that are deployed, still have units, and are neither retreating nor
	/// fleeing; GetDeployedUnitsLeft differs by also counting retreating squads.
	/// </summary>
	public virtual int GetDeployedUnitsNum (){
		curDeployedUnitNum = 0;
		
		foreach(Transform squad in squads.items){
			if(squad && ((Squad)squad.GetComponent(typeof(Squad))).deployed && ((Squad)squad.GetComponent(typeof(Squad))).GetUnitsLeft() > 0 && !((Squad)squad.GetComponent(typeof(Squad))).retreating && !((Squad)squad.GetComponent(typeof(Squad))).fleeing)	curDeployedUnitNum += ((Squad)squad.GetComponent(typeof(Squad))).GetUnitsLeft();
		}
		
		return curDeployedUnitNum;
	}

	public virtual void EnterCombat (){
		combatStartUnitsCount = GetUnitsLeft();
		combatStartStrength = GetStrength();
	}

	/// <summary>
	/// Fleeing is cleared on every squad before it exits combat; ArrangeItems then tidies the list,
	/// and reinforcement calls stay off until 60 deployed units are reached again.
	/// </summary>
	public virtual void ExitCombat (){
		if((squads.items).Length > 0){
			foreach(var squad in squads.items){
				if(squad){
					((Squad)squad.GetComponent(typeof(Squad))).fleeing = false;
					((Squad)squad.GetComponent(typeof(Squad))).ExitCombat();
				}
			}
		}
		
		squads.ArrangeItems();
		
		canCallReinforcement = false;
		
		if(worldMapIcon)	((WorldMapIcon)worldMapIcon.GetComponent(typeof(WorldMapIcon))).Initiate(this);
		if(flag)	((Flag)flag.GetComponent(typeof(Flag))).Initiate(this);
	}

	public virtual int GetDeployedUnitsLeft (){
		var total = 0;
		foreach (var squad in squads.items){
			if (squad && ((Squad)squad.GetComponent(typeof(Squad))).deployed && !((Squad)squad.GetComponent(typeof(Squad))).fleeing)	total += ((Squad)squad.GetComponent(typeof(Squad))).GetUnitsLeft();
		}
		return total;
	}

	/// <summary>
	/// Fleeing squads are left out, and each loose unit counts as one. Once squads are generated, a
	/// map army with no units destroys itself unless it is MapAgent's current army; Unity defers
	/// Destroy, so the caller still gets the count, usually 0.
	/// </summary>
	public virtual int GetUnitsLeft (){
		var total = 0;
		foreach (var squad in squads.items){
			if (squad && !((Squad)squad.GetComponent(typeof(Squad))).fleeing)	total += ((Squad)squad.GetComponent(typeof(Squad))).GetUnitsLeft();
		}
		
		total += unassignedUnits.items.Length;
		
		if(squadGenerated && total <= 0){
			if(GetComponent(typeof(MapArmy))){
				if(!MapAgent.code.curArmy || MapAgent.code.curArmy != transform)	Destroy(gameObject);
			}
		}
		
		return total;
	}

	public virtual int GetStrength (){
		var total = 0;
		foreach (var squad in squads.items){
			if (squad && !((Squad)squad.GetComponent(typeof(Squad))).fleeing)	total += ((Squad)squad.GetComponent(typeof(Squad))).GetStrength();
		}
		return total;
	}

	/// <summary>
	/// Ten percent of strength, truncated: strength 12345 gives 1234.
	/// </summary>
	public virtual int GetPayAndGoPrice (){
		return (int)(GetStrength() * 0.1f);
	}

	/// <summary>
	/// Thresholds are strict: 10000 gives 0, 15000 gives 1, 15001 gives 2, and anything above 40000
	/// gives 5.
	/// </summary>
	public virtual int GetStarLevel (){
		var total = GetStrength();
		
		var starLevel = 0;
		if (total > 10000){
			starLevel = 1;
			if (total > 15000){
				starLevel = 2;
				if (total > 20000){
					starLevel = 3;
					if (total > 30000){
						starLevel = 4;
						if (total > 40000){
							starLevel = 5;
						}
					}
				}
			}
		}
		return starLevel;
	}
	
	public virtual void CS (){
		if(!UICombat.code.pausePanel.activeSelf)immuneOfAttack -= 1;
		RefreshFlag();
	}
	
	//used to update flag, called every second and when squads or faction change
	private void RefreshFlag (){
		// Mission objects never get a flag; others get one instantiated once, parented with zero
		// local tilt, and scaled 0.7 for armies or 2 for locations.
		if(!GetComponent(typeof(Mission)) && !flag){
			flag = Utility.Instantiate(RM.code.flag);
			flag.parent = transform;
			Vector3 flagAngles = flag.localEulerAngles;
			flagAngles.x = 0;
			flag.localEulerAngles = flagAngles;
			flagAngles = flag.localEulerAngles;
			flagAngles.z = 0;
			flag.localEulerAngles = flagAngles;
			((Flag)flag.GetComponent(typeof(Flag))).Initiate(this);
			if(!GetComponent(typeof(Location)))	flag.localScale = new Vector3(0.7f, 0.7f, 0.7f);
			else	flag.localScale = new Vector3(2, 2, 2);
			flag.localPosition = Vector3.zero;
		}
		
		// Icons are made only in the World scene and are chosen by component: Location first, then
		// Mission, else army. Each icon starts inactive under the UI holder.
		if(!worldMapIcon && Application.loadedLevelName == "World"){
			if(GetComponent(typeof(Location)))	worldMapIcon = Utility.Instantiate(RM.code.worldMapIconLocation);
			else if(GetComponent(typeof(Mission)))	worldMapIcon = Utility.Instantiate(RM.code.worldMapIconMission);
			else worldMapIcon = Utility.Instantiate(RM.code.worldMapIconArmy);
			worldMapIcon.SetParent(UICombat.code.objectIndicatorHolder);
			((WorldMapIcon)worldMapIcon.GetComponent(typeof(WorldMapIcon))).Initiate(this);
			worldMapIcon.gameObject.SetActive(false);
		}
		
		// While shown, Initiate is rerun on the flag and icon on every pass, which means once a
		// second from CS.
		if(showFlag){
			if(rend && !rend.activeSelf)	rend.SetActive(true);
			if(flag){
				if(!flag.gameObject.activeSelf)	flag.gameObject.SetActive(true);
				((Flag)flag.GetComponent(typeof(Flag))).Initiate(this);
			}
			if(worldMapIcon){
				if(!worldMapIcon.gameObject.activeSelf)	worldMapIcon.gameObject.SetActive(true);
				((WorldMapIcon)worldMapIcon.GetComponent(typeof(WorldMapIcon))).Initiate(this);
			}
		}
		else{
			if(rend && rend.activeSelf)	rend.SetActive(false);
			if(flag && flag.gameObject.activeSelf)	flag.gameObject.SetActive(false);
			if(worldMapIcon && worldMapIcon.gameObject.activeSelf)	worldMapIcon.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// The result goes into showFlag; the return value is false in every case. The flag is hidden
	/// when the army lies more than 90 degrees off the camera's forward, when MapAgent has a
	/// current army, or for a MapArmy more than 180 units from MapAgent.
	/// </summary>
	private bool CheckFlagVisibility (){
		showFlag = true;
		
		if(mainCamera && !MapAgent.code.curArmy){
			if(Vector3.Angle(mainCamera.transform.forward, myTransform.position - mainCamera.transform.position) > 90)	showFlag = false;
			
			if(_MapArmy){
				var dis = Vector3.Distance(myTransform.position, MapAgent.code.transform.position);
				if(dis > 180)	showFlag = false;
				
				// Between 180 and 200 units, the army is still inDistance and gets CheckUpdate
				// each frame even though its flag is hidden.
				if(dis > 200)	inDistance = false;
				else{
					inDistance = true;
					_MapArmy.CheckUpdate();
				}
			}
		}
		else{
			showFlag = false;
		}
		
		if(worldMapIcon){
			if(showFlag){
				if(!worldMapIcon.gameObject.activeSelf)	worldMapIcon.gameObject.SetActive(true);
			}
			else{
				if(worldMapIcon.gameObject.activeSelf)	worldMapIcon.gameObject.SetActive(false);
			}
		}
		
		return false;
	}
	
	public virtual void CS60 (){}
	
	/// <summary>
	/// Squads are appended with AddItem, so duplicates are not filtered, and they are not removed
	/// from the source army's list before that army is destroyed.
	/// </summary>
	public virtual void MergeArmy (Army army){
		foreach (var squad in army.squads.items){
			if(squad){
				squads.AddItem(squad);
				squad.parent = transform;
				((Squad)squad.GetComponent(typeof(Squad))).army = this;
				((Squad)squad.GetComponent(typeof(Squad))).SetFaction(factionIndex);
			}
		}
		
		// The merged army is destroyed here, after all its squads have been moved to this one,
		// unless it is the party's own army, which carries the MapAgent.
		if(!army.GetComponent(typeof(MapAgent)))	Destroy(army.gameObject);
	}
	
	public virtual void AutoCombat (Army targetArmy){
		// Example: strength 3000 against 1000 gives a ratio of 3; this army loses 1/3 × 0.5 ≈ 17%
		// of its units and the target 150%, which KillPercentOfUnits turns into more than all of
		// its units.
		var strengthRatio = GetStrength() * 1f / targetArmy.GetStrength() * 1f;
		
		print("Auto Combat Strength Radio: " + strengthRatio);
		
		KillPercentOfUnits(1f / strengthRatio * 0.5f);
		targetArmy.KillPercentOfUnits(strengthRatio * 0.5f);
		
		// A location that is wiped out changes hands: its squads are deleted, it takes this
		// faction and absorbs this army's squads, and this army object is then destroyed unless it
		// holds MapAgent.
		if(targetArmy.GetUnitsLeft() <= 0 && targetArmy.GetComponent(typeof(Location))){
			targetArmy.squads.DeleteItems();
			targetArmy.SetFaction(factionIndex);
			
			targetArmy.MergeArmy(this);
			
			//refresh flag and mapicon
			if(worldMapIcon)	((WorldMapIcon)worldMapIcon.GetComponent(typeof(WorldMapIcon))).Initiate(this);
			if(flag)	((Flag)flag.GetComponent(typeof(Flag))).Initiate(this);
			
			if(!GetComponent(typeof(MapAgent)))	Destroy(gameObject);
		}
	}
	
	/// <summary>
	/// Example: 20 units and a percent of 0.25 give 5 to kill. Up to 30 passes each pick a random
	/// squad, skip each of its units with 50% chance and never kill companions. The loop ends early
	/// when the chosen slot is empty or its squad has no units, so fewer units than asked may die.
	/// </summary>
	public virtual void KillPercentOfUnits (float percent){
		Transform targetSquad = null;
		
		int unitsToKill = (int)(GetUnitsLeft() * percent);
		print(transform.name + " kill amount of units" + unitsToKill);
		int i;
		for(i = 0; i < 30; i++){	//30 is exit signal
			if(squads.items.Length > 0){
				targetSquad = squads.items[Random.Range(0, squads.items.Length)];
				if(targetSquad && ((Squad)targetSquad.GetComponent(typeof(Squad))).GetUnitsLeft() > 0){
					if(unitsToKill > 0){
						foreach(var unit in  ((Squad)targetSquad.GetComponent(typeof(Squad))).originalUnits){
							if(unit){
								if(Random.Range(0f, 1f) >= 0.5f)	continue;
								
								if(!((NPCGen)unit.GetComponent(typeof(NPCGen))).isCompanion){
									Destroy(unit.gameObject);
									unitsToKill--;
									if(unitsToKill <= 0)	break;
								}
							}
						}
					}
					else{
						break;	//remaining a should be 0
					}
				}
				else{
					break;	//no targetSquad -> no other squad left
				}
			}
			else{
				break;	//squad length <= 0
			}
			if(unitsToKill <= 0)	break;
		}
		
		// Squads with no units at all are destroyed, and the list is compacted with ArrangeItems.
		if(squads.items.Length > 0){
			foreach(var _targetSquad in squads.items){
				targetSquad = _targetSquad;
				if(targetSquad && ((Squad)targetSquad.GetComponent(typeof(Squad))).GetAllUnitsCount() <= 0){
					squads.DestroyItem(targetSquad);
				}
			}
		}
		
		squads.ArrangeItems();
	}
	
	public virtual void AddHealthToAllUnits (float pt){
		NPCGen unitGen;
		
		foreach(var squad in squads.items){
			if(squad && squad.GetComponent(typeof(Squad))){
				foreach(Transform unit in ((Squad)squad.GetComponent(typeof(Squad))).originalUnits){
					if(unit){
						unitGen = (NPCGen)unit.GetComponent(typeof(NPCGen));
						unitGen.curHealth += pt;
						unitGen.UpdateStats();
						// A unit tagged D gets the Untagged tag back once its health exceeds 31.5%
						// of max, for example above 31.5 when max is 100.
						if(unitGen.curHealth > (unitGen.maxHealth * 0.315f) && unit.gameObject.tag == "D")	unit.gameObject.tag = "Untagged";
						if(unitGen.curHealth <= 0 && Random.Range(0f, 1f) < 0.05f)	Destroy(unit.gameObject);	//5% to not wake up
					}
				}
			}
		}
		
		// Loose units only get the raw health change, with no UpdateStats, tag change or death
		// roll.
		foreach(Transform unit in unassignedUnits.items){
			if(unit)	((NPCGen)unit.GetComponent(typeof(NPCGen))).curHealth += pt;
		}
	}
	
	public virtual void AddExpToAllUnits (int exp){

		foreach(var squad in squads.items){
			if(squad && squad.GetComponent(typeof(Squad))){
				foreach(Transform unit in ((Squad)squad.GetComponent(typeof(Squad))).originalUnits){
					if(unit)	((NPCGen)unit.GetComponent(typeof(NPCGen))).AddExp(exp);
				}
			}
		}
		
		//no unassigned units get experi
	}
	
	//used for ambushing effect or special events
	public virtual void AddMorale (float pt, bool showHint){
		foreach(var squad in squads.items){
			if(squad && squad.GetComponent(typeof(Squad)))	((Squad)squad.GetComponent(typeof(Squad))).AddMorale(pt);
		}
		
		// Hint text exists for language indices 0 and 1 only, and a pt of exactly 0 shows nothing.
		if(showHint){
			if (pt > 0) {
				if(UISettings.code.language == 0)	UICombat.code.AddRollHint("Morale + " + pt, Color.green, null);
				if(UISettings.code.language == 1)	UICombat.code.AddRollHint("士气  + " + pt, Color.green, null);
			}
			else if (pt < 0) {
				if(UISettings.code.language == 0)	UICombat.code.AddRollHint("Morale " + pt, Color.red, null);
				if(UISettings.code.language == 1)	UICombat.code.AddRollHint("士气 " + pt, Color.red, null);
			}
		}
	}
	
	/// <summary>
	/// The sum covers valid squads but is divided by the full list length, so empty slots pull the
	/// average down: 60, 80 and 100 with one null slot give 240 / 4 = 60.
	/// </summary>
	public virtual float GetAverageMorale(){
		float morale = 0;
		foreach(var squad in squads.items){
			if(squad && squad.GetComponent(typeof(Squad)))	morale += ((Squad)squad.GetComponent(typeof(Squad))).GetMorale();
		}
		return morale / squads.items.Length * 1.0f;
	}

	/// <summary>
	/// Removes the flag and icon this army created, and takes the army out of Global.armies under
	/// the same Location test Initiate used.
	/// </summary>
	public virtual void OnDestroy (){
		if(flag)	Destroy(flag.gameObject);
		if(worldMapIcon)	Destroy(worldMapIcon.gameObject);
		if(!GetComponent(typeof(Location)))	Global.code.armies.RemoveItem(transform);
	}
}
