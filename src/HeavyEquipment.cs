/*
 * Controls one deployable piece of equipment and its map icon: selection, locking, ammo warning,
 * deployment, area effect and destruction. Select unselects every entry in
 * Global.code.deployedEquipments before selecting this one. The icon colour follows the state:
 * green when selected, grey when locked, white otherwise. Deploy spawns a model whose Health uses
 * this object as root with the torso body part, so hits on the model arrive here as HitTorso and
 * its death arrives as Die.
 */
using UnityEngine;

[System.Serializable]
public class HeavyEquipment : MonoBehaviour {

	private Health _Health;

	public int cd;
	public int maxCD;

	public int range;
	public Transform ammo;

	public Transform model;
	public Transform finalEffectPref;
	
	public Transform deployedModel;
	public Transform uiButton;
	public Transform mapIcon;

	public Transform aoeMarker;
	public bool locked;
	public bool selected;

	public void ResetCD(){
		cd=maxCD;
	}

	public void Select(){
		if(!locked){
			// Objects tagged D are destroyed equipment and can no longer be selected.
			if(gameObject.tag!="D"){
				foreach(Transform es in Global.code.deployedEquipments.items){
					if(es)
						((HeavyEquipment)es.GetComponent(typeof(HeavyEquipment))).Unselect();
				}
				print("dat");
				selected=true;
				if(mapIcon){
					((EquipmentMapIcon)mapIcon.GetComponent(typeof(EquipmentMapIcon))).rangeRing.SetActive(true);
					((EquipmentMapIcon)mapIcon.GetComponent(typeof(EquipmentMapIcon))).SetColor(Color.green);
				}
			}
		}
	}

	public void Unselect(){
		selected=false;
		if(mapIcon){
			((EquipmentMapIcon)mapIcon.GetComponent(typeof(EquipmentMapIcon))).rangeRing.SetActive(false);
			
			if(locked)
				((EquipmentMapIcon)mapIcon.GetComponent(typeof(EquipmentMapIcon))).SetColor(Color.grey);	
			else
				((EquipmentMapIcon)mapIcon.GetComponent(typeof(EquipmentMapIcon))).SetColor(Color.white);

			// The AOE marker is only destroyed when a map icon exists.
			if(aoeMarker)
				Destroy(aoeMarker.gameObject);
		}
	}

	public void Lock(){
		if(!locked){
			locked=true;
			if(mapIcon){
				((EquipmentMapIcon)mapIcon.GetComponent(typeof(EquipmentMapIcon))).rangeRing.SetActive(false);
				((EquipmentMapIcon)mapIcon.GetComponent(typeof(EquipmentMapIcon))).SetColor(Color.grey);
			}
		}
	}

	public void Unlock(){
		if(locked){
			locked=false;
			if(mapIcon)
				((EquipmentMapIcon)mapIcon.GetComponent(typeof(EquipmentMapIcon))).SetColor(Color.white);
		}
	}

	public void SetNoAmmo(bool stats){
		if(mapIcon){

			if(stats){
				((EquipmentMapIcon)mapIcon.GetComponent(typeof(EquipmentMapIcon))).deathSign.SetActive(true);
				((MeshRenderer)((EquipmentMapIcon)mapIcon.GetComponent(typeof(EquipmentMapIcon))).deathSign.GetComponent(typeof(MeshRenderer))).material.SetTexture("_MainTex",((EquipmentMapIcon)mapIcon.GetComponent(typeof(EquipmentMapIcon))).textureNoAmmo);
			}
			else
				((EquipmentMapIcon)mapIcon.GetComponent(typeof(EquipmentMapIcon))).deathSign.SetActive(stats);
		}
	}

	public void Deploy(Vector3 pos){
		// Deployed equipment starts locked, so Unlock must be called before Select will act.
		locked=true;
		gameObject.SetActive(true);

		deployedModel=Utility.Instantiate(model);
		deployedModel.position=pos;
		// HitTorso and Die read _Health, so both depend on Deploy having run first.
		_Health=(Health)deployedModel.GetComponent(typeof(Health));
		_Health.root=gameObject;
		_Health.bodyPart=BodyParts.torso;
		((ID)_Health.GetComponent(typeof(ID))).names=((Item)GetComponent(typeof(Item))).names;
		Global.code.deployedEquipments.AddItem(transform);
		Unselect();
	}

	public void DoEffect(Vector3 pos){
		// Without an AOE marker the call does nothing, so each marker fires one effect before the
		// cooldown resets.
		if(aoeMarker){
			Instantiate(finalEffectPref, pos, Quaternion.identity);
			Destroy(aoeMarker.gameObject);
			MapAgent.code.RemoveMisc(ammo.name);
			ResetCD();
			Unselect();
		}
	}

	public void HitTorso(Damage damage){
		// Once AddHealth has tagged the model D, further hits are ignored.
		if (_Health.gameObject.tag != "D") {
			if(damage.source)
				_Health.damageSource=damage.source;	
			StartCoroutine(_Health.AddHealth(-damage.pd));
		}
	}

	public void Die(){
		// Language 0 is English and 1 is Chinese; any other value shows no message. A damage source
		// without an ID shows no message either.
		if(_Health.damageSource && _Health.damageSource.GetComponent(typeof(ID)))
		switch(UISettings.code.language){
			case 0:
			UICombat.code.AddRollHint(((ID)_Health.GetComponent(typeof(ID))).GetName()+" is destroyed by "+((ID) _Health.damageSource.GetComponent(typeof(ID))).GetName(), Color.red, null);
			break;

			case 1:
			UICombat.code.AddRollHint(((ID)_Health.GetComponent(typeof(ID))).GetName()+"被"+((ID) _Health.damageSource.GetComponent(typeof(ID))).GetName()+"摧毁", Color.red, null);
			break;
		}
		
		// The tag blocks later Select calls. The object is then removed from the map agent and
		// detached, and the ability buttons are cleared and rebuilt.
		gameObject.tag="D";
		((EquipmentMapIcon)mapIcon.GetComponent(typeof(EquipmentMapIcon))).deathSign.SetActive(true);
		Unselect();

		MapAgent.code.RemoveItem(transform);

		transform.parent=null;

		foreach(Transform item in UIStrategy.code.abilityButtonGroup){
			if(item)
				Destroy(item.gameObject);
		} 

		UIStrategy.code.RefreshAbilities();
	}

}
