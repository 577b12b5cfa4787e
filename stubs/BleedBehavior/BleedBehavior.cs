// Stand-in for the BleedBehavior screen effect: the blood overlay's strength, which the player's
// hits raise; nothing is drawn.
public static class BleedBehavior
{
    public static float BloodAmount;
}
