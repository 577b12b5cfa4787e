/*
 * Gathers the direct children that carry a Waypoint component into waypoints, in child order.
 * Start does this at runtime and OnDrawGizmos repeats it in the editor, so the array follows
 * children added or removed while editing.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class WaypointGroup : MonoBehaviour
{
	public Transform[] waypoints;

	public virtual void Start()
	{
		// Children without a Waypoint are skipped, so the array can be shorter than the child
		// count.
		UnityScript.Lang.Array waypointChildren = new UnityScript.Lang.Array();
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(transform);
		while (enumerator.MoveNext())
		{
			object current;
			Transform child = ((current = enumerator.Current) is Transform) ? ((Transform)current) : ((Transform)RuntimeServices.Coerce(current, typeof(Transform)));
			if ((bool)(child.GetComponent(typeof(Waypoint)) as Waypoint))
			{
				waypointChildren.Push(child);
				UnityRuntimeServices.Update(enumerator, child);
			}
		}
		// Becomes a built-in Transform array, which is empty when no child matches.
		waypoints = (Transform[])waypointChildren.ToBuiltin(typeof(Transform));
		waypointChildren = null;
	}

	public virtual void OnDrawGizmos()
	{
		UnityScript.Lang.Array waypointChildren = new UnityScript.Lang.Array();
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(transform);
		while (enumerator.MoveNext())
		{
			object current;
			Transform child = ((current = enumerator.Current) is Transform) ? ((Transform)current) : ((Transform)RuntimeServices.Coerce(current, typeof(Transform)));
			if ((bool)(child.GetComponent(typeof(Waypoint)) as Waypoint))
			{
				waypointChildren.Push(child);
				UnityRuntimeServices.Update(enumerator, child);
			}
		}
		waypoints = (Transform[])waypointChildren.ToBuiltin(typeof(Transform));
		waypointChildren = null;
	}

	public virtual void Main()
	{
	}
}
