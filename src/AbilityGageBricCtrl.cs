/*
 * Brick-image level meter: every brick is set off on enable, then UpdateDisplay turns the first
 * val bricks on.
 */
using UnityEngine;
using UnityEngine.UI;

public class AbilityGageBricCtrl : MonoBehaviour
{
	public Sprite bricOn;
	public Sprite bricOff;

	public Image[] brics;

	void OnEnable()
	{
		for(int i = 0; i < brics.Length; i++)
		{
			brics[i].sprite = bricOff;
		}
	}

	public void UpdateDisplay(int val)
	{
		for(int i = 0; i < val; i++)
		{
			brics[i].sprite = bricOn;
		}
	}
}
