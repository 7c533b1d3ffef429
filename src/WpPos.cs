/// <summary>
/// The arm a weapon is mounted on.
/// </summary>
public enum WpPos
{
    RIGHT, LEFT
}
