/*
 * Puts an army's faction icon on the flag renderer when Initiate gets an army with a faction.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class Flag : MonoBehaviour
{
	public MeshRenderer flag;

	public new void Start()
	{
	}

	public new void Initiate(Army army)
	{
		if ((bool)army && (bool)army.faction) {
			flag.material.mainTexture = army.faction.icon;
		}
	}
	
	public new void Main()
	{
	}
}
