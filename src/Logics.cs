/*
 * Runs the battle scene for the current map action. On wake it hides every objective set; a frame
 * later it shows the set matching MapAgent.code.agentAction and, if there is an attacking army,
 * starts polling CheckCombat once a second. The defending side is always the Army on MapAgent's
 * own object, and the attacking side is the Army on its curArmy.
 */
using UnityEngine; using System.Collections; using UnityEngine.SceneManagement; using UnityEngine.UI; using System.Collections.Generic;
using UnityEngine.AI;
using System;
using Boo.Lang;
using UnityScript.Lang;

[Serializable]
public class Logics : MonoBehaviour
{
		/// <summary>
		/// Static handle to the first Logics that woke; later instances still run but do not
		/// replace it.
		/// </summary>
		[NonSerialized]
		public static Logics code;
		public virtual void Awake()
		{
			if(!(bool)code) 
			{
				code = this;
			}
			// Every objective set starts hidden, so only the one matching the action is shown by
			// Initiate.
			if((bool)setInvasion) 
			{
				setInvasion.SetActive(false);
			}
			if((bool)setDefence) 
			{
				setDefence.SetActive(false);
			}
			if((bool)setSkirmish) 
			{
				setSkirmish.SetActive(false);
			}
			if((bool)setEscort) 
			{
				setEscort.SetActive(false);
			}
			if((bool)setDemolish) 
			{
				setDemolish.SetActive(false);
			}
			StartCoroutine(Initiate());
		}
		
		public virtual IEnumerator Initiate()
		{
			// Waiting one frame gives other scene objects their Awake and Start calls before
			// MapAgent.code is read.
			yield return null;
			if((MapAgent.code.agentAction == "Invasion") && (bool)setInvasion) 
			{
				setInvasion.SetActive(true);
			}
			if((MapAgent.code.agentAction == "Defence") && (bool)setDefence) 
			{
				setDefence.SetActive(true);
			}
			if((MapAgent.code.agentAction == "Skirmish") && (bool)setSkirmish) 
			{
				setSkirmish.SetActive(true);
			}
			if((MapAgent.code.agentAction == "Escort") && (bool)setEscort) 
			{
				setEscort.SetActive(true);
			}
			yield return null;
			if((bool)MapAgent.code.curArmy) 
			{
				Army def;
				def = (Army)(MapAgent.code.GetComponent(typeof(Army)));
				MapAgent.code.playerKills = 0;
				// In a Defence the location's garrison joins the defending army: each squad on the
				// location's Army is added to MapAgent's Army and removed from the location's
				// list.
				if((MapAgent.code.agentAction == "Defence") && (0 < Extensions.get_length(((Army)(MapAgent.code.curLocation.GetComponent(typeof(Army)))).squads.items)))
				{
					{
						int index = 0;
						global::UnityEngine.Transform[] locationSquads = ((Army)(MapAgent.code.curLocation.GetComponent(typeof(Army)))).squads.items;
						for(; index < locationSquads.Length; ++index)
						{
							global::UnityEngine.Transform squad = locationSquads[index];
							def.AddSquad(squad);
							((Army)(MapAgent.code.curLocation.GetComponent(typeof(Army)))).squads.RemoveItem(squad);
						}
					}
				}
				// Cancelling first leaves a single CheckCombat schedule if Initiate runs again;
				// polling starts after one second and repeats every second.
				CancelInvoke("CheckCombat");
				InvokeRepeating("CheckCombat", 1, 1);
			}
		}
		
