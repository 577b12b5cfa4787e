/*
 * Moves this object onto target's position every physics step, and publishes the first instance to
 * wake as Listener.code; any later instance still follows its own target.
 */
using UnityEngine;
using System;

[System.Serializable]
public class Listener : MonoBehaviour
{
    [NonSerialized]
    public static Listener code;
    public Transform target;
    public Transform myTrans;

    public virtual void Awake ()
    {
        if (!(bool)code)
        {
            code = this;
        }
        myTrans = this.transform;
    }

    public virtual void FixedUpdate ()
    {
        if ((bool)target)
        {
            myTrans.position = target.position;
        }
    }

    public virtual void Main ()
    {
    }
}
