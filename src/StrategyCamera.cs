/*
 * Stores the first strategy camera to wake as the static code instance, and StrategyCamTarget
 * copies its facing from it. Any later instances are not stored.
 */
using Boo.Lang.Runtime;
using UnityEngine;
using System;


[Serializable]
public class StrategyCamera : MonoBehaviour {
	
[NonSerialized]
public static StrategyCamera  code ;
public Camera  cam ;


public virtual   void  Awake (){
	if(!code)
		code = this;
}

public virtual   void  Start (){
}

public virtual   void  Update (){
}

    public virtual void Main() {}
} // class StrategyCamera
