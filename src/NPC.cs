/*
 * Drives an NPC's animator from speed and action each frame. On Talk, it opens the trader of its
 * type at the current location, or the dialog for mercs.
 */
using UnityEngine;

[System.Serializable]
public class NPC : MonoBehaviour
{
 private Animator anim;
 public NPCType npcType;
 public Texture2D profile;
 public float speed;
 public int action;

 public virtual void Start()
 {
  anim = GetComponent(typeof(Animator)) as Animator;
 }
 public virtual void Update()
 {
  // Speed and Action are pushed every frame, so changing the public fields alone drives the
  // animation.
  anim.SetFloat("Speed",speed);
  anim.SetInteger("Action",action);
 }
 public virtual void Talk()
 {
  // Opens the merchant of the matching type at the current location; merc NPCs open the
  // dialog instead.
  if(npcType == NPCType.weapontrader)
   ((MapAgent.code.curLocation.GetComponent(typeof(Location)) as Location).traderWeapons.GetComponent(typeof(Merchant)) as Merchant).Trade();
  else if(npcType == NPCType.clothingtrader)
   ((MapAgent.code.curLocation.GetComponent(typeof(Location)) as Location).traderClothing.GetComponent(typeof(Merchant)) as Merchant).Trade();
  else if(npcType == NPCType.itemstrader)
   ((MapAgent.code.curLocation.GetComponent(typeof(Location)) as Location).traderItems.GetComponent(typeof(Merchant)) as Merchant).Trade();
  else if(npcType == NPCType.merc)
   UIDialog.code.gameObject.SetActive(true);
 }
 public virtual void OnDrawGizmos()
 {
  // Traders are renamed by type whenever gizmos draw, including in the editor, while other types
  // keep their name.
  if(npcType == NPCType.weapontrader)
   transform.name = "Weapon Dealer";
  else if(npcType == NPCType.clothingtrader)
   transform.name = "Equipment Dealer";
  else if(npcType == NPCType.itemstrader)
   transform.name = "Merchant";
 }
}
