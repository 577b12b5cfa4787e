/*
 * Runs the first-person player as a scene singleton: after three frames it loads armor, health and
 * faction from MapAgent's current character and binds keys and UI. Energy, regeneration, movement
 * speed and recoil are then updated on timers. Each frame it reads input and aims a camera ray to
 * offer looting, talking, doors and inventory. Hits on head or torso wear armor, cut damage and go
 * through AddHealth, which scales the loss, shows effects and copies health back to the character
 * record. Once Die tags the object "D", input stops and the camera sinks.
 */
using UnityEngine;
using System.Collections;

public class Player : MonoBehaviour {
	
	/// <summary>
	/// Static handle to the one live player; Awake sets it and destroys any later copy.
	/// </summary>
	public static Player code;
	ID _ID;
	AudioSource aud;
	Health _Health;
	CharacterController controller;
	public Transform cam;
	/// <summary>
	/// Raycast mask used by UpdateInteractions; built in Awake to exclude the player's own layer 11
	/// and layers 8, 16 and 17.
	/// </summary>
	int layerMask;
	[HideInInspector]
	public RaycastHit hit;
	public float energy;
	public Transform vehicle;
	Transform gotoMarker;
	public string lastSceneName;
	public Vector3 lastPos;
	public Transform lastEntrance;
	float captureLocationPercent;
	public Camera gunCamera;
	public Transform testWeapon;
	public int armorHead;
	public int armorTorso;
	public int armorLeg;
	public Transform head;
	public Transform playerWeaponManager;
	public FPSWeapon weaponInHand;
	public int weaponPoint;
	public Transform[] followMePoints;
	Vector3 lastPlayerPos;
	public bool nvOn;
	/// <summary>
	/// Fraction from 0 to 1 of the first-aid action under way; it only advances while the healing
	/// panel is shown.
	/// </summary>
	public float healingProgress;
	
	public virtual void Awake(){
		if(!code){
			_Health = (Health)GetComponent(typeof(Health));
			code = this;
			energy = 100;
			aud = (AudioSource)GetComponent(typeof(AudioSource));
			_ID = (ID)GetComponent(typeof(ID));
			controller = (CharacterController)GetComponent(typeof(CharacterController));
			// Layer 11 is also dropped from layerMask, so the camera ray passes through the
			// player's own collider.
			gameObject.layer = 11;
			layerMask = 1<<11;
			int layerMask2 = 1 << 8;
			int layerMask3 = 1<<16;
			int layerMask4 = 1<<17;
			// Inverting the OR leaves every layer set except 8, 11, 16 and 17.
			layerMask = ~(layerMask | layerMask2 | layerMask3 | layerMask4);
			StartCoroutine(Initiate());
		}else{
			// A second Player destroys itself, so the static handle keeps pointing at the first.
			Destroy(gameObject);
		}
	}
	
	public virtual IEnumerator Initiate (){
		// The three skipped frames delay every read of Global, UISettings, Sky, MapAgent and RM
		// below until after this object's first frames.
		yield return null;
		yield return null;
		yield return null;
		SetKeys();
		_ID.faction = Global.code.GetFactionByIndex(FactionIndex.player);
		cam.SendMessage("SetSensitivity", UISettings.code.sensitivity);
		Sky.code.gameObject.SendMessage("SetCamera", GameObject.Find("Weapon Camera"));
		Sky.code.gameObject.SendMessage("SetDayLength", 60);
		Sky.code.gameObject.SendMessage("SetNightLength", 60);
		Listener.code.target = cam;
		ChangeStance(0);	//stand
		armorHead = MapAgent.code.gen.armorHead;
		armorTorso = MapAgent.code.gen.armorTorso;
		armorLeg = MapAgent.code.gen.armorLeg;
		_Health.health.max = MapAgent.code.gen.maxHealth;
		_Health.health.cur = MapAgent.code.gen.curHealth;
		if(MapAgent.code.gen.armorHead > 10){
			((Health)head.GetComponent(typeof(Health))).hitFx = RM.code.fxHitMetal;
		}else{
			((Health)head.GetComponent(typeof(Health))).hitFx = RM.code.fxHitFlesh;
		}
		if(MapAgent.code.gen.armorTorso > 10){
			((Health)GetComponent(typeof(Health))).hitFx = RM.code.fxHitChain;
		}else{
			((Health)GetComponent(typeof(Health))).hitFx = RM.code.fxHitFlesh;
		}
		((ID)GetComponent(typeof(ID))).faction = ((Army)MapAgent.code.GetComponent(typeof(Army))).faction;
		gameObject.SetActive(true);
		UpdateArmor();
		RefreshAmmunition();
		// CS runs once a second after a one-second delay; CSUpdate runs ten times a second,
		// matching the 0.1 factors inside it.
		InvokeRepeating("CS", 1, 1);
		InvokeRepeating("CSUpdate", 0.1f, 0.1f);
	}
	
