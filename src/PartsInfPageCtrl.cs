/*
 * Ties the visibility of partsInfoPage to this object's own enabled state, and does nothing when
 * the page is not assigned.
 */
using UnityEngine;

public class PartsInfPageCtrl : MonoBehaviour
{
	public GameObject partsInfoPage;
	public GameObject upgradeList;
	public GameObject upgradeSelBtnGroup;
	
	void OnEnable()
	{
		if(partsInfoPage)
		{
			partsInfoPage.SetActive (true);
		}
	}
	
	void OnDisable()
	{
		if(partsInfoPage)
		{
			partsInfoPage.SetActive (false);
		}
	}
}
