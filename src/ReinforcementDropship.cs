/*
 * Brings in enemy reinforcements: Start plays the entry animation, Dropin announces them, releases
 * the linked army, and two seconds later plays the exit animation and takeoff sound; Dropout
 * removes the parent object.
 */
using UnityEngine;
using System.Collections;
[System.Serializable]
public class ReinforcementDropship: MonoBehaviour{
	public GameObject dust;
	public GameObject burner;
	
	public AudioClip sndTakeOff;
	public Army army;
	
	public ReinforcementDropship()
	{
		
	}
	public virtual void  Start (){
		dust.SetActive(false);
		((Animation)GetComponent(typeof(Animation))).Play("dropship in");
	}
	
	public virtual IEnumerator  Dropin (){
		// Only language codes 0 and 1 post a hint; any other value skips the announcement.
		switch(UISettings.code.language){
			case 0:
				UICombat.code.AddRollHint("Enemy reinforcements has arrived", Color.white,null);
				break;
			
			case 1:
				UICombat.code.AddRollHint("敌方援兵到了！", Color.white,null);
				break;
		
		}
		dust.SetActive(true);
		((Army)army.GetComponent(typeof(Army))).Dropin();
		yield return new WaitForSeconds(2f);
		((Animation)GetComponent(typeof(Animation))).Play("dropship out");
		((AudioSource)GetComponent(typeof(AudioSource))).PlayOneShot(sndTakeOff);
	}
	
	public virtual void  Dropout (){
		Destroy(transform.parent.gameObject);
	}
	
	public virtual void  Main (){
	}
	
}
