/*
 * Swaps a UI Image between an on sprite and an off sprite from a bool.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageSwitchCtrl : MonoBehaviour {

	public Image targetImg;

	public Sprite imgOff;
	public Sprite imgOn;

	public void ImgSet(bool _val){

		if (_val != false) {
			targetImg.sprite = imgOn;
		} else {
			targetImg.sprite = imgOff;
		}
	}

}
