using UnityEngine;

/// <summary>
/// Hit settings of an alien; the fliers write their flying height here.
/// </summary>
public class HitCtrl : MonoBehaviour
{
	public float _height;
}
