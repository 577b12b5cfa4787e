/*
 * Keeps one randomly picked entry of objs, activating it on Awake and destroying the game objects
 * of every other entry.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class ChooseOne : MonoBehaviour
{
 public Transform[] objs;
 
 public virtual void Awake()
 {  
  Transform selected;
  selected = objs[Random.Range(0, objs.Length)] as Transform;
  selected.gameObject.SetActive(true);
  
  foreach(Transform curT in objs){
    if(curT != selected){
     Destroy(curT.gameObject);
    }
  }
 }
}
