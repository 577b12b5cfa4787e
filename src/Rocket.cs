using UnityEngine;

/// <summary>
/// Marks a tracer prefab as a rocket: FPSWeapon launches it from the muzzle instead of ahead of it.
/// </summary>
[System.Serializable]
public class Rocket : MonoBehaviour
{
}
