/// <summary>
/// The garage's stat upgrade buttons.
/// </summary>
public enum BtnType
{
    NULL, HP, DEF, SPEED, MAGNET, TEMP, POWER, RANGE, DASH, RepariAblity, RepairCarry, RefuelAblity, RefuelCarry
}
