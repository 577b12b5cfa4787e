/*
 * Ties a UI button to one HeavyEquipment: clicking hands it to UIStrategy.code, and a right click
 * can cancel its selection.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[System.Serializable]
public class AbilityButton : MonoBehaviour
{
	public Text txt;
	public RawImage icon;
	public Text ammo;
	public Text stats;
	public NPCGen gen;
	public HeavyEquipment equipment;
	public GameObject cover;

	RaycastHit hit;
	private int layerMask;
	private int layerMaskMap;
	Ray ray;
	
	virtual public void OnEnable()
	{
	}

	virtual public void Click()
	{
		UIStrategy.code.AbilityButtonClick(equipment);
	}
	virtual public void Update()
	{
		if (UIStrategy.code.gameObject.activeSelf)
		if (equipment && equipment.selected)
		if (Input.GetMouseButtonDown(1))
		{
			equipment.Unselect();
		}
	}
}
