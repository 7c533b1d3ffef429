/*
 * Hides all three boss gage level objects each time this component is enabled, leaving the bar
 * images as they were.
 */
using UnityEngine;
using UnityEngine.UI;

public class BossGageCtrl : MonoBehaviour 
{
	public GameObject gageLv1;
	public GameObject gageLv2;
	public GameObject gageLv3;
	public Image gageBar1;
	public Image gageBar2;
	public Image gageBar3;

	void OnEnable() 
	{
		gageLv1.SetActive(false);
		gageLv2.SetActive(false);
		gageLv3.SetActive(false);
	}
}
