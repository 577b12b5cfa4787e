/*
 * Fills a squad list button with the squad's name, portrait, surviving/total count, morale and
 * stars, then sends clicks to whichever squad screen is open. Initiate reads everything from the
 * Squad component once, so the button shows a snapshot until Initiate runs again. Its star code
 * follows the same level-to-star table as SquadInfo: SetStarLevel clears old stars and passes five
 * star kinds to SetStar. Pointer events show and hide an optional selection box.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.UI;
using UnityScript.Lang;

[Serializable]
public class SquadMemberButton : MonoBehaviour
{
	public Transform starPrefab;

	public Transform starHolder;

	public Text nameText;

	public RawImage profile;

	public Text txtPop;

	public Transform squad;

	public GameObject levelUpIcon;

	public Text levelText;

	public RawImage moraleIcon;

	public Text moraleText;

	public GameObject selectionBox;

	public SquadMemberButton()
	{
	}

	public virtual void Initiate(Transform _squad)
	{
		// The box is hidden before the null check, so even an empty button starts unhighlighted.
		if ((bool)selectionBox)
		{
			selectionBox.SetActive(false);
		}
		// With no squad, the texts, portrait and stars keep their previous values.
		if (!_squad)
		{
			return;
		}
		squad = _squad;
		Squad squadComponent = (Squad)squad.GetComponent(typeof(Squad));
		nameText.text = squadComponent.GetName();
		profile.texture = squadComponent.icon;
		// Reads "left/total", for example "4/6"; losses turn the text yellow.
		txtPop.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(squadComponent.GetUnitsLeft().ToString(), "/"), squadComponent.GetAllUnitsCount());
		SetStarLevel(squadComponent.stars);
		if (squadComponent.GetUnitsLeft() < squadComponent.GetAllUnitsCount())
		{
			txtPop.color = Color.yellow;
		}
		else
		{
			txtPop.color = Color.white;
		}
		// Morale below 30 is red, below 60 yellow and below 80 green; 80 or more is cyan. For
		// example, 65 is green.
		if (squadComponent.GetMorale() < 30)
		{
			moraleIcon.color = Color.red;
		}
		else if (squadComponent.GetMorale() < 60)
		{
			moraleIcon.color = Color.yellow;
		}
		else if (squadComponent.GetMorale() < 80)
		{
			moraleIcon.color = Color.green;
		}
		else
		{
			moraleIcon.color = Color.cyan;
		}
		// The value is floored, so 72.8 shows as "72".
		moraleText.text = Mathf.Floor(squadComponent.GetMorale()).ToString();
	}

	public virtual void Clicked()
	{
		// The checks run in order: party, strategy, then garrison. Only the first active screen
		// gets the click, and if none is active nothing happens.
		if (UIParty.code.gameObject.activeSelf)
		{
			UIParty.code.ButtonSelectSquad(squad);
		}
		else if (UIStrategy.code.gameObject.activeSelf)
		{
			UIStrategy.code.ButtonSelectSquad(squad);
		}
		else if (UIGarrison.code.gameObject.activeSelf)
		{
			UIGarrison.code.ButtonSelectSquad(squad);
		}
	}

	public virtual void PointerEnter()
	{
		if ((bool)selectionBox)
		{
			selectionBox.SetActive(true);
		}
	}

	public virtual void PointerExit()
	{
		if ((bool)selectionBox)
		{
			selectionBox.SetActive(false);
		}
	}

	public virtual void SetStarLevel(int starLevel)
	{
		// The destroys are deferred to the end of the frame, so the loop sees the old children
		// intact.
		foreach (Transform star in starHolder)
		{
			if ((bool)star)
			{
				UnityEngine.Object.Destroy(star.gameObject);
			}
		}
		// Zero, negative and above-15 levels all leave the row empty.
		if (starLevel <= 0)
		{
			return;
		}
		// Level 12 gives (3,3,2,2,2): two veteran stars followed by three golden stars.
		if (starLevel == 1)
		{
			SetStar(1, 0, 0, 0, 0);
		}
		else if (starLevel == 2)
		{
			SetStar(1, 1, 0, 0, 0);
		}
		else if (starLevel == 3)
		{
			SetStar(1, 1, 1, 0, 0);
		}
		else if (starLevel == 4)
		{
			SetStar(1, 1, 1, 1, 0);
		}
		else if (starLevel == 5)
		{
			SetStar(1, 1, 1, 1, 1);
		}
		else if (starLevel == 6)
		{
			SetStar(2, 1, 1, 1, 1);
		}
		else if (starLevel == 7)
		{
			SetStar(2, 2, 1, 1, 1);
		}
		else if (starLevel == 8)
		{
			SetStar(2, 2, 2, 1, 1);
		}
		else if (starLevel == 9)
		{
			SetStar(2, 2, 2, 2, 1);
		}
		else if (starLevel == 10)
		{
			SetStar(2, 2, 2, 2, 2);
		}
		else if (starLevel == 11)
		{
			SetStar(3, 2, 2, 2, 2);
		}
		else if (starLevel == 12)
		{
			SetStar(3, 3, 2, 2, 2);
		}
		else if (starLevel == 13)
		{
			SetStar(3, 3, 3, 2, 2);
		}
		else if (starLevel == 14)
		{
			SetStar(3, 3, 3, 3, 2);
		}
		else if (starLevel == 15)
		{
			SetStar(3, 3, 3, 3, 3);
		}
	}

	public virtual void SetStar(int star1, int star2, int star3, int star4, object star5)
	{
		if (star1 != 0)
		{
			InstantiateStar(star1);
		}
		if (star2 != 0)
		{
			InstantiateStar(star2);
		}
		if (star3 != 0)
		{
			InstantiateStar(star3);
		}
		if (star4 != 0)
		{
			InstantiateStar(star4);
		}
		// The boxed fifth argument goes through Boo runtime equality and unboxing.
		if (!RuntimeServices.EqualityOperator(star5, 0))
		{
			InstantiateStar(RuntimeServices.UnboxInt32(star5));
		}
	}

	public virtual void InstantiateStar(int index)
	{
		Transform star = UnityEngine.Object.Instantiate(starPrefab, this.transform.position, Quaternion.identity);
		// Index 1 is silver, 2 golden and 3 veteran; other values keep the prefab texture.
		if (index == 1)
		{
			((RawImage)star.GetComponent(typeof(RawImage))).texture = RM.code.silverStar;
		}
		else if (index == 2)
		{
			((RawImage)star.GetComponent(typeof(RawImage))).texture = RM.code.goldenStar;
		}
		else if (index == 3)
		{
			((RawImage)star.GetComponent(typeof(RawImage))).texture = RM.code.veteranStar;
		}
		star.gameObject.SetActive(true);
		star.SetParent(starHolder);
		// The scale is reset because SetParent preserves world scale.
		star.localScale = Vector3.one;
	}

	public virtual void Main()
	{
	}
}
