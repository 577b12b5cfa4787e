/*
 * Marks a map point of a given type. Start defaults radius to 20. One frame later, Initiate
 * registers the transform in the Global list for its type, may swap in a random radius, and snaps
 * the position onto the terrain.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class Waypoint : MonoBehaviour
{
	public WayPointType waypointType;

	public float radius;

	public Range randomRadius;

	public bool dropship;

	public int alertLevel;

	public virtual void Start()
	{
		if (radius == 0f)
		{
			radius = 20f;
		}
		StartCoroutine(Initiate());
	}

	public virtual IEnumerator Initiate()
	{
		yield return null;
		switch (waypointType)
		{
		case WayPointType.core:
			Global.code.cores.AddItem(transform);
			break;
		case WayPointType.secondary:
			Global.code.secondaries.AddItem(transform);
			break;
		case WayPointType.reinforcement:
			Global.code.reinforcementPositions.AddItem(transform);
			break;
		}
		// A random radius applies only when both bounds are nonzero, so a range of 0 to 40 keeps
		// the set radius.
		if (randomRadius.min != 0 && randomRadius.max != 0)
		{
			radius = UnityEngine.Random.Range(randomRadius.min, randomRadius.max);
		}
		transform.position = TerrainControl.code.GetPointOnMap(transform.position);
	}

	public virtual void OnDestroy()
	{
	}

	public virtual void OnDrawGizmos()
	{
		// In the editor, renames the object after its type and draws its radius as a coloured wire
		// sphere.
		switch (waypointType)
		{
		case WayPointType.core:
			transform.name = "core";
			Gizmos.color = Color.red;
			break;
		case WayPointType.secondary:
			transform.name = "secondary";
			Gizmos.color = Color.green;
			break;
		case WayPointType.reinforcement:
			if (dropship)
			{
				transform.name = "reinforcement dropship";
			}
			else
			{
				transform.name = "reinforcement";
			}
			Gizmos.color = Color.magenta;
			break;
		}
		Gizmos.DrawWireSphere(transform.position, radius);
	}

	public virtual void Main()
	{
	}
}
