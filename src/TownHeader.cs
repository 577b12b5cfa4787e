/*
 * Fills a floating header for an army and parents it to that army. Armies with a Location
 * component show their name in both text meshes, with the first one tinted in the faction colour.
 * Other armies get a shrunken icon and blank text. The icon texture is the faction icon in both
 * cases.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class TownHeader : MonoBehaviour {
    public TextMesh txt1;
    public TextMesh txt2;
    public MeshRenderer icon;

    public virtual void Start() {
    }

    public virtual void Initiate(Army army) {
        if (((Location)army.GetComponent(typeof(Location)))) {
            ((TextMesh)txt1.GetComponent(typeof(TextMesh))).text = army.transform.name;
            ((TextMesh)txt1.GetComponent(typeof(TextMesh))).color = army.faction.color;
            ((TextMesh)txt2.GetComponent(typeof(TextMesh))).text = army.transform.name;
        } else {
            icon.transform.localScale = new Vector3(0.2F, 0.2F, 0.1F);
            ((TextMesh)txt1.GetComponent(typeof(TextMesh))).text = "";
            ((TextMesh)txt2.GetComponent(typeof(TextMesh))).text = "";
        }

        icon.material.mainTexture = army.faction.icon;
        // Parenting is the last step. Setting transform.parent keeps the current world position,
        // and from then on the header moves with the army.
        transform.parent = army.transform;
    }

    public virtual void Main() {}
} // class TownHeader
