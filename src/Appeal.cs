/*
 * Dresses a Character in a piece of equipment. With a model name set, InstantiateSet spawns a
 * sex-specific clothing prefab, mounts and retextures it, then a coroutine parents this object and
 * the prefab to the character a frame later; otherwise helmets and masks go to the head locator.
 * OccludeBodyparts deletes the character body parts flagged by the hide fields, and the remaining
 * methods show, hide or remove the spawned prefab.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Appeal : MonoBehaviour
{

	public Transform curSet;
	public int requriedDefencePoints;
	public Character character;
	
	public Sex sex;

	private Material mainMaterial;

	public PhysicalMaterial material;

	public bool hideHair;
	public bool hideHead;
	public bool hideBody;
	public bool hideLeg;
	public bool hideFeet;
	public bool hideHands;

	public string originalModelName;

	virtual public void InstantiateSet(Character _character)
	{
		character = _character;
		
		if (originalModelName != string.Empty)
		{
			// The else below belongs to the sex check, so no prefab is created in either branch
			// when curSet already exists.
			if (!curSet)
			if (character.gen.sex == Sex.male)
			{
				Transform original_clothing = RM.code.FindPrefab(originalModelName, RM.code.clothingMale);
				if (original_clothing)
				curSet = Utility.Instantiate(original_clothing);
			}
			else
			{
				Transform original_clothing = RM.code.FindPrefab(originalModelName, RM.code.clothingFemale);
				if (original_clothing)
				curSet = Utility.Instantiate(original_clothing);
			}
			
			if (curSet)
			{
				curSet.gameObject.SetActive(true);
				
				// Only skinned meshes are mounted to the character through Utility.MountClothing
				// and retextured; other prefabs are just activated.
				if (curSet.GetComponent(typeof(SkinnedMeshRenderer)) as SkinnedMeshRenderer)
				{
					Utility.MountClothing(curSet, character.transform);

					Texture2D _mainTex = null;
					foreach (Material material in (curSet.GetComponent(typeof(SkinnedMeshRenderer)) as SkinnedMeshRenderer).materials)
					{
						if (material)
						if (material.name != "Skin (Instance)")
						if (material.name != "Ignore (Instance)")
						if (material.name != "Eyes (Instance)")
						{
							// The texture is looked up by this object's name, not the prefab's,
							// and the same texture goes to every material except skin, ignore and
							// eyes.
							_mainTex = RM.code.FindTexture(transform.name, RM.code.clothingTextures);
							if (_mainTex) material.SetTexture("_MainTex", _mainTex);
						}
					}
				}
			}
			
			StartCoroutine(SetParent());
		}
		else
		if ((GetComponent(typeof(Item)) as Item).itemType == ItemType.helmet)
		character.SetEquipmentLocation(transform, character.locatorHead);
		else if ((GetComponent(typeof(Item)) as Item).itemType == ItemType.mask)
		character.SetEquipmentLocation(transform, character.locatorHead);
		
	}

	virtual public IEnumerator SetParent()
	{
		yield return null;
		
		transform.parent = character.transform;
		if (curSet) curSet.parent = character.transform;
	}

	virtual public void OccludeBodyparts()
	{
		if (character)
		{
			// Body parts are destroyed, not hidden, and nothing here restores them once this
			// equipment is removed.
			if (hideLeg)
			if (character.leg)
			Destroy(character.leg.gameObject);

			if (hideBody)
			if (character.body)
			Destroy(character.body.gameObject);

			if (hideHair)
			if (character.hair)
			Destroy(character.hair.gameObject);

			if (hideFeet)
			if (character.feet)
			Destroy(character.feet.gameObject);

			if (hideHands)
			if (character.hands)
			Destroy(character.hands.gameObject);

			if (hideHead)
			if (character.head)
			Destroy(character.head.gameObject);
		}
	}

	virtual public void OnDestroy()
	{
		if (curSet)
		Destroy(curSet.gameObject);
	}

	/// <summary>
	/// Toggles the spawned prefab when one exists, otherwise this object itself.
	/// </summary>
	virtual public void SetActive(bool stats)
	{
		if (curSet)
		curSet.gameObject.SetActive(stats);
		else
		gameObject.SetActive(stats);
	}

	virtual public void DisMount()
	{
		if (curSet)
		Destroy(curSet.gameObject);
		
		character = null;
	}
	
}
