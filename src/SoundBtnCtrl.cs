/*
 * Switches the global sound flag in GameMgr and swaps the button's normal and pressed sprites to
 * match it. Start copies the current flag onto the sprites. ToggleSound flips the flag, stops the
 * playing audio when sound is turned off, and when it is turned on restarts either the world-map
 * or the robot-idle sound depending on battle.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundBtnCtrl : MonoBehaviour 
{
	public Sprite soundOnBtn;
	public Sprite soundOnBtnPush;
	public Sprite soundOffBtn;
	public Sprite soundOffBtnPush;
	private Image btnImg;
    private Button btn;
    /// <summary>
    /// SpriteState is a struct, so each change is assigned back to btn.spriteState to take effect.
    /// </summary>
    private SpriteState sState;
	
	void Start () 
	{
		btnImg = transform.GetComponent<Image>();
        btn = GetComponent<Button>();

        if (!GameMgr.instance.soundOn)
		{
            sState.pressedSprite = soundOffBtnPush;
            btnImg.sprite = soundOffBtn;
            btn.spriteState = sState;
            
		}
		else
		{
            sState.pressedSprite = soundOnBtnPush;
            btnImg.sprite = soundOnBtn;
            btn.spriteState = sState;
            
		}
	}
	
	public void ToggleSound(bool battle)
	{

        if (GameMgr.instance.soundOn)
        {
            GameMgr.instance.soundOn = false;
            sState.pressedSprite = soundOffBtnPush;
            btnImg.sprite = soundOffBtn;
            btn.spriteState = sState;
            MainSoundManager.instance.aSource.Stop();
        }
        else
        {
            GameMgr.instance.soundOn = true;
            sState.pressedSprite = soundOnBtnPush;
            btnImg.sprite = soundOnBtn;
            btn.spriteState = sState;
            if (!battle)
            {
                MainSoundManager.instance.WorldMapSound();
            }
            else
            {
                MainSoundManager.instance.RobotIdleSound();
            }
            
        }
     
        MainSoundManager.instance.ButtonSound(1);
	}
}
