/// <summary>
/// Weapon kinds: assault rifle, machine gun and shotgun on the right arm, flame and freeze throwers on the left.
/// </summary>
public enum WpType
{
    AR, MG, SG, FT, FzT
}
