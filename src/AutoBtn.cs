/*
 * Toggles auto-aim from a UI button: each press swaps the button sprite, tells the player's
 * AutoSystem to turn on or off, and plays the button sound. The first press turns auto-aim on.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoBtn : MonoBehaviour {
    public static AutoBtn Instance { get; private set; }
    public Sprite onBtnImg;
    public Sprite offBtnImg;
    Image btnImg;
    AutoSystem autoSys;
    PlayerMovCtrl pcMovCtrl;
    bool autoOff;


    void Start () {
        // Set in Start, so Instance is null until this object's Start has run.
        Instance = this;
        autoOff = true;
        btnImg = transform.GetComponent<Image>();
        // Expects AutoSystem on the object tagged PLAYER.
        autoSys = GameObject.FindGameObjectWithTag("PLAYER").GetComponent<AutoSystem>();
        pcMovCtrl = FindObjectOfType<PlayerMovCtrl>();
    }
	
	public void ToggleBtn () {
		if (autoOff)
        {
            btnImg.sprite = onBtnImg;
            autoOff = false;
            autoSys.OnOffAutoSystem(true);
        }
        else
        {
            btnImg.sprite = offBtnImg;
            autoOff = true;
            autoSys.OnOffAutoSystem(false);
        }
        pcMovCtrl.AutoBtnSound();
    }
}
