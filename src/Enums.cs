/*
 * Declares the enumerations the game's objects store and compare: factions, item and weapon kinds,
 * waypoint roles, NPC and merchant roles, army strategies, firing modes, body parts, sex and
 * surface materials.
 */
using UnityEngine;

/// <summary>
/// Saves store a town's faction as this enum's integer, so reordering members changes loaded towns.
/// </summary>
public enum FactionIndex { none, player, fca }

public enum ItemType { misc, rifle, pistol, launcher, he, hea, helmet, mask, armor, shirt, pants, shoes, glove, kneepad, rifleScope, rifleSilencer, rifleFlashlight, pistolSilencer, pistolFlashlight }

public enum WeaponType { rifle, assaultrifle, smg, shotgun, machinegun, pistol, launcher }

public enum WayPointType { core, secondary, reinforcement }

public enum SpawnerType { }

public enum NPCType { merc, weapontrader, clothingtrader, itemstrader }

public enum MerchantType { weapon, clothing, items, heavyequipment }

public enum MapArmyStrategy { patrol, gotolocation, siegevillage }

public enum FiringMode { single, auto }

public enum CitySize { }

public enum BodyParts { none, head, torso, arm, leg }

/// <summary>
/// Saved as an integer in a unit's stats (male 0, female 1).
/// </summary>
public enum Sex { male, female }

public enum PhysicalMaterial { metal, flesh, softbody, chain, wood, dirt, concrete, glass, water }
