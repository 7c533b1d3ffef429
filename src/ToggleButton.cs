/*
 * Swaps a UI button between the on sprite with clicks enabled and the off sprite with clicks
 * disabled, based on btnOn.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleButton : MonoBehaviour {

	public Sprite onButton;
	public Sprite offButton;

	[HideInInspector]
	public bool btnOn;	// ボタンのON/OFF状態

	Button button;
	Image btnImage;

	/// <summary>
	/// Reapplies btnOn on every enable, so a state set while inactive shows on the next activation.
	/// </summary>
	void OnEnable () {
		btnImage = transform.GetComponent<Image> ();
		button = transform.GetComponent<Button> ();

		if(btnOn){
			ButtonOn();
		}else{
			ButtonOff();
		}
	}
		
	public void ButtonOn(){
		btnImage.sprite = onButton;
		button.enabled = true;
	}

	public void ButtonOff(){
		btnImage.sprite = offButton;
		button.enabled = false;
	}

}
