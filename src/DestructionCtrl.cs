/*
 * Each OnDamage call costs one hp; with the default 3.0, the third call spawns debris and destroys
 * this object.
 */
using UnityEngine;

public class DestructionCtrl : MonoBehaviour
{
	public GameObject debris;
	public float maxHp = 3.0f;

	float hp;

	// Use this for initialization
	void Start ()
	{
		hp = maxHp;
	}

	public void OnDamage ()
	{
		if((hp -= 1.0f) <= 0.0f) {
			Instantiate (debris, transform.position, transform.rotation);
			Destroy (gameObject);
		}
	}
}
