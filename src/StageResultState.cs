/// <summary>
/// How a battle ended.
/// </summary>
public enum StageResultState
{
    COMPLET, FAIL, ESCAPE, ARENACLEAR, ARENAEND
}
