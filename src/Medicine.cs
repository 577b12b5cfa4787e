/*
 * Consumes a stack of a healing item. Use heals the user by health, plays snd through RM's
 * AudioSource, takes one from the Item's amount and destroys the object when the stack runs out.
 */
using UnityEngine;

[System.Serializable]
public class Medicine : MonoBehaviour {
	public int amount;
	public int energy;
	public int alcohol;
	public int injury;
	public int health;
	public AudioClip snd;
	public int animIndex;
	public void  Use (Transform user){
		print(user.name);
		var c = (Character) user.GetComponent (typeof(Character));
		var item = (Item) GetComponent (typeof(Item));
		c.AddHealth(health);
		((Item) GetComponent (typeof(Item))).GetCost();
		if(snd)
			((AudioSource) RM.code.GetComponent (typeof(AudioSource))).PlayOneShot(snd);
		// One unit is used per call; a stack at 0 or below is destroyed.
		item.amount = item.amount - 1;
		if(item.amount <= 0)
			Destroy(gameObject);
	}
}
