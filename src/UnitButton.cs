/*
 * One slot on the party screen, holding either a unit (gen set) or an empty squad position.
 * Initiate fills the slot's icons, health bar and morale colour. Click drives drag-and-drop
 * through UIParty.code.draggingUnitButton. It picks a unit up from a squad or from the unassigned
 * pool, then drops it into an empty slot by index. MouseEnter and MouseExit set the hover flag and
 * cursor, which Update uses to show unit details and the selection box.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class UnitButton : MonoBehaviour
{
	private bool init;

	public Transform gen;

	public bool isInSquad;

	public RawImage icon;

	public RawImage rankIcon;

	public int index;

	public GameObject levelUpIcon;

	public Transform healthBar;

	public GameObject selectionBox;

	public RawImage moraleIcon;

	public virtual void Initiate(Transform _gen, object _index)
	{
		// index arrives boxed; an empty slot later passes it to AddUnit as the squad position.
		index = RuntimeServices.UnboxInt32(_index);
		levelUpIcon.SetActive(false);
		if ((bool)_gen)
		{
			gen = _gen;
			NPCGen unitGen = gen.GetComponent(typeof(NPCGen)) as NPCGen;
			rankIcon.gameObject.SetActive(true);
			healthBar.gameObject.SetActive(true);
			moraleIcon.gameObject.SetActive(true);
			icon.texture = unitGen.icon;
			rankIcon.texture = unitGen.GetRank().icon;
			if (unitGen.CanUpgrade())
			{
				levelUpIcon.SetActive(true);
			}
			// Bar width follows health, e.g. 30 of 120 gives 0.25.
			float healthFraction = unitGen.curHealth / unitGen.maxHealth;
			Vector3 localScale = healthBar.localScale;
			localScale.x = healthFraction;
			healthBar.localScale = localScale;
			// Units tagged D are tinted red.
			if (gen.gameObject.tag == "D")
			{
				icon.color = Color.red;
			}
			else
			{
				icon.color = Color.white;
			}
			// Morale bands: below 30 red, 30 to 59 yellow, 60 to 79 green, 80 and up cyan.
			if (unitGen.morale < 30)
			{
				moraleIcon.color = Color.red;
			}
			else if (unitGen.morale < 60)
			{
				moraleIcon.color = Color.yellow;
			}
			else if (unitGen.morale < 80)
			{
				moraleIcon.color = Color.green;
			}
			else
			{
				moraleIcon.color = Color.cyan;
			}
			if (unitGen.gameObject.tag == "D")
			{
				icon.color = Color.red;
			}
			else
			{
				icon.color = Color.white;
			}
		}
		else
		{
			// An empty slot hides every decoration and leaves the icon as it was.
			rankIcon.gameObject.SetActive(false);
			healthBar.gameObject.SetActive(false);
			levelUpIcon.gameObject.SetActive(false);
			moraleIcon.gameObject.SetActive(false);
		}
	}

	public virtual void Click()
	{
		if ((bool)gen)
		{
			// No new pickup while another button is already being dragged.
			if ((bool)UIParty.code.draggingUnitButton)
			{
				return;
			}
			if (isInSquad)
			{
				((Squad)UIParty.code.selectedSquad.GetComponent(typeof(Squad))).RemoveUnit(gen);
				if (UIParty.code.panelParty.activeSelf)
				{
					((Image)transform.GetComponent(typeof(Image))).raycastTarget = false;
					UIParty.code.draggingUnitButton = transform;
					// Reparenting under UIParty takes the button out of the list it came from
					// while it is dragged.
					transform.parent = UIParty.code.transform;
					UIParty.code.RefreshSquad();
					UIParty.code.ButtonSelectSquad(UIParty.code.selectedSquad);
				}
				else
				{
					// Without the party panel open, removal just reopens the hire view for that
					// squad.
					UIParty.code.OpenHireSquad(UIParty.code.selectedSquad);
				}
				return;
			}
			((Image)transform.GetComponent(typeof(Image))).raycastTarget = false;
			UIParty.code.draggingUnitButton = transform;
			transform.parent = UIParty.code.transform;
			((Army)MapAgent.code.GetComponent(typeof(Army))).unassignedUnits.RemoveItem(gen);
			UIParty.code.RefreshSquad();
		}
		else
		{
			// Empty slot: drops the dragged unit into the selected squad at this index and
			// destroys the dragged button.
			if (!(bool)UIParty.code.draggingUnitButton)
			{
				return;
			}
			((Squad)UIParty.code.selectedSquad.GetComponent(typeof(Squad))).AddUnit(((UnitButton)UIParty.code.draggingUnitButton.GetComponent(typeof(UnitButton))).gen, index);
			UnityEngine.Object.Destroy(UIParty.code.draggingUnitButton.gameObject);
			UIParty.code.RefreshSquad();
			UIParty.code.ButtonSelectSquad(UIParty.code.selectedSquad);
		}
	}

	public virtual void MouseEnter()
	{
		// init marks hovering, which Update needs before showing details.
		init = true;
		if ((bool)gen)
		{
			if (!isInSquad)
			{
				return;
			}
			if ((bool)UIParty.code.draggingUnitButton)
			{
				Cursor.SetCursor(RM.code.cursorAdd, Vector2.zero, CursorMode.Auto);
			}
			else
			{
				Cursor.SetCursor(RM.code.cursorRemove, Vector2.zero, CursorMode.Auto);
			}
		}
		else if ((bool)UIParty.code.draggingUnitButton)
		{
			Cursor.SetCursor(RM.code.cursorAdd, Vector2.zero, CursorMode.Auto);
		}
	}

	public virtual void MouseExit()
	{
		init = false;
		Cursor.SetCursor(RM.code.cursorNormal, Vector2.zero, CursorMode.Auto);
	}

	public virtual void Update()
	{
		// Holding the right or middle button over a unit shows its details every frame.
		if (init && (Input.GetMouseButton(1) || Input.GetMouseButton(2)) && (bool)gen)
		{
			UIParty.code.ShowUnit(gen);
		}
		if ((bool)gen && (bool)UIParty.code.selectedUnit && (UnityEngine.Object)UIParty.code.selectedUnit == (UnityEngine.Object)gen)
		{
			selectionBox.SetActive(true);
		}
		else
		{
			selectionBox.SetActive(false);
		}
	}

	public virtual void Main()
	{
	}
}