	public virtual void SetKeys (){
		// DontRequireReceiver lets each binding go only to the components on this object that
		// define the handler, with no error from the others.
		SendMessage("SetKeyReload", UISettings.code.keyReload, SendMessageOptions.DontRequireReceiver);
		SendMessage("SetKeyCrouch", UISettings.code.keyCrouch, SendMessageOptions.DontRequireReceiver);
		SendMessage("SetKeyProne", UISettings.code.keyProne, SendMessageOptions.DontRequireReceiver);
		SendMessage("SetKeyRun", UISettings.code.keyRun, SendMessageOptions.DontRequireReceiver);
		SendMessage("SetKeyJump", UISettings.code.keyJump, SendMessageOptions.DontRequireReceiver);
		SendMessage("SetKeyGrenade", UISettings.code.keyGrenade, SendMessageOptions.DontRequireReceiver);
		SendMessage("SetKeyFireMode", UISettings.code.keyFireMode, SendMessageOptions.DontRequireReceiver);
		SendMessage("SetKeyFire", UISettings.code.keyFire, SendMessageOptions.DontRequireReceiver);
		SendMessage("SetKeyAim", UISettings.code.keyAim, SendMessageOptions.DontRequireReceiver);
		SendMessage("SetKeyLeft", UISettings.code.keyLeft, SendMessageOptions.DontRequireReceiver);
		SendMessage("SetKeyRight", UISettings.code.keyRight, SendMessageOptions.DontRequireReceiver);
		SendMessage("SetKeyForward", UISettings.code.keyForward, SendMessageOptions.DontRequireReceiver);
		SendMessage("SetKeyBack", UISettings.code.keyBack, SendMessageOptions.DontRequireReceiver);
		SendMessage("SetKeyLeanLeft", UISettings.code.keyLeanLeft, SendMessageOptions.DontRequireReceiver);
		SendMessage("SetKeyLeanRight", UISettings.code.keyLeanRight, SendMessageOptions.DontRequireReceiver);
		SendMessage("SetInvertX", UISettings.code.invertFPSX, SendMessageOptions.DontRequireReceiver);
		SendMessage("SetInvertY", UISettings.code.invertFPSY, SendMessageOptions.DontRequireReceiver);
		if(TerrainControl.code){
			((Terrain)TerrainControl.code.GetComponent(typeof(Terrain))).detailObjectDistance = UISettings.code.grassDistance;
		}
	}
			
	/// <summary>
	/// The energy cap is 80 + agility * 15, so agility 2 caps it at 110. Moving drains energy in
	/// proportion to Rigidbody speed, and it is held at 0 once it runs out. Each call counts the
	/// 0.1 seconds between calls, so energy comes back at 30 a second.
	/// </summary>
	public virtual void CSUpdate (){
		//adjust energy for running
		if(energy < 80 + MapAgent.code.gen.agility * 15){
			// At 3 per call and 10 calls a second, an agility-2 player recovers from 0 to the 110
			// cap in about 3.7 seconds when standing still.
			energy += 0.1f * 30;
		}else{
			energy = 80 + MapAgent.code.gen.agility * 15;
		}
		if(energy > 0){
			// Drain per call equals the speed in units per second, so moving at 5 costs 50 a
			// second against 30 regained, a net loss of 20.
			energy -= ((Rigidbody)GetComponent(typeof(Rigidbody))).velocity.magnitude * 0.1f * 10;
		}else{
			energy = 0;
		}
		SendMessage("SetEnergy", energy);
	}
					
