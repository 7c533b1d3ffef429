/// <summary>
/// What a rewarded ad pays for.
/// </summary>
public enum AdsType
{
    COIN, GEM, BATTERY, RECOVERY, RATIOUP, ARENA_CK_ONE, ARENA_CK_TWO, PARTSMAKE
}
