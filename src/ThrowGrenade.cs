/*
 * Ties grenade throws to the player's inventory. Each spawned projectile is owned by the player
 * and triggered, and one item named after ammoPrefab is removed from MapAgent.code.gen. The new
 * count then goes to the combat UI text and to SetAmmo receivers on this object.
 */
using Boo.Lang.Runtime;
using UnityEngine;
using System;


[Serializable]
public class ThrowGrenade : MonoBehaviour {
	
public Transform ammoPrefab ;
 

public virtual   void  Start (){
	
}

public virtual   void  SpawnProjectile ( GameObject projectile  ){
	
	((Explosive)(projectile.GetComponent(typeof(Explosive)))).owner = Player.code.transform;
	projectile.SendMessage("Trigger");
	MapAgent.code.gen.RemoveMisc(ammoPrefab.name);
	UpdateAmmoGUI();
	
}

public virtual   void  UpdateAmmoGUI (){
	
	int grenadeCount = 0 ;
	grenadeCount  =  MapAgent.code.gen.GetMiscItemCount(ammoPrefab.name);
			
	UICombat.code.grenadeText.text =  grenadeCount.ToString() ;
	// No SendMessageOptions is passed, so Unity requires a SetAmmo receiver on this object and
	// logs an error if there is none.
	SendMessage("SetAmmo", grenadeCount);

}

public virtual   void  OnEnable (){
	UpdateAmmoGUI();
}

    public virtual void Main() {}
} // class ThrowGrenade