	public virtual void FixedUpdate (){
		//update pin
		if(PlayerMapIcon.code && UIStrategy.code.combatStarted){
			PlayerMapIcon.code.transform.position = transform.position;
			PlayerMapIcon.code.transform.forward = transform.forward;
		}
		//deadbody crouch down
		if(transform.tag != "D"){	//normal player
		}else{	//dead body
			// While dead, the camera eases toward 0.2 above the body's origin, closing a share of
			// the gap each step scaled by three times deltaTime.
			cam.localPosition = Vector3.Lerp(cam.localPosition, new Vector3(0, 0.2f, 0), Time.deltaTime * 3);
		}
		//progress healing
		if(UICombat.code && UICombat.code.healingIndicatorPanel.activeSelf){
			// With firstaid 0 this adds 0.002 a step; at Unity's default 0.02-second fixed step
			// that is 0.1 a second, ten seconds to fill, and firstaid 5 halves it.
			healingProgress += (10 + MapAgent.code.firstaid * 2) * 0.0002f;
			UICombat.code.healingProgress.fillAmount = healingProgress;
			if(healingProgress >= 1){
				// Random.Range with ints excludes 15, so 0 to 14 is drawn: firstaid 0 succeeds 10
				// times in 15, and firstaid 5 or more always succeeds.
				if(Random.Range(0, 15) < MapAgent.code.firstaid + 10){
					AddHealth(((Equipment)MapAgent.code.gen.GetMiscItem("First Aid Kit").GetComponent(typeof(Equipment))).health + MapAgent.code.firstaid * 2);
				}else{
					switch(UISettings.code.language){
						case 0:
							UICombat.code.AddPrompt("Failed to use First Aid Kit");
							break;
						case 1:
							UICombat.code.AddPrompt("自救失败");
							break;
					}					
				}
				
				// The kit is used up whether healing succeeded or failed, and the count shown is
				// refreshed after the removal.
				MapAgent.code.gen.RemoveMisc("First Aid Kit");
				UICombat.code.medicalKitText.text = MapAgent.code.gen.GetMiscItemCount("First Aid Kit").ToString();
				UICombat.code.healingIndicatorPanel.SetActive(false);
				playerWeaponManager.SendMessage("SelectPreviousWeapon");
			}
		}
	}

	public virtual void UseMedkit (){
		if(MapAgent.code.gen.GetMiscItemCount("First Aid Kit") != 0){
			if(!UICombat.code.healingIndicatorPanel.activeSelf){
				// Healing only starts below 95% of max, e.g. under 95 when max is 100; a running
				// heal or an empty kit count also blocks it.
				if(_Health.health.cur < _Health.health.max * 0.95f){
					RM.code.aud.PlayOneShot(RM.code.sndUseMedkit);
					playerWeaponManager.SendMessage("TemporaryHideWeapon");
					UICombat.code.healingIndicatorPanel.SetActive(true);
					healingProgress = 0;
				}
			}
		}
	}
			
	public virtual void ToggleNV (){
		// Night vision can be switched on only with the goggles mask; any other mask or none
		// forces it off and sends that state to the camera.
		if(MapAgent.code.gen.mask && MapAgent.code.gen.mask.name == "Night Vision Goggles"){
			nvOn = !nvOn;
			GameObject.Find("FPSCamera").SendMessage("SetNVEnabled", nvOn);
		}else{
			nvOn = false;
			GameObject.Find("FPSCamera").SendMessage("SetNVEnabled", nvOn);
		}
	}
				
	public virtual void CommandDrawWeapon (){
	}
	
	public virtual void CommandFollow (){
		UICombat.code.AddPrompt("Fall In");
	}
	
	public virtual void ChangeStance (int stance){
		if(UICombat.code){
			// Stances 0, 1 and 2 set the stand, crouch and prone icons; any other value leaves the
			// icon as it was.
			switch(stance){
				case 0:		//stand
					UICombat.code.stanceIcon.texture = RM.code.iconStand;
					break;
				case 1:		//crouch
					UICombat.code.stanceIcon.texture = RM.code.iconCrouch;
					break;
				case 2:		//prone
					UICombat.code.stanceIcon.texture = RM.code.iconProne;
					break;
			}
		}
	}
		
