/*
 * Builds a world map marker from an Army. Initiate does nothing unless the army has a faction. It
 * takes the frame colour, text colour and icon from that faction, picks the label from the army's
 * components, shows the battle marker while autoCombatTargetArmy is set, and fills in the stars.
 * SetStars hides all five stars and then shows the first count of them.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]

public class WorldMapIcon : MonoBehaviour
{
	public RawImage factionIcon;
	public Text txtName;
	public RawImage frame;

	public GameObject battlingIcon;

	public GameObject star1;
	public GameObject star2;
	public GameObject star3;
	public GameObject star4;
	public GameObject star5;

	public virtual void Initiate(Army army)
	{
		if (army.faction)
		{
			Faction fact = army.faction;

			if (battlingIcon) battlingIcon.SetActive(false);
			// The battle marker is visible only while the army has an auto-combat target.
			if (battlingIcon) if (army.autoCombatTargetArmy) battlingIcon.SetActive(true); else battlingIcon.SetActive(false);
			
			// A Location shows its name and units left, plus "(Under Siege)" while it is targeted.
			// A Mission shows only its name. Any other army shows only its unit count.
			if (army.GetComponent<Location>()) if (army.autoCombatTargetArmy) txtName.text = army.GetName() + "(" + army.GetUnitsLeft() + ")(Under Siege)";
				else txtName.text = army.GetName() + "(" + army.GetUnitsLeft() + ")";
			else if (army.GetComponent<Mission>())
				txtName.text = "Mission: " + army.GetName();
			else txtName.text = army.GetUnitsLeft().ToString();

			// The text colour changes only when a frame is assigned.
			if (frame)
			{
				frame.color = fact.color;
				txtName.color = fact.textColor;
			}

			//star counting
			if (army.GetComponent<MapAgent>())
			{
				// MapAgent armies always show zero stars. Initiate checks only star1, but SetStars
				// needs all five star fields assigned.
				if (star1) SetStars(0);
			}
			else if (star1) SetStars(army.GetStarLevel());

			if (factionIcon) factionIcon.texture = fact.icon;
		}
	}
	//sets star icons
	public virtual void SetStars(int count)
	{
		star1.SetActive(false);
		star2.SetActive(false);
		star3.SetActive(false);
		star4.SetActive(false);
		star5.SetActive(false);
		// A count outside 1 to 5 leaves every star hidden.
		if (count == 1) star1.SetActive(true);
		else if (count == 2) { star1.SetActive(true); star2.SetActive(true); }
		else if (count == 3) { star1.SetActive(true); star2.SetActive(true); star3.SetActive(true); }
		else if (count == 4) { star1.SetActive(true); star2.SetActive(true); star3.SetActive(true); star4.SetActive(true); }
		else if (count == 5) { star1.SetActive(true); star2.SetActive(true); star3.SetActive(true); star4.SetActive(true); star5.SetActive(true); }
	}
}
