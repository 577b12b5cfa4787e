/*
 * Runs an escort objective. Start spawns a player VIP squad, parks it undeployed at
 * (1000,1000,1000), adds it to MapAgent's army, and schedules CS once per second. The mission is
 * won when the VIP, while in combat, stays within 50 units of this object.
 */
using System;
using UnityEngine;

[Serializable]
public class VIPDestination : MonoBehaviour
{
	public Transform vipSquadPref;

	public Transform vip;

	public int holdTime;

	public virtual void Start()
	{
		vip = Utility.Instantiate(vipSquadPref);
		((Squad)vip.GetComponent(typeof(Squad))).inCombat = false;
		((Squad)vip.GetComponent(typeof(Squad))).deployed = false;
		((Squad)vip.GetComponent(typeof(Squad))).SetFaction(FactionIndex.player);
		vip.parent = MapAgent.code.transform;
		vip.position = new Vector3(1000f, 1000f, 1000f);
		((Army)MapAgent.code.GetComponent(typeof(Army))).AddSquad(vip);
		InvokeRepeating("CS", 1f, 1f);
	}

	public virtual void CS()
	{
		if ((bool)vip && ((Squad)vip.GetComponent(typeof(Squad))).inCombat)
		{
			if (Vector3.Distance(((Squad)vip.GetComponent(typeof(Squad))).GetSquadCenter(), transform.position) < 50f)
			{
				// Leaving the radius resets the count, so the 16th consecutive check inside wins.
				holdTime++;
				if (holdTime > 15)
				{
					UIResult.code.WinMission();
					CancelInvoke("CS");
				}
			}
			else
			{
				holdTime = 0;
			}
		}
		// Losing the VIP, its fleeing or losing every unit fails the mission.
		if (!(bool)vip || ((Squad)vip.GetComponent(typeof(Squad))).fleeing || ((Squad)vip.GetComponent(typeof(Squad))).GetUnitsLeft() <= 0)
		{
			UIResult.code.LoseMission();
			CancelInvoke("CS");
		}
	}

	public virtual void OnDestroy()
	{
		// Takes the VIP out of the army and destroys it when this objective goes away.
		if ((bool)vip)
		{
			((Army)MapAgent.code.GetComponent(typeof(Army))).squads.RemoveItem(vip);
			UnityEngine.Object.Destroy(vip.gameObject);
		}
	}

	public virtual void Main()
	{
	}
}