	public virtual void UpdateKeys (){
		// Editor-only shortcut that equips testWeapon.
		if(Application.isEditor && Input.GetKeyDown(KeyCode.H)){
			selectWeapon(testWeapon);
			print("select");
		}
		if(Input.GetKeyDown(UISettings.code.keyNV)){
			ToggleNV();
			if(!MapAgent.code.gen.mask || MapAgent.code.gen.mask.name != "Night Vision Goggles"){
				switch(UISettings.code.language){
					case 0:
						UICombat.code.AddPrompt("You don't have night vision goggles equipped");
						break;
					case 1:
						UICombat.code.AddPrompt("未装备夜视仪");
						break;
				}				
			}
		}
		if(Input.GetKeyDown(UISettings.code.keyMedkit)){
			UseMedkit();
		}
		// The map key opens and closes the strategy screen in battle; a walk in town has none.
		if(Input.GetKeyDown(UISettings.code.keyMap) && MapAgent.code.agentAction != "Enter"){
			UIStrategy.code.gameObject.SetActive(!UIStrategy.code.gameObject.activeSelf);
		}
		if(Input.GetKeyDown(UISettings.code.keyDrawRifle)){
			if(MapAgent.code.gen.rifle){
				selectWeapon(MapAgent.code.gen.rifle);
			}
		}
		if(Input.GetKeyDown(UISettings.code.keyDrawLauncher)){
			if(MapAgent.code.gen.launcher){
				selectWeapon(MapAgent.code.gen.launcher);
			}
		}
		if(Input.GetKeyDown(UISettings.code.keyDrawPistol)){
			if(MapAgent.code.gen.pistol){
				selectWeapon(MapAgent.code.gen.pistol);
			}
		}
		if(Input.GetKeyDown(UISettings.code.keyBinocular)){
			// The same lookup result passed to selectWeapon is what the null test checks, so a
			// missing binocular only prompts.
			if(MapAgent.code.gen.GetMiscItem("Binocular")){
				selectWeapon(MapAgent.code.gen.GetMiscItem("Binocular"));
			}else{
				switch(UISettings.code.language){
					case 0:
						UICombat.code.AddPrompt("You don't have a binocular equipped");
						break;
					case 1:
						UICombat.code.AddPrompt("未装备望远镜");
						break;
				}
			}
		}
	}
		
	public virtual void UpdateInteractions (){
		var show = true;
		// The ray starts at the main camera and reaches 1000 units, but range checks below use the
		// player's position against the hit object's transform, not the hit point.
		if(UnityEngine.Camera.main && Physics.Raycast(UnityEngine.Camera.main.transform.position, UnityEngine.Camera.main.transform.forward, out hit, 1000, layerMask)){
			var dist = Vector3.Distance(transform.position, hit.collider.transform.position);
			// The else-if order decides which kind wins when a collider has several components:
			// Item, then NPC, Entrance, InventoryBox.
			if(hit.collider.GetComponent(typeof(Item))){	//take loot
				// Loot must be within 2 units; NPCs, entrances and boxes allow 4.
				if(dist < 2){
					if(Input.GetKeyDown(UISettings.code.keyInteract)){
						hit.collider.SendMessage("TakeItem", SendMessageOptions.DontRequireReceiver);
					}
					UICombat.code.AddHint(hit.collider.name);
					show = false;
				}
			}
			else if(hit.collider.GetComponent(typeof(NPC))){	//interact
				if(dist < 4){
					UICombat.code.AddHint(hit.collider.name);
					show = false;
					if(Input.GetKeyDown(UISettings.code.keyInteract)){
						((NPC)hit.collider.GetComponent(typeof(NPC))).Talk();
					}
				}
			}
			else if(hit.collider.GetComponent(typeof(Entrance))){	//entrance
				if(dist < 4){
					// An entrance with a scene name reads as Enter; a null or empty name reads as
					// Exit, and Enter() is called either way.
					if(!(((Entrance)hit.collider.GetComponent(typeof(Entrance))).sceneName == null ||
					 ((Entrance)hit.collider.GetComponent(typeof(Entrance))).sceneName == "")){
						UICombat.code.AddHint("Enter (" + UISettings.code.keyInteract + ")");
					}else{
						UICombat.code.AddHint("Exit (" + UISettings.code.keyInteract + ")");
					}
					show = false;
					if(Input.GetKeyDown(UISettings.code.keyInteract)){
						((Entrance)hit.collider.GetComponent(typeof(Entrance))).Enter();
					}
				}
			}
			else if(hit.collider.GetComponent(typeof(InventoryBox))){	//inventory box
				if(dist < 4){
					switch(UISettings.code.language){
						case 0:
							UICombat.code.AddHint("Inventory (" + UISettings.code.keyInteract + ")");
							break;
						case 1:
							UICombat.code.AddHint("物品栏 (" + UISettings.code.keyInteract + ")");
							break;
					}					
					show = false;
					if(Input.GetKeyDown(UISettings.code.keyInteract)){
						UIInventory.code.gameObject.SetActive(true);
					}
				}
			}
		}
		// show stays true when no eligible target was hit, so the hint clears; an open GUI also
		// clears it even if a target set one.
		if(show || Global.code.onGUI){
			UICombat.code.HideHint();
		}
	}
					
