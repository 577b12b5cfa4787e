/*
 * Holds the Text fields and icon image that show one weapon's name, cost and stats in a detail
 * bar.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class WeaponDetailBar : MonoBehaviour
{
    public Text weaponname;
    public Text cost;
    public Text damage;
    public Text bulletSpeed;
    public Text magSize;
    public Text fireRate;
    public Text ammoType;
    public RawImage icon;
}
