/*
 * Drives one row of a character screen for spending points on an attribute, skill or weapon; the
 * row's GameObject name picks which one. On enable the row registers its transform with
 * UIInventory.code.attributeButons. AddPoint forwards the name to UIInventory.code.AddPoint and
 * then redraws the row. Refresh reads the current value and the matching pool of unspent points,
 * writes a value/cap label and colours the point bars through SetPointBars. It shows the add
 * button only while points remain and the value is under its cap.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class SkillButton : MonoBehaviour {
	
	// Public references
	public Text pointsText;
	/// <summary>
	/// Add button; Refresh hides it first and shows it again only when a point can be spent.
	/// </summary>
	public GameObject pointButton;
	/// <summary>
	/// One bar per point level, in order; SetPointBars turns the first N of them green.
	/// </summary>
	public Transform[] pointBars;
	
	/// <summary>
	/// Registration is skipped while UIInventory.code is not set, so a row enabled before it exists
	/// is not added on that enable.
	/// </summary>
	public void OnEnable() {
		if (UIInventory.code) {
			UIInventory.code.attributeButons.AddItemDifferentObject(transform);
		}
	}
	
	/// <summary>
	/// The transform name selects which value UIInventory.code.AddPoint raises, and
	/// UIInventory.code must already be set because it is not checked here. The Refresh that
	/// follows redraws this row only.
	/// </summary>
	public void AddPoint() {
		UIInventory.code.AddPoint(transform.name);
		Refresh();
	}
	
	public void Refresh() {
		if (UIInventory.code) {
			// Hidden by default, so the button stays hidden for a row at its cap, a row with no
			// points left, or a name that matches none of the cases below. An unmatched name also
			// leaves the label text as it was.
			pointButton.SetActive(false);
			// ATTRIBUTES
			if (transform.name == "constitution") {
				// Attributes come from UIInventory.code.gen, are capped at 15 and spend the shared
				// attributePoints pool. For example, constitution 7 with 2 attributePoints gives
				// the label 7/15, seven green bars and a visible button, while a value of 15 keeps
				// the button hidden.
				pointsText.text = UIInventory.code.gen.constitution.ToString() + "/15";
				SetPointBars(UIInventory.code.gen.constitution);
				if (UIInventory.code.gen.attributePoints > 0 && UIInventory.code.gen.constitution < 15) {
					pointButton.SetActive(true);
				}
			}
			if (transform.name == "agility") {
				pointsText.text = UIInventory.code.gen.agility.ToString() + "/15";
				SetPointBars(UIInventory.code.gen.agility);
				if (UIInventory.code.gen.attributePoints > 0 && UIInventory.code.gen.agility < 15) {
					pointButton.SetActive(true);
				}
			}
			if (transform.name == "marksmanship") {
				pointsText.text = UIInventory.code.gen.marksmanship.ToString() + "/15";
				SetPointBars(UIInventory.code.gen.marksmanship);
				if (UIInventory.code.gen.attributePoints > 0 && UIInventory.code.gen.marksmanship < 15) {
					pointButton.SetActive(true);
				}
			}
			if (transform.name == "intelligence") {
				pointsText.text = UIInventory.code.gen.intelligence.ToString() + "/15";
				SetPointBars(UIInventory.code.gen.intelligence);
				if (UIInventory.code.gen.attributePoints > 0 && UIInventory.code.gen.intelligence < 15) {
					pointButton.SetActive(true);
				}
			}
			if (transform.name == "leadership") {
				pointsText.text = UIInventory.code.gen.leadership.ToString() + "/15";
				SetPointBars(UIInventory.code.gen.leadership);
				if (UIInventory.code.gen.attributePoints > 0 && UIInventory.code.gen.leadership < 15) {
					pointButton.SetActive(true);
				}
			}
			// SKILLS
			if (transform.name == "firstaid") {
				// Skills read MapAgent.code instead, are capped at 5 and spend playerPoints. For
				// example, firstaid 5 shows 5/5 with the button hidden even when playerPoints is
				// above zero.
				pointsText.text = MapAgent.code.firstaid.ToString() + "/5";
				SetPointBars(MapAgent.code.firstaid);
				if (MapAgent.code.playerPoints > 0 && MapAgent.code.firstaid < 5) {
					pointButton.SetActive(true);
				}
			}
			if (transform.name == "inventorymanagement") {
				pointsText.text = MapAgent.code.inventorymanagement.ToString() + "/5";
				SetPointBars(MapAgent.code.inventorymanagement);
				if (MapAgent.code.playerPoints > 0 && MapAgent.code.inventorymanagement < 5) {
					pointButton.SetActive(true);
				}
			}
			if (transform.name == "heavyequipment") {
				pointsText.text = MapAgent.code.heavyequipment.ToString() + "/5";
				SetPointBars(MapAgent.code.heavyequipment);
				if (MapAgent.code.playerPoints > 0 && MapAgent.code.heavyequipment < 5) {
					pointButton.SetActive(true);
				}
			}
			if (transform.name == "trading") {
				pointsText.text = MapAgent.code.trading.ToString() + "/5";
				SetPointBars(MapAgent.code.trading);
				if (MapAgent.code.playerPoints > 0 && MapAgent.code.trading < 5) {
					pointButton.SetActive(true);
				}
			}
			if (transform.name == "navigation") {
				pointsText.text = MapAgent.code.navigation.ToString() + "/5";
				SetPointBars(MapAgent.code.navigation);
				if (MapAgent.code.playerPoints > 0 && MapAgent.code.navigation < 5) {
					pointButton.SetActive(true);
				}
			}
			if (transform.name == "medical") {
				pointsText.text = MapAgent.code.medical.ToString() + "/5";
				SetPointBars(MapAgent.code.medical);
				if (MapAgent.code.playerPoints > 0 && MapAgent.code.medical < 5) {
					pointButton.SetActive(true);
				}
			}
			if (transform.name == "looting") {
				pointsText.text = MapAgent.code.looting.ToString() + "/5";
				SetPointBars(MapAgent.code.looting);
				if (MapAgent.code.playerPoints > 0 && MapAgent.code.looting < 5) {
					pointButton.SetActive(true);
				}
			}
			if (transform.name == "training") {
				pointsText.text = MapAgent.code.training.ToString() + "/5";
				SetPointBars(MapAgent.code.training);
				if (MapAgent.code.playerPoints > 0 && MapAgent.code.training < 5) {
					pointButton.SetActive(true);
				}
			}
			if (transform.name == "commanding") {
				pointsText.text = MapAgent.code.commanding.ToString() + "/5";
				SetPointBars(MapAgent.code.commanding);
				if (MapAgent.code.playerPoints > 0 && MapAgent.code.commanding < 5) {
					pointButton.SetActive(true);
				}
			}
			// WEAPONS
			if (transform.name == "pistol") {
				// Weapon rows take their cap from GetMaxWeaponPoints and spend weaponPoints. They
				// call no SetPointBars, so the bars keep whatever colours they last had.
				pointsText.text = UIInventory.code.gen.pistolPoints.ToString() + "/" + UIInventory.code.gen.GetMaxWeaponPoints().ToString();
				if (UIInventory.code.gen.weaponPoints > 0 && UIInventory.code.gen.pistolPoints < UIInventory.code.gen.GetMaxWeaponPoints()) {
					pointButton.SetActive(true);
				}
			}
			if (transform.name == "smg") {
				pointsText.text = UIInventory.code.gen.smgPoints.ToString() + "/" + UIInventory.code.gen.GetMaxWeaponPoints().ToString();
				if (UIInventory.code.gen.weaponPoints > 0 && UIInventory.code.gen.smgPoints < UIInventory.code.gen.GetMaxWeaponPoints()) {
					pointButton.SetActive(true);
				}
			}
			if (transform.name == "shotgun") {
				pointsText.text = UIInventory.code.gen.shotgunPoints.ToString() + "/" + UIInventory.code.gen.GetMaxWeaponPoints().ToString();
				if (UIInventory.code.gen.weaponPoints > 0 && UIInventory.code.gen.shotgunPoints < UIInventory.code.gen.GetMaxWeaponPoints()) {
					pointButton.SetActive(true);
				}
			}
			if (transform.name == "rifle") {
				pointsText.text = UIInventory.code.gen.riflePoints.ToString() + "/" + UIInventory.code.gen.GetMaxWeaponPoints().ToString();
				if (UIInventory.code.gen.weaponPoints > 0 && UIInventory.code.gen.riflePoints < UIInventory.code.gen.GetMaxWeaponPoints()) {
					pointButton.SetActive(true);
				}
			}
			if (transform.name == "assaultrifle") {
				pointsText.text = UIInventory.code.gen.assaultRiflePoints.ToString() + "/" + UIInventory.code.gen.GetMaxWeaponPoints().ToString();
				if (UIInventory.code.gen.weaponPoints > 0 && UIInventory.code.gen.assaultRiflePoints < UIInventory.code.gen.GetMaxWeaponPoints()) {
					pointButton.SetActive(true);
				}
			}
			if (transform.name == "machinegun") {
				pointsText.text = UIInventory.code.gen.machinegunPoints.ToString() + "/" + UIInventory.code.gen.GetMaxWeaponPoints().ToString();
				if (UIInventory.code.gen.weaponPoints > 0 && UIInventory.code.gen.machinegunPoints < UIInventory.code.gen.GetMaxWeaponPoints()) {
					pointButton.SetActive(true);
				}
			}
			if (transform.name == "launcher") {
				pointsText.text = UIInventory.code.gen.launcherPoints.ToString() + "/" + UIInventory.code.gen.GetMaxWeaponPoints().ToString();
				if (UIInventory.code.gen.weaponPoints > 0 && UIInventory.code.gen.launcherPoints < UIInventory.code.gen.GetMaxWeaponPoints()) {
					pointButton.SetActive(true);
				}
			}
		}
	}
	
	/// <summary>
	/// Resets every bar to grey at 0.7 alpha, skipping empty slots, then paints bars 0 to points-1
	/// light green. With 3 points and 15 bars, bars 0 to 2 end up green and bars 3 to 14 grey; zero
	/// points leaves every bar grey.
	/// </summary>
	public void SetPointBars(int points) {
		foreach(Transform tr in pointBars) {
			if (tr) {
				tr.GetComponent<Image>().color = Color.grey;
				var c = tr.GetComponent<Image>().color;
				c.a = 0.7f;
				tr.GetComponent<Image>().color = c;
			}
		}
		for (var i=0; i<points; i++) {
			pointBars[i].GetComponent<Image>().color = new Color(0.45f, 1f, 0.5f);
		}
	}
	
}
