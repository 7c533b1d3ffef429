/*
 * Switches the factory lights and starts the fade animation; both lights are turned off each time
 * the object is enabled and stay dark until OnLight or OnEffectLight is called.
 */
using UnityEngine;

public class FactoryRobot : MonoBehaviour
{
	public Animator fadeAnim;
	public Light mainLight;
	public Light effectLight;

	void OnEnable ()
	{
		mainLight.enabled = false;
		effectLight.enabled = false;
	}

	public void FadeOut ()
	{
		fadeAnim.SetTrigger ("triFadeOut");
	}

	public void OnLight ()
	{
		mainLight.enabled = true;
	}

	public void OffLight ()
	{
		mainLight.enabled = false;
	}

	public void OnEffectLight ()
	{
		effectLight.enabled = true;
	}

	public void OffEffectLight ()
	{
		effectLight.enabled = false;
	}
}