	// Update is called once per frame
	public virtual void Update (){
		//get out of vehicle
		if(vehicle && Input.GetKeyDown(KeyCode.E)){
			// Leaving a vehicle is checked before the GUI and death test, so E works even while a
			// menu is open.
			vehicle.SendMessage("GetOut", SendMessageOptions.DontRequireReceiver);
		}
				
		// Dead players (tag "D") and open GUIs skip all input and interaction handling.
		if(Global.code && !Global.code.onGUI && transform.tag != "D"){
			UpdateKeys();
			UpdateInteractions();
			//freeze x & z rotatin of player so that it wont roll or pitch
			Quaternion rot = transform.rotation;
			// Zeroing the x and z quaternion parts leaves only y and w, which keeps a pure yaw
			// turn unchanged and removes roll and pitch parts.
			rot.x = 0;
			transform.rotation = rot;
			rot = transform.rotation;
			rot.z = 0;
			transform.rotation = rot;
		}
	}
	
	public virtual void Stop (){
	}
	
	public virtual IEnumerator Die (){
		// Tag "D" stops input in Update and starts the camera sink in FixedUpdate.
		transform.tag = "D";
		SendMessage("Freeze", SendMessageOptions.DontRequireReceiver);
		HolsterWeapon();
		UIStrategy.code.gameObject.SetActive(false);
		MapAgent.code.playerDeathes += 1;
		// The result screen opens five seconds after death.
		yield return new WaitForSeconds(5);
		UIResult.code.PlayerDie();
	}
	
	public virtual void Revive (){
	}
	
	public virtual void CS(){
		// Regenerates 0.1 health a second, going through the same path as damage so the stored
		// character health stays in step.
		AddHealth(0.1f);
		// Agility 4 gives a multiplier of 1.0; each point adds 0.05.
		SendMessage("SetSpeedMult", 0.8f + MapAgent.code.gen.agility * 0.05f);
		float recoilRate = 2;
		// Marksmanship 3 keeps the base rate of 2; rising skill lowers it, and 18 or more would
		// reach zero or below, so the floor of 0.15 holds.
		recoilRate *= (18 - MapAgent.code.gen.marksmanship * 1.0f) / 15;
		if(recoilRate < 0.15f){
			recoilRate = 0.15f;
		}
		SendMessage("SetRecoilRate", recoilRate);
	}
			
	public virtual void OnCollisionEnter (Collision col){
		// Leaving by touching an EVPoint is only offered after mapTime passes 2, and never while
		// the event is BeingAttacked.
		if(TerrainControl.code && TerrainControl.code.mapTime > 2 && col.collider.GetComponent(typeof(EVPoint))){
			if(MapAgent.code.@event != "BeingAttacked"){
				UIConfirmation.code.gameObject.SetActive(true);
				switch(UISettings.code.language){
					case 0:
						UIConfirmation.code.txt.text = "Are you sure to leave the battlefield?";
						break;
					case 1:
						UIConfirmation.code.txt.text = "确定离开战斗吗?";
						break;
				}					
				// The confirmation dialog reads this status to know a Yes means withdrawing.
				UIConfirmation.code.stats = "Withdraw";
				UIConfirmation.code.groupYesNo.SetActive(true);
			}else{
				UICombat.code.AddPrompt("Cannot leave the battlefield!");
			}
		}
	}
		
	public virtual void HitTorso (Damage damage){
		if(damage.source){
			_Health.damageSource = damage.source;
		}
		float armorWear;
		//75% in torso, 25% in leg
		var rand = Random.Range(0.0f, 1.0f);
		if(rand < 0.75f){	//torso
			// Wear scales with the character's full torso rating, not the worn value: rating 40
			// and pd 50 give 40*50/400 = 5 points of wear.
			armorWear = MapAgent.code.gen.armorTorso * 1.0f * damage.pd * 1.0f / 400;
			// The current armor is subtracted flat, so 40 armor turns 50 damage into 10.
			damage.pd -= armorTorso;
			armorTorso = (int)(armorTorso - armorWear);
			if(armorTorso < 0){
				armorTorso = 0;
			}
		}else{	//leg
			armorWear = MapAgent.code.gen.armorLeg * 1.0f * damage.pd * 1.0f / 400;
			damage.pd -= armorLeg;
			// Leg hits keep 60% of what armor lets through, e.g. 20 becomes 12.
			damage.pd = damage.pd * 0.6f;
			armorLeg = (int)(armorLeg - armorWear);
			if(armorLeg < 0){
				armorLeg = 0;
			}
		}
		MusicPlayer.code.highTensionInt = 4 * 10;
		if(damage.pd > 0){
			AddHealth(-damage.pd);
		}else{
			// Fully stopped hits still cost a random 0 to 3 health.
			AddHealth(-Random.Range(0.0f, 1.0f) * 3);
		}
	}	
	
