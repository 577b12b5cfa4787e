/*
 * Fades and removes a hint text: after 5 s Update lowers its alpha by 0.01 per frame, and the
 * object is destroyed 2 s later.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
public class RollHintText : MonoBehaviour  {
public bool die;
public virtual void  Start (){
Invoke("Die", 5);
}
public virtual void  Die (){
die = true;
StartCoroutine(Destroy());
}
public virtual System.Collections.IEnumerator  Destroy (){
yield return new WaitForSeconds(2);
GameObject.Destroy(this.gameObject);
}
public virtual void  Update (){
if(die){
Color color = this.GetComponent<Text>().color;
color.a -= 0.01f;
this.GetComponent<Text>().color = color;
}
}
}
