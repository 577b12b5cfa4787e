/*
 * Holds a hit point pool and routes incoming damage. Body-part colliders forward hits to their
 * root object as messages, while plain ones subtract from the root's health. Initiate runs one
 * second after start: it makes the object its own root if none is set, copies the faction from the
 * root's ID, and picks a hit effect pool index from the material. AddHealth clamps health, sends
 * Die when it drops below zero, and can destroy the object after a delay. SprayBlood spawns the
 * chosen effect.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Health : MonoBehaviour {

	public int level;
	public Stats health;

	public Stats armor;
	public PhysicalMaterial material;
	public int hitFxIndex;
	public Transform hitFx;
	public GameObject root;
	public BodyParts bodyPart;
	public ID _ID;

	public Transform damageSource;
	public float destroyTimeAfterDeath;
	public Faction faction;

	public void Start(){
		StartCoroutine(Initiate());
	}

	public IEnumerator Initiate(){
		yield return new WaitForSeconds(1);

		if(!root)
			root=gameObject;

		_ID=root.GetComponent(typeof(ID)) as ID;
		if(_ID)
			faction=_ID.faction;

		// A preset nonzero index is kept; only zero is filled from the material, and a material
		// with no case leaves it zero.
		if(hitFxIndex==0){
			switch(material){
				case PhysicalMaterial.wood:{
					hitFxIndex=8;
				}	break;
				case PhysicalMaterial.dirt:{
					hitFxIndex=3;
				}	break;
				case PhysicalMaterial.softbody:{
				hitFxIndex=7;
				}	break;
				case PhysicalMaterial.metal:
				{
					hitFxIndex=6;
				}
				break;
				case PhysicalMaterial.concrete:
				{
					hitFxIndex=2;
				}
				break;
				case PhysicalMaterial.glass:
				{
					hitFxIndex=4;
				}
				break;
				case PhysicalMaterial.water:
				{
					hitFxIndex=100;
				}
				break;
				case PhysicalMaterial.flesh:
				{
					hitFxIndex=1;
				}
				break;
				case PhysicalMaterial.chain:
				{
					hitFxIndex=5;
				}
				break;
			}
		}
	}

	public virtual void TakeDamage(Damage damage){
		if(root){ 
			 if(root.GetComponent(typeof(Health)))
				((Health)root.GetComponent(typeof(Health))).damageSource=damage.source;
			// Hits from a source in the root's faction are dropped here; an unfriendly or ID-less
			// source becomes a HitHead, HitTorso, HitArm or HitLeg message on the root.
			if(bodyPart!=BodyParts.none){
				if(!((ID)damage.source.GetComponent(typeof(ID))) || !((ID)damage.source.GetComponent(typeof(ID))).IsFriendly(root.transform)){
					damageSource=damage.source;
					switch(bodyPart){
						case BodyParts.head:{
							root.SendMessage ("HitHead", damage, SendMessageOptions.DontRequireReceiver);}	break;
						case BodyParts.torso:
							root.SendMessage ("HitTorso", damage, SendMessageOptions.DontRequireReceiver);
							break;
						case BodyParts.arm:
							root.SendMessage ("HitArm", damage, SendMessageOptions.DontRequireReceiver);
							break;
						case BodyParts.leg:
							root.SendMessage ("HitLeg", damage, SendMessageOptions.DontRequireReceiver);
							break;
					}
				}
			}else	
			StartCoroutine(((Health)root.GetComponent(typeof(Health))).AddHealth(-damage.pd));
		}
	}

	public virtual IEnumerator AddHealth(float points){
		health.cur+=points;

		if(health.cur>health.max)	health.cur=health.max;
		else if(health.cur<0){
			health.cur=0;

			root.SendMessage ("Die", SendMessageOptions.DontRequireReceiver);

			if(gameObject.tag!="D"){
				gameObject.tag="D";

				if(destroyTimeAfterDeath > 0){
					yield return new WaitForSeconds(destroyTimeAfterDeath);
					Destroy(gameObject);
				}
			}
		}
	}

	public virtual void SprayBlood(Vector3 point, Vector3 normal){
		hitFx=ObjectPoolManager.code.SpawnPooledObj(hitFxIndex, point, Quaternion.identity);
		hitFx.rotation=Quaternion.LookRotation(normal);
		
		float newZ = hitFx.position.z - 0.02f;
		Vector3 newPos=hitFx.position;
		newPos.z=newZ;
		hitFx.position=newPos;
	}
}
