/// <summary>
/// The stat a garage high/low arrow compares.
/// </summary>
public enum HLArrowType
{
    HP, DEF, SPD, MAG, POW, TEMP, RANGE, GAS, DASH, REPAIR
}
