using UnityEngine;

/// <summary>
/// One weapon's group of stat gauges. line5 is optional.
/// </summary>
public class WPUpgradeGageGroup : MonoBehaviour
{
	public AbilityGageCtrl line1;
	public AbilityGageCtrl line2;
	public AbilityGageCtrl line3;
	public AbilityGageCtrl line4;
	public AbilityGageCtrl line5;
	public AbilityGageBricCtrl brickLine1;
}
