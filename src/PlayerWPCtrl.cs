/*
 * Switches the player mech between its right gun and left thrower, blends the arm animation
 * between them, and sends fire and cooldown calls to whichever weapon is active. ChangeWP flips
 * fireId between 0 and 1 and starts ArmChangeBled, which moves the "valArmID" animator float on
 * the mech and on every part animator toward the new id. If the left weapon was active, ChangeWP
 * stops it. It then sets the movement equip layer, triggers the UI button animation and asks
 * AutoSystem to recheck range. Shoot and Cool read fireId to choose which weapon to act on.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PlayerWPCtrl : MonoBehaviour
{
	[HideInInspector]
	public float fireId;                        // 0 = 우측 무장의 경우, 1 = 좌측 무장의 경우;
	[HideInInspector]
	public WPTypeGun currentRWeapon;                // 현재 우측 무장
	[HideInInspector]
	public WPTypeThrower currentLWeapon;            // 현재 좌측 무장

	Animator anim;                                  // Mech의 Animator
	PlayerMovCtrl pcMovCtrl;                        // PlayerMovCtrl 컴포넌트
	Player pc;
	RobotMgr robotMgr;
	Animator uiWpChangeAnim;                        // UI 무장 변경 animator
	AutoSystem autoSys;

	[HideInInspector]
	public Animator[] anims;

	public Text massageText;
	public Animator massageAnim;

	public AudioClip wpChangeSfx;
    AudioSource aSource;

	void Awake ()
	{
		anim = GetComponent<Animator> ();
		pcMovCtrl = GetComponent<PlayerMovCtrl> ();
	}

	void OnEnable()
	{
		pc = GetComponent<Player> ();
		robotMgr = FindObjectOfType<RobotMgr> ();
		autoSys = transform.GetComponent<AutoSystem> ();
        aSource = GetComponent<AudioSource>();
		// Only the local player's message text is cleared.
		if (pc.identity == Player.Identity.LOCAL) 
			massageText.text = string.Empty;
	}

	void OnTriggerStay (Collider coll)
	{
	}


	public void ChangeWP ()
	{
		// 무장 변경 모핑 함수 호출
        if (GameMgr.instance.soundOn)
            aSource.PlayOneShot(wpChangeSfx, 1f);
		// The button animator is looked up by name on the first change and reused after that.
		if(uiWpChangeAnim == null) 
			uiWpChangeAnim = GameObject.Find("Btn_ChangeWP").GetComponent<Animator>();

		float prevId = fireId;
		// Any value other than 0 becomes 0, so the id always ends up as 0 or 1.
		fireId = fireId == 0 ? 1 : 0;
        
        StartCoroutine(ArmChangeBled( prevId, fireId ));

        if (prevId == 1) // 현재 wp가 좌측 이였을 경우
        {
            currentLWeapon.StopLWeapon();
            currentLWeapon.aSource.Stop();
        }    
		
		if (fireId == 0)
		{
            // Layer 3 is used for the right weapon and layer 4 for the left.
            pcMovCtrl.equipLayerId = 3;
			uiWpChangeAnim.SetTrigger("triL2R");
		}
		else
        {
            pcMovCtrl.equipLayerId = 4;
            uiWpChangeAnim.SetTrigger("triR2L");
        }
		autoSys.RangeCheck ();
	}

	/////////////////////////////
	// 무장 변경 코루틴
	///////////////////////////
	IEnumerator ArmChangeBled( float prevId, float fireId )
	{
		float blend = prevId;
		float nextVal = fireId;
		while (true ) 
		{
			// 다른 쪽 팔 무장 Morph.
            blend = Mathf.Lerp(blend, nextVal, Time.deltaTime * 15.0f);
			anim.SetFloat( "valArmID",  blend );

			for (int i = 0; i < pc.partsAnims.Count; i++) 
				pc.partsAnims[i].SetFloat("valArmID",  blend );

			// Lerp only ever approaches the target, so the final value is set exactly before the
			// loop stops.
			if (Mathf.Abs(nextVal - blend) < 0.01f) 
			{
				anim.SetFloat( "valArmID",  nextVal );
				for (int i = 0; i < pc.partsAnims.Count; i++) 
					pc.partsAnims[i].SetFloat( "valArmID", nextVal); 
				break;
			}
            else yield return null;     
		}
	}

    public void Shoot()
    {
        if (fireId == 0)
        {
            currentRWeapon.Shoot();
            // Firing the right gun cuts off any sound the left weapon is still making.
            if (currentLWeapon.aSource.isPlaying) 
                currentLWeapon.aSource.Stop();
        }
        else
            currentLWeapon.Shoot();
    }

    public void Cool()
    {
        // Cooling only affects the right gun, and only while its temperature is above zero.
        if (currentRWeapon != null)
            if(currentRWeapon.currentTemp > 0.0f)
                currentRWeapon.CoolDown();
    }
}