		public virtual void CheckCombat()
		{
			Army attacker;
			attacker = (Army)(MapAgent.code.curArmy.GetComponent(typeof(Army)));
			Army defender;
			defender = (Army)(MapAgent.code.GetComponent(typeof(Army)));
			// Combat entry waits until at least one squad spawner is registered, and initiated
			// keeps it to a single time.
			if(!(initiated) && (0 < Extensions.get_length(Global.code.squadSpawners.items)))
			{
				attacker.EnterCombat();
				defender.EnterCombat();
				UIStrategy.code.gameObject.SetActive(true);
				UIStrategy.code.combatStarted = false;
				initiated = true;
			}
			// Per-tick work runs only after combat entry, while a Player exists whose tag is not
			// "D".
			if(initiated && (bool)Player.code && (((Player.code).tag != "D")))
			{
				UICombat.code.controlPointPanel.SetActive(false);
				// A new SpawnSquads coroutine starts on every tick with the current spawner list.
				StartCoroutine(attacker.SpawnSquads(Global.code.squadSpawners.items));
				defender.GetDeployedUnitsNum();
				CheckStrengthRatio();
				if(MapAgent.code.agentAction == "Skirmish")
				{
					// Skirmish, Defence and Invasion are won when the attacking army has no units
					// left; Escort has no win check here.
					if((attacker.GetUnitsLeft() <= 0))
					{
						UIResult.code.WinSkirmish();
					}
					// Language 0 selects English and 1 Chinese; any other value leaves the task
					// text unchanged.
					int language = UISettings.code.language;
					if(language == 0)
					{
						UIStrategy.code.txtTask.text = "Skirmish: Eliminate all hostiles.";
					}
					else if(language == 1)
					{
						UIStrategy.code.txtTask.text = "遭遇战: 击毙所有敌军。";
					}
				}
				else if(MapAgent.code.agentAction == "Defence")
				{
					if((attacker.GetUnitsLeft() <= 0))
					{
						UIResult.code.WinDefence();
					}
					int language = UISettings.code.language;
					if(language == 0)
					{
						UIStrategy.code.txtTask.text = "Defence: Protect the city and eliminate all invaders.";
					}
					else if(language == 1)
					{
						UIStrategy.code.txtTask.text = "守城战: 击退敌军进攻，保卫领土。";
					}
				}
				else if(MapAgent.code.agentAction == "Invasion")
				{
					if((attacker.GetUnitsLeft() <= 0))
					{
						UIResult.code.WinInvasion();
					}
					int language = UISettings.code.language;
					if(language == 0)
					{
						UIStrategy.code.txtTask.text = "Siege: Hunt down all enemy troops in the perimeter.";
					}
					else if(language == 1)
					{
						UIStrategy.code.txtTask.text = "攻城战: 击溃敌军守卫部队。";
					}
				}
				else if(MapAgent.code.agentAction == "Escort")
				{
					UICombat.code.controlPointPanel.SetActive(false);
					int language = UISettings.code.language;
					if(language == 0)
					{
						UIStrategy.code.txtTask.text = "Escort VIP: Protect the high value individual and make sure he gets to the destination safely.";
					}
					else if(language == 1)
					{
						UIStrategy.code.txtTask.text = "护送VIP: 保护重要人物到指定地区。";
					}
				}
			}
		}
		
		public virtual void CancelCheckCombat()
		{
			CancelInvoke("CheckCombat");
		}
		
		/// <summary>
		/// The player side reads from MapAgent's Army and the enemy side from curArmy's Army.
		/// </summary>
		public virtual void CheckStrengthRatio()
		{
			UICombat.code.txtPlayerLeft.text = ((Army)(MapAgent.code.GetComponent(typeof(Army)))).GetDeployedUnitsLeft().ToString();
			UICombat.code.txtEnemyLeft.text = ((Army)(MapAgent.code.curArmy.GetComponent(typeof(Army)))).GetDeployedUnitsLeft().ToString();
			UICombat.code.flagPlayer.texture = (global::UnityEngine.Texture)(((Army)(MapAgent.code.GetComponent(typeof(Army)))).faction.icon);
			UICombat.code.flagEnemy.texture = (global::UnityEngine.Texture)(((Army)(MapAgent.code.curArmy.GetComponent(typeof(Army)))).faction.icon);
		}
		
		public virtual void Main()
		{
		}
		
		public GameObject setInvasion;
		
		public GameObject setDefence;
		
		public GameObject setSkirmish;
		
		public GameObject setDemolish;
		
		public GameObject setEscort;
		
		public GameObject setProtect;
		
		public bool initiated;
		
}
