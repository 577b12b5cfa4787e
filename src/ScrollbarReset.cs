/*
 * Each time the object is enabled, its Scrollbar jumps back to value 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollbarReset : MonoBehaviour {
public virtual void  OnEnable (){
this.GetComponent<Scrollbar>().value = 1;
}
}
