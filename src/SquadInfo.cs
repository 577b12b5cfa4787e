/*
 * Drives one squad's panel in the combat UI. Initialize links the panel and the Squad both ways,
 * then fills in name, icon, stars and the surviving/total head count. From Start onward, CS runs
 * every half second to mirror the squad's follow, charge and ceasefire flags onto their icons.
 * SetStarLevel rebuilds the star row from a level of 1 to 15. SetStarLevel passes five star kinds
 * to SetStar, which calls InstantiateStar once for each nonzero kind.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.UI;
using UnityScript.Lang;

[Serializable]
public class SquadInfo : MonoBehaviour
{
	public RawImage icon;

	public Text txtName;

	public Text txtStats;

	public GameObject iconFollowMe;

	public GameObject iconCeaseFire;

	public GameObject iconCharge;

	public Text txtPop;

	public GameObject selectionBox;

	public Squad squad;

	public RawImage moraleIcon;

	public GameObject soundIcon;

	public Transform starPrefab;

	public Transform starHolder;

	public SquadInfo()
	{
	}

	public virtual void Start()
	{
		soundIcon.SetActive(false);
		// These three icons stay visible until the first CS call, half a second after Start, sets
		// them from the squad's flags.
		iconFollowMe.SetActive(true);
		iconCharge.SetActive(true);
		iconCeaseFire.SetActive(true);
		// Polling keeps the icons in step without the Squad having to notify this panel.
		InvokeRepeating("CS", 0.5f, 0.5f);
	}

	public virtual void Initialize(Squad _squad)
	{
		squad = _squad;
		transform.parent = UICombat.code.squadInfoHolder;
		// The back-reference lets the squad reach its own panel.
		squad.squadInfo = this;
		transform.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
		txtName.text = squad.name;
		txtStats.text = "Deploying";
		icon.texture = squad.icon;
		SetStarLevel(squad.stars);
		// Shows "left/total", for example "7/10"; any loss turns the text yellow.
		txtPop.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(squad.GetUnitsLeft().ToString(), "/"), squad.GetAllUnitsCount());
		if (squad.GetUnitsLeft() < squad.GetAllUnitsCount())
		{
			txtPop.color = Color.yellow;
		}
		else
		{
			txtPop.color = Color.white;
		}
	}

	public virtual void SetStarLevel(int starLevel)
	{
		// Destroy is deferred to the end of the frame, so removing children while looping over
		// starHolder does not disturb the loop.
		foreach (Transform star in starHolder)
		{
			if ((bool)star)
			{
				UnityEngine.Object.Destroy(star.gameObject);
			}
		}
		// Levels above 15 also get an empty row, because no branch below matches them.
		if (starLevel <= 0)
		{
			return;
		}
		// Each star uses kind 1, 2 or 3, and stars upgrade from the left. For example, level 8
		// gives (2,2,2,1,1): three stars of kind 2, then two of kind 1.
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
		// The fifth argument is a boxed object, so it is compared and unboxed through the Boo
		// runtime helpers.
		if (!RuntimeServices.EqualityOperator(star5, 0))
		{
			InstantiateStar(RuntimeServices.UnboxInt32(star5));
		}
	}

	public virtual void InstantiateStar(int index)
	{
		Transform star = UnityEngine.Object.Instantiate(starPrefab, this.transform.position, Quaternion.identity);
		// Kind 1 uses the silver texture, 2 the golden and 3 the veteran; any other index keeps
		// the prefab's texture.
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
		// SetParent keeps world scale, so the local scale is reset here to match the holder.
		star.localScale = Vector3.one;
	}

	public virtual void CS()
	{
		if (squad.followMe)
		{
			iconFollowMe.SetActive(true);
		}
		else
		{
			iconFollowMe.SetActive(false);
		}
		if (squad.onCharge)
		{
			iconCharge.SetActive(true);
		}
		else
		{
			iconCharge.SetActive(false);
		}
		if (squad.ceasefire)
		{
			iconCeaseFire.SetActive(true);
		}
		else
		{
			iconCeaseFire.SetActive(false);
		}
	}

	public virtual void Select()
	{
		squad.Select();
	}

	public virtual void PointerEnter()
	{
	}

	public virtual void PointerExit()
	{
	}

	public virtual void ShowSoundIcon()
	{
		soundIcon.SetActive(true);
		// A second call within four seconds does not push the hide back; the first pending hide
		// still fires on time.
		Invoke("HideSoundIcon", 4);
	}

	public virtual void HideSoundIcon()
	{
		soundIcon.SetActive(false);
	}

	public virtual void Main()
	{
	}
}
