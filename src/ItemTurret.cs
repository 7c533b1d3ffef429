using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A turret the aliens attack. AlienTarget keeps its hp and fills hpGage; the gauge shows only
/// while the turret is hurt, and a broken turret hides it and lets the stage recount its targets,
/// once: later hits on it do nothing.
/// </summary>
public class ItemTurret : MonoBehaviour {
	public Image hpGage;
	bool broken;

	void Start()
	{
		UISwitch();
	}

	public void UISwitch()
	{
		hpGage.gameObject.SetActive(hpGage.fillAmount > 0 && hpGage.fillAmount < 1.0f);
	}

	public void Destroy()
	{
		if (broken) return;
		broken = true;
		hpGage.gameObject.SetActive(false);
		FindObjectOfType<StageMgr>().AlienTargetCheck();
	}
}
