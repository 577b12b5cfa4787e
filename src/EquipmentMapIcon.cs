/*
 * Shows a heavy equipment unit on the strategy map: Initiate links icon and equipment both ways,
 * sizes the range ring and sets the item's icon texture. Clicking forwards the equipment to
 * UIStrategy, hover callbacks tint the ring, and a right-click while the strategy UI is active
 * unselects the equipment if it is selected.
 */
using UnityEngine;

[System.Serializable]
public class EquipmentMapIcon : MonoBehaviour {

	public Texture2D textureNoAmmo;
	public Texture2D textureDie;
	public GameObject deathSign;
	RaycastHit hit;
	int layerMask;
	int layerMaskDest;
	public GameObject rangeRing;
	public HeavyEquipment equipment;
	public MeshRenderer icon;
	public MeshRenderer ring;

	public void Start() {
		gameObject.layer = 17;	
		deathSign.SetActive(false);
		layerMask = 65536;
		layerMaskDest = 1024;
	}

	public void Initiate(HeavyEquipment _equipment) {
		equipment = _equipment;
		equipment.mapIcon = transform;

		// X and Z are set to twice range and Y is kept, so a range of 50 gives 100.
		rangeRing.transform.localScale = rangeRing.transform.localScale=new Vector3(equipment.range*2,rangeRing.transform.localScale.y,	equipment.range*2);
		icon.material.mainTexture = ((Item) equipment.GetComponent(typeof(Item))).icon;
		rangeRing.SetActive(true);
		InvokeRepeating("CS",1,1);
	}

	public void CS() {
	}
	
	public void OnMouseUp() {
		UIStrategy.code.AbilityButtonClick(equipment);
	}


	public void MouseEnter() {
		SetColor(Color.green);
	}
	public void MouseExit() {
		SetColor(Color.white);
	}

	public void SetColor(Color color) {
		((MeshRenderer) ring.GetComponent(typeof(MeshRenderer))).material.color = color;
	}

	public void Update () {

		if(UIStrategy.code.gameObject.activeSelf) {

			if(equipment.selected) {

				if(Input.GetMouseButtonDown(1)) {
					equipment.Unselect();
				}

			}
		}

	}

	public void Main() {

	}

}
