/*
 * Stocks a trader's Storage with random goods and hands it to the trading screen. Start rolls
 * per-type settings, then the Refresh coroutine clears the storage, sets credits and slots, and
 * adds items one frame at a time until maxAmount items are held. InstantiateItem clones a prefab
 * and keeps it only if a cost-based roll and the storage both accept it. Trade links this storage
 * to the shared trading UI and opens it.
 */
using UnityEngine;
using UnityScript.Lang;
using System.Collections;

[System.Serializable]
public class Merchant : MonoBehaviour
{
 public int maxAmount;
 public Transform[] possibleItems;
 public Transform needItem;
 public float payMoreRate;
 public MerchantType merchantType;
 /// <summary>
 /// Rolls the demand item, price markup and stock cap per merchant type, then the first restock.
 /// </summary>
 public virtual void Start()
 {
  if(merchantType == MerchantType.items){
   needItem = RM.code.items[Random.Range(0, RM.code.items.Length)];
   payMoreRate = Random.Range(1.3f, 1.45f);
   // Integer Random.Range excludes its max, so items merchants stock 80 to 119, weapon merchants
   // 80 to 99, and others 40 to 49.
   maxAmount = Random.Range(80, 120);
  }else if(merchantType == MerchantType.weapon){
   maxAmount = Random.Range(80, 100);
  }else
   maxAmount = Random.Range(40, 50);
  StartCoroutine(Refresh());
 }
 public virtual IEnumerator Refresh()
 {
  Storage storage;
  storage = GetComponent(typeof(Storage)) as Storage;
  // This counts items still held from before, since DeleteItems runs after; for example, day 10
  // with 5 items adds 500 + 100.
  storage.credits = Random.Range(8000, 20000) + Sky.code.day * 50 + storage.items.items.Length * 20;
  storage.items.DeleteItems();
  storage.maxSlots = 8 + maxAmount * 2;
  // Items merchants draw 30 to 49 random prefabs into this pool, repeats allowed, and the restock
  // then picks only from it.
  var stockPool = new UnityScript.Lang.Array();
  if(merchantType == MerchantType.items){
   var randomAmount = Random.Range(30, 50);
   for(var i = 0; i < randomAmount; i++){
    stockPool.Add( RM.code.items[Random.Range(0, RM.code.items.Length)] );
   
    yield return null;
   }
  }
  
  if(merchantType == MerchantType.weapon){
   
   foreach(Transform weapon in RM.code.weapons){
    if(weapon && Random.Range(0f, 1f) < .5f)
     InstantiateItem(weapon);
    
    yield return null;
   }
   
   foreach(Transform attachment in RM.code.attachments){
    if(attachment && Random.Range(0f, 1f) < .5f)
     InstantiateItem(attachment);
    
    yield return null;
   }

  }
  
  // Each pass yields a frame and ends the loop once the storage holds maxAmount items.
  for(var i = 0; i < maxAmount; i++){
  
   if(storage.items.items.Length < maxAmount){

    if(merchantType == MerchantType.weapon){
     
     if(Random.Range(0f, 1f) < .7f){
      foreach(Transform ammo in RM.code.ammos){
       if(ammo && Random.Range(0f, 1f) < .9f)
        InstantiateItem(ammo);
      }
     }
     
    }else if(merchantType == MerchantType.heavyequipment){
     
     foreach(Transform tank in RM.code.heavyEquipments){
      if(tank && Random.Range(0f, 1f) < .1f)
       InstantiateItem(tank);
     }
     
     foreach(Transform ammo in RM.code.heavyEquipmentAmmos){
      if(ammo && Random.Range(0f, 1f) < .5f)
       InstantiateItem(ammo);
     }
     
    }else if(merchantType == MerchantType.clothing){
     
     foreach(Transform clothes in RM.code.clothing){
      if(clothes && Random.Range(0f, 1f) < .5f)
       InstantiateItem(clothes);
     }
     
    }else if(merchantType == MerchantType.items){
     InstantiateItem( stockPool[Random.Range(0, stockPool.length)] as Transform );
    }

   }else
    break;
    
   yield return null;
  }

  if(possibleItems.Length > 0 && storage && possibleItems.Length > 0){
  
   // This tops up from possibleItems under the same cap, destroying any clone the storage rejects.
   for(var i = 0; i < maxAmount; i++){
   
    if(storage.items.items.Length < maxAmount){
     var item = Utility.Instantiate( possibleItems[Random.Range(0, possibleItems.Length)] );
     if(!storage.AddItem(item))Destroy(item.gameObject);
    }else
     break;
     
    yield return null;
   }
   
  }

 }
 public virtual void InstantiateItem(Transform item)
 {
  var storage = GetComponent(typeof(Storage)) as Storage;
  // GetCost runs before CanBuyItem reads the clone's cost.
  item = Utility.Instantiate(item);
  (item.GetComponent(typeof(Item)) as Item).GetCost();

  if(!CanBuyItem(item) || !storage.AddItem(item))
   Destroy(item.gameObject);
 }
 bool CanBuyItem(Transform item)
 {
  // Costs up to 20000 always pass, and a cost of 40000 passes about half the time.
  return Random.Range(0, (item.GetComponent(typeof(Item)) as Item).cost) < 20000;
 }
 public virtual void Trade()
 {
  UITrading.code.isTrading = true;
  UITrading.code.merchantInventory.storage = GetComponent(typeof(Storage)) as Storage;
  (GetComponent(typeof(Storage)) as Storage).inventory = UITrading.code.merchantInventory;
  UITrading.code.gameObject.SetActive(true);
 }
}
