using UnityEngine;

/// <summary>
/// A conveyor: its boxes (ConveyorBeltCollMove) move at _speed and wrap from overLineX back to prevLineX.
/// </summary>
public class ConveyorBelt : MonoBehaviour
{
	public float _speed = 1.0f;
	public float overLineX;
	public float prevLineX;
}