	public virtual void HitHead (Damage damage){
		if(damage.source){
			_Health.damageSource = damage.source;
		}
		float armorWear;
		//100% in head
		{
			// Head wear uses divisor 200, twice the torso rate for the same rating and damage.
			armorWear = MapAgent.code.gen.armorHead * 1.0f * damage.pd * 1.0f / 200;
			damage.pd -= armorHead;
			if(armorHead < 10){
				// Without a helmet of at least 10, the damage left after armor is raised by 30%,
				// so 50 becomes 65 at armor 0.
				damage.pd *= 1.3f;	//wear no helmet
			}else{
				damage.pd *= 1.0f;
			}
			armorHead = (int)(armorHead - armorWear);
			if(armorHead < 0){
				armorHead = 0;
			}
		}
		MusicPlayer.code.highTensionInt = 4 * 10;
		if(damage.pd > 0){
			AddHealth(-damage.pd);
		}else{
			// Blocked head hits still cost up to 5.
			AddHealth(-Random.Range(0.0f, 1.0f) * 5);
		}
	}	
		
	public virtual void AddHealth (float point){
		if(MapAgent.code){
			if(point < 0){
				// Only losses are scaled by difficulty and the damage setting; invincibility
				// zeroes the amount, but the blood, shake, decal and yell below still run.
				point *= MapAgent.code.enemyDifficultyMultipier;
				point *= UISettings.code.damageToPlayer;
				if (UICheat.code.invinsible) point = 0;
				// Bleed build-up only grows while BloodAmount is under 0.2, by 0.004 per point
				// lost.
				if(BleedBehavior.BloodAmount < 0.2f){
					BleedBehavior.BloodAmount += -point*0.004f;
				}
				StartCoroutine(RPGCamera.code.ExplosionEffect(-point*0.03f));
				Transform blood = Instantiate(RM.code.bloodDecals[Random.Range(0, RM.code.bloodDecals.Length)]);
				blood.position = transform.position;
				blood.forward = -Vector3.up;
				StartCoroutine(Yell());
			}
			StartCoroutine(_Health.AddHealth(point));
			UpdateArmor();
			// The character record keeps the health rounded down, so 57.9 is stored as 57.
			MapAgent.code.gen.curHealth = Mathf.Floor(_Health.health.cur);
			MapAgent.code.gen.UpdateStats();
		}
	}
	
	public virtual void UpdateArmor (){
		float totalArmor;
		totalArmor = 0;
		// The display shows the sum of the three worn values, e.g. 10 + 40 + 20 = 70.
		totalArmor = armorLeg + armorTorso + armorHead;
		UICombat.code.armorText.text = Mathf.Floor(totalArmor).ToString();
	}
		
	public virtual IEnumerator Yell (){
		yield return null;
		yield return null;
		yield return null;
		// Seven hits in ten play a random hurt clip from the first male voice set, three frames
		// after the hit.
		if(Random.Range(0.0f, 1.0f) < 0.7f){
			RM.code.aud.PlayOneShot(RM.code.maleVoices[0].hurt[Random.Range(0, RM.code.maleVoices[0].hurt.Length)]);
		}
	}
	
	public virtual void selectWeapon (Transform weapon){
		// The weapon manager receives the Transform itself; without DontRequireReceiver, Unity
		// logs an error if no handler exists there.
		playerWeaponManager.SendMessage("SelectWeaponByName", weapon);
	}
	
	public virtual void HolsterWeapon (){
		playerWeaponManager.SendMessage("HolsterWeapon");
	}
	
	public virtual void RefreshAmmunition (){
		playerWeaponManager.SendMessage("RefreshAmmunition");
		// The grenade count is read from the misc items every time, so calling this after any
		// inventory change keeps the text current.
		var amount = MapAgent.code.gen.GetMiscItemCount("M35 Frag Grenade");
		if(UICombat.code){
			UICombat.code.grenadeText.text = amount.ToString();
		}
	}
	
	public virtual void Main (){
	}
}
