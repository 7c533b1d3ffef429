// Stand-in for the third-party virtual joystick (a touch control). The host's `stick` command holds Coordinates.
using UnityEngine;

public class Joystick : MonoBehaviour
{
    public Vector2 Coordinates;
}
