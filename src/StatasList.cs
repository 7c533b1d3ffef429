/// <summary>
/// The stats an upgrade bar or a coin box stands for.
/// </summary>
public enum StatasList
{
    HP, DEF, SPEED, DASH, MAGNET, TEMP, POWER, RANGE, RepairAbility, RepairCarry, RefuelAbility, RefuelCarry
}
