/// <summary>
/// A trait a unit can hold (NPCGen.perks); NPCGen.GetPerk and MapAgent.GetPartyPerkCount compare
/// perks by reference.
/// </summary>
[System.Serializable]
public class Perk
{
}
