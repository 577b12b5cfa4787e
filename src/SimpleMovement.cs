/*
 * Flies the object with axis input and mouse buttons, locking and hiding the cursor at start.
 */
using UnityEngine;
using System;

[System.Serializable]
public class SimpleMovement : MonoBehaviour
{
 public float speed;
 public float a;
 public float curA;
 public bool startAcceleration;
 
 public virtual void Start()
 {
  Cursor.lockState = CursorLockMode.Locked;
  Cursor.visible = false;
 }
 public virtual void LateUpdate()
 {
  if (Input.GetMouseButtonDown(2))startAcceleration = true;
  
  if(startAcceleration){
   // After a middle click, curA eases toward a and is added to speed every frame, so speed keeps
   // growing.
   curA = Mathf.Lerp(curA, a, Time.deltaTime * .04f);
   speed += curA;
  }
  
  transform.Translate(Vector3.forward * Input.GetAxis("Vertical") * speed);
  transform.Translate(Vector3.right * Input.GetAxis("Horizontal") * speed);
  
  if (Input.GetMouseButton(0))
   transform.Translate(Vector3.up * speed * 0.5f);
  
  if (Input.GetMouseButton(1))
   transform.Translate(-Vector3.up * speed * 0.5f);
  
  // Y multiplies speed by 1.5 and T divides it back, so 2 becomes 3 and then 2 again.
  if (Input.GetKeyDown(KeyCode.Y))
   speed *= 1.5f;
 
  if (Input.GetKeyDown(KeyCode.T))
   speed /= 1.5f;
 }
}
