/*
 * Represents one waypoint marker on the strategy map. Clicking it selects its squad and starts a
 * drag; while the strategy UI is open and the squad is selected, Update moves the marker along
 * raycast hits. On release, Update calls the squad's Stop and then Tactics. Delete removes the
 * marker from the squad's waypoint list and destroys it. Hovering recolors the squad's map icon,
 * and that icon's SetColor recolors every waypoint marker.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class SquadMapDestinationIcon : MonoBehaviour
{
	public Transform squad;

	private RaycastHit hit;

	private int layerMask;

	public bool dragging;

	public bool selected;

	public SquadMapDestinationIcon()
	{
	}

	public virtual void Start()
	{
		gameObject.layer = 17;
		// 1024 has only bit 10 set, so the drag raycast hits only layer 10.
		layerMask = 1024;
	}

	public virtual void Initiate(Transform _squad)
	{
		squad = _squad;
		InvokeRepeating("CS", 2, 2);
	}

	public virtual void CS()
	{
	}

	public virtual void OnMouseDown()
	{
		((Squad)squad.GetComponent(typeof(Squad))).Select();
		// The selected flag is cleared only by a right-click in Update, not when the squad is
		// unselected elsewhere.
		selected = true;
		dragging = true;
		UIStrategy.code.dragging = true;
	}

	public virtual void OnMouseEnter()
	{
		if (((Squad)squad.GetComponent(typeof(Squad))).inCombat)
		{
			((SquadMapIcon)((Squad)squad.GetComponent(typeof(Squad))).mapIcon.GetComponent(typeof(SquadMapIcon))).SetColor(Color.green);
		}
		else
		{
			((SquadMapIcon)((Squad)squad.GetComponent(typeof(Squad))).mapIcon.GetComponent(typeof(SquadMapIcon))).SetColor(new Color(1f, 0f, 0f, 1f));
		}
	}

	public virtual void SetColor(Color color)
	{
		((MeshRenderer)GetComponent(typeof(MeshRenderer))).material.color = color;
	}

	public virtual void OnMouseExit()
	{
		// A selected squad keeps its current color when the pointer leaves.
		if (!((Squad)squad.GetComponent(typeof(Squad))).selected)
		{
			if (((Squad)squad.GetComponent(typeof(Squad))).inCombat)
			{
				((SquadMapIcon)((Squad)squad.GetComponent(typeof(Squad))).mapIcon.GetComponent(typeof(SquadMapIcon))).SetColor(Color.white);
			}
			else
			{
				((SquadMapIcon)((Squad)squad.GetComponent(typeof(Squad))).mapIcon.GetComponent(typeof(SquadMapIcon))).SetColor(new Color(0f, 0f, 0f, 1f));
			}
		}
	}

	public virtual void Update()
	{
		if (!UIStrategy.code.gameObject.activeSelf)
		{
			return;
		}
		if (!((Squad)squad.GetComponent(typeof(Squad))).selected)
		{
			return;
		}
		Ray ray = ((Camera)StrategyCamera.code.GetComponent(typeof(Camera))).ScreenPointToRay(Input.mousePosition);
		if (Input.GetMouseButtonDown(1))
		{
			((Squad)squad.GetComponent(typeof(Squad))).Unselect();
			selected = false;
		}
		if (Input.GetMouseButtonUp(0))
		{
			dragging = false;
			UIStrategy.code.dragging = false;
			((Squad)squad.GetComponent(typeof(Squad))).Stop();
			((Squad)squad.GetComponent(typeof(Squad))).Tactics();
		}
		if (dragging)
		{
			// Turning off box selection stops a drag from also starting a selection rectangle.
			UIStrategy.code.isSelecting = false;
			if (Physics.Raycast(ray, out hit, float.PositiveInfinity, layerMask))
			{
				transform.position = hit.point;
			}
		}
		// Any marker still flagged as selected is removed. When the list empties, the squad stops,
		// and radio chatter plays about half the time. Tactics runs before the marker destroys
		// itself.
		if (Input.GetKeyDown(KeyCode.Delete) && selected)
		{
			((Squad)squad.GetComponent(typeof(Squad))).waypoints.RemoveItem(transform);
			if (((Squad)squad.GetComponent(typeof(Squad))).waypoints.items.Length == 0)
			{
				((Squad)squad.GetComponent(typeof(Squad))).Stop();
				if (!(UnityEngine.Random.Range(0f, 1f) >= 0.5f))
				{
					Global.code.PlayRadio(RM.code.maleVoices[0].idle[UnityEngine.Random.Range(0, RM.code.maleVoices[0].idle.Length)], (Squad)squad.GetComponent(typeof(Squad)));
				}
			}
			((Squad)squad.GetComponent(typeof(Squad))).Tactics();
			UnityEngine.Object.Destroy(gameObject);
		}
	}

	public virtual void Main()
	{
	}
}
