/*
 * An empty component: Start, Update and Main do nothing.
 */
using Boo.Lang.Runtime;
using UnityEngine;
using System;


[Serializable]
public class UIAchievement : MonoBehaviour {


public virtual   void  Start (){
}

public virtual   void  Update (){
}

    public virtual void Main() {}
} // class UIAchievement
