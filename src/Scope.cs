/*
 * Hides the assigned camera object as soon as this scope starts.
 */
using UnityEngine;

public class Scope : MonoBehaviour {

public GameObject cam;

public virtual void  Start (){
cam.SetActive (false);
}
}
