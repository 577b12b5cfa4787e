/*
 * Relays Vender calls as a Trade message to this object's components; no receiver is required.
 */
using System;
using UnityEngine;

[Serializable]
public class TradeRelay : UnityEngine.MonoBehaviour
{
	public virtual void Vender()
	{
		SendMessage("Trade", SendMessageOptions.DontRequireReceiver);
	}

	public virtual void Main()
	{
	}
}
