/*
 * Draws a two-layer bar comparing a stat's current value with its value after a proposed change,
 * tinting the lower layer blue for a gain, grey for no change and red for a loss.
 */
using UnityEngine;
using UnityEngine.UI;

public class AbilityGageCtrl : MonoBehaviour
{
	public enum GageType
	{
		Pow,
		Rate,
		Range,
		Cooling,
		Spread,
		Efficiency,
		Conduction,
		FTPow,
		GTVolume,
		GTWeight,
		Repair,
		EPow,
		EWarmUp,
		EAutoEmit,
        SupplyRepair,
        SupplyRefuel,
    }

	public GageType type;

	public Image upGage;
	public Image downGage;

	public float maxGageValue;

	/// <summary>
	/// Both fills are fractions of maxGageValue; with max 10, current 4 and next 2, up fills 0.4
	/// and down 0.6.
	/// </summary>
	public void UpdateNextDisplay(float currVal, float nextAddVal)
	{
		upGage.fillAmount = currVal / maxGageValue;
		downGage.fillAmount = (currVal + nextAddVal) / maxGageValue;

		if(currVal < currVal + nextAddVal)
		{
			upGage.color = Color.white;
			downGage.color = new Color(0.1f,0.4f,1.0f);
		}
		else if(currVal == currVal + nextAddVal)
		{
			upGage.color = Color.white;
			downGage.color = Color.grey;
		}
		else
		{
			upGage.color = Color.white;
			downGage.color = new Color(0.7f,0.1f,0.1f);
		}
	}
}
