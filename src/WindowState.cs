/// <summary>
/// The garage window that is open.
/// </summary>
public enum WindowState
{
    BODY, ARM, LEG, WEAPON, GASTANK, SUPPLY, ETC
}
