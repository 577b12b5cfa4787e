/*
 * Shows a squad on the strategy map and handles its commands there. Initiate links the icon and
 * the Squad and applies the squad icon. After that, CS keeps the icon on the squad's center while
 * the squad is in combat. Each frame, Update handles the selected squad: it reads right-clicks,
 * drags and double-clicks, and a double-click calls AddDestination to append a waypoint marker.
 * Update also draws a line from the icon through all waypoints. SetColor tints the ring, the line
 * and every waypoint marker together.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class SquadMapIcon : MonoBehaviour
{
	public Transform squad;

	public GameObject ring;

	public GameObject retreatSign;

	public GameObject deathSign;

	public bool dragging;

	private RaycastHit hit;

	private int layerMask;

	private int layerMaskDest;

	private LineRenderer lineRenderer;

	public float addDestinationCD;

	public float doubleClickTime;

	public SquadMapIcon()
	{
	}

	public virtual void Start()
	{
		gameObject.layer = 17;
		lineRenderer = (LineRenderer)GetComponent(typeof(LineRenderer));
		retreatSign.SetActive(false);
		deathSign.SetActive(false);
		// 65536 is bit 16, used when dragging the squad; 1024 is bit 10, used when placing
		// waypoints.
		layerMask = 65536;
		layerMaskDest = 1024;
	}

	public virtual void Initiate(Transform _squad)
	{
		squad = _squad;
		((Squad)_squad.GetComponent(typeof(Squad))).mapIcon = transform;
		((MeshRenderer)GetComponent(typeof(MeshRenderer))).material.mainTexture = ((Squad)_squad.GetComponent(typeof(Squad))).icon;
		InvokeRepeating("CS", 1, 1);
	}

	public virtual void CS()
	{
		if ((bool)squad && ((Squad)squad.GetComponent(typeof(Squad))).inCombat)
		{
			transform.position = ((Squad)squad.GetComponent(typeof(Squad))).GetSquadCenter();
			// The squad center is snapped to the terrain height so the icon sits on the map
			// surface.
			float yOnMap = TerrainControl.code.GetYOnMap(transform.position);
			Vector3 position = transform.position;
			position.y = yOnMap;
			transform.position = position;
		}
	}

	public virtual void MouseDown()
	{
		((Squad)squad.GetComponent(typeof(Squad))).Select();
		dragging = true;
		UIStrategy.code.dragging = true;
	}

	public virtual void MouseEnter()
	{
		// Dead or selected squads keep their current color on hover.
		if (((Squad)squad.GetComponent(typeof(Squad))).GetUnitsLeft() > 0 && !((Squad)squad.GetComponent(typeof(Squad))).selected)
		{
			if (((Squad)squad.GetComponent(typeof(Squad))).inCombat)
			{
				SetColor(Color.green);
			}
			else
			{
				SetColor(new Color(1f, 0f, 0f, 1f));
			}
		}
	}

	public virtual void MouseExit()
	{
		if (((Squad)squad.GetComponent(typeof(Squad))).GetUnitsLeft() > 0 && !((Squad)squad.GetComponent(typeof(Squad))).selected)
		{
			if (((Squad)squad.GetComponent(typeof(Squad))).inCombat)
			{
				SetColor(Color.white);
			}
			else
			{
				SetColor(new Color(0f, 0f, 0f, 1f));
			}
		}
	}

	public virtual void SetColor(Color color)
	{
		// The renderer is fetched again, so coloring still works if SetColor runs before Start has
		// cached it.
		lineRenderer = (LineRenderer)GetComponent(typeof(LineRenderer));
		((MeshRenderer)ring.GetComponent(typeof(MeshRenderer))).material.color = color;
		if ((bool)lineRenderer)
		{
			lineRenderer.startColor = color;
			lineRenderer.endColor = color;
		}
		if (((Squad)squad.GetComponent(typeof(Squad))).waypoints.items.Length > 0)
		{
			int waypointIndex = 0;
			Transform[] items = ((Squad)squad.GetComponent(typeof(Squad))).waypoints.items;
			for (int length = items.Length; waypointIndex < length; waypointIndex++)
			{
				Transform waypoint = items[waypointIndex];
				if ((bool)(SquadMapDestinationIcon)waypoint.GetComponent(typeof(SquadMapDestinationIcon)))
				{
					((SquadMapDestinationIcon)waypoint.GetComponent(typeof(SquadMapDestinationIcon))).SetColor(color);
				}
			}
		}
	}

	public virtual void AddDestination()
	{
		// A squad with no units left cannot get waypoints. Unfollow runs before the raycast, so
		// even a click that misses still unfollows.
		if (((Squad)squad.GetComponent(typeof(Squad))).GetUnitsLeft() <= 0)
		{
			return;
		}
		((Squad)squad.GetComponent(typeof(Squad))).Unfollow();
		Ray ray = ((Camera)StrategyCamera.code.GetComponent(typeof(Camera))).ScreenPointToRay(Input.mousePosition);
		if (!Physics.Raycast(ray, out hit, float.PositiveInfinity, layerMaskDest) || !CanPutWaypoint())
		{
			return;
		}
		bool farFromLastWaypoint = true;
		// A point closer than 5 units to the last waypoint is dropped. For example, a point 3
		// units away adds nothing.
		if (((Squad)squad.GetComponent(typeof(Squad))).waypoints.items.Length > 0 && !(Vector3.Distance(hit.point, ((Squad)squad.GetComponent(typeof(Squad))).waypoints.items[((Squad)squad.GetComponent(typeof(Squad))).waypoints.items.Length - 1].position) >= 5f))
		{
			farFromLastWaypoint = false;
		}
		if (!farFromLastWaypoint)
		{
			return;
		}
		if (((Squad)squad.GetComponent(typeof(Squad))).waypoints.items.Length == 0)
		{
			// Random.Range's float maximum is inclusive, so the first waypoint almost always plays
			// radio chatter; later waypoints play it 10% of the time.
			if (!(UnityEngine.Random.Range(0f, 1f) >= 1f))
			{
				Global.code.PlayRadio(RM.code.maleVoices[0].moving[UnityEngine.Random.Range(0, RM.code.maleVoices[0].moving.Length)], (Squad)squad.GetComponent(typeof(Squad)));
			}
		}
		else if (!(UnityEngine.Random.Range(0f, 1f) >= 0.1f))
		{
			Global.code.PlayRadio(RM.code.maleVoices[0].moving[UnityEngine.Random.Range(0, RM.code.maleVoices[0].moving.Length)], (Squad)squad.GetComponent(typeof(Squad)));
		}
		// The half-second cooldown is checked in Update before another waypoint can be added.
		addDestinationCD = 0.5f;
		Transform waypoint = Utility.Instantiate(RM.code.squadMapDestinationIcon);
		waypoint.position = hit.point;
		((Squad)squad.GetComponent(typeof(Squad))).waypoints.AddItem(waypoint);
		((SquadMapDestinationIcon)waypoint.GetComponent(typeof(SquadMapDestinationIcon))).Initiate(squad);
		((Squad)squad.GetComponent(typeof(Squad))).Tactics();
	}

	public virtual bool CanPutWaypoint()
	{
		return true;
	}

	public virtual void Update()
	{
		if (!UIStrategy.code.gameObject.activeSelf)
		{
			return;
		}
		// The cooldown runs down even when the squad is not selected.
		addDestinationCD -= Time.deltaTime;
		if (((Squad)squad.GetComponent(typeof(Squad))).selected)
		{
			Ray ray = ((Camera)StrategyCamera.code.GetComponent(typeof(Camera))).ScreenPointToRay(Input.mousePosition);
			if (Input.GetMouseButtonDown(1))
			{
				((Squad)squad.GetComponent(typeof(Squad))).Unselect();
			}
			if (Input.GetMouseButtonUp(0))
			{
				dragging = false;
				UIStrategy.code.dragging = false;
			}
			if (!dragging)
			{
				// The timer grows 5 per second, so a value below 1 means less than 0.2 s since the
				// last left press. For example, presses 0.15 s apart reach 0.75 and add a
				// waypoint, if the cooldown has expired. Each press resets the timer.
				doubleClickTime += Time.deltaTime * 5;
				if (Input.GetMouseButtonDown(0))
				{
					if (!(doubleClickTime >= 1f) && !(addDestinationCD > 0f))
					{
						AddDestination();
					}
					doubleClickTime = 0f;
				}
			}
			else
			{
				UIStrategy.code.isSelecting = false;
			}
			if (!((Squad)squad.GetComponent(typeof(Squad))).inCombat)
			{
				// Outside combat, dragging moves the squad transform itself, and Delete makes the
				// squad leave combat.
				if (dragging && Physics.Raycast(ray, out hit, float.PositiveInfinity, layerMask))
				{
					squad.position = hit.point;
					transform.position = hit.point;
				}
				if (Input.GetKeyDown(KeyCode.Delete))
				{
					((Squad)squad.GetComponent(typeof(Squad))).ExitCombat();
				}
			}
		}
		Squad squadComponent = (Squad)squad.GetComponent(typeof(Squad));
		if ((bool)lineRenderer)
		{
			// The line needs N+1 points for N waypoints, for example 4 points for 3. It is drawn
			// only when the first waypoint carries a marker component.
			if (squadComponent.waypoints.items.Length > 0 && (bool)(SquadMapDestinationIcon)squadComponent.waypoints.items[0].GetComponent(typeof(SquadMapDestinationIcon)))
			{
				((Renderer)lineRenderer).enabled = true;
				Vector3[] points = new Vector3[squadComponent.waypoints.items.Length + 1];
				points[0] = transform.position;
				for (int i = 0; i < squadComponent.waypoints.items.Length; i++)
				{
					points[i + 1] = squadComponent.waypoints.items[i].position;
				}
				lineRenderer.positionCount = points.Length;
				lineRenderer.SetPositions(points);
			}
			else
			{
				((Renderer)lineRenderer).enabled = false;
			}
		}
	}

	public virtual void Main()
	{
	}
}
