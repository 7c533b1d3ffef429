/*
 * Keeps the robot's hit points and turns damage into UI, animation, emergency and death. OnEnable
 * caches sibling components and scene managers by name. Start sets currentHp to maxHp, so other
 * code must set maxHp and def before then. Particles, triggers and other code all lead to
 * OnDamage, which lowers HP by dmg/def. In the tutorial, HP floors at 10. Elsewhere, reaching 0
 * sets the static Player.isEmergency: stages start an escape countdown and arenas wait a fixed
 * time, and both lead to Dead, which reports the result to StageMgr. Alien melee hits count only
 * after DmgBlow has armed dmgBlow.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class PlayerDmgCtrl : MonoBehaviour
{
    [HideInInspector]
    public float maxHp;
    [HideInInspector]
    public float currentHp;

    [HideInInspector]
    public Image imgGage;
    private Color hpOriginColor;
    private Color hpDamageColor;

    [HideInInspector]
    public bool dmgBlow;
    [HideInInspector]
    public float pushedForce;
    [HideInInspector]
    public bool donDmg;
    [HideInInspector]
    public Collider[] colliders;
    [HideInInspector]
    public PartsBody[] parts;

    [HideInInspector]
    public float def;

    public GameObject escapeArrow;
    public Text escapeCount;
    public int skinDmg;

    /// <summary>
    /// Set by DmgBlow and applied by the next alien attack trigger.
    /// </summary>
    private float dmgPow;

    public PlayerMovCtrl pcCtrl;
    private PlayerWPCtrl weaponCtrl;
    private Player pc;
    private Animator anim;
    private BattleUIMgr uiCtrl;
    private StageMgr stageMgr;
    private WaveMaker waveMaker;
    private Animator iconHpAnim;
    private bool hpIconAnimAble;

    [HideInInspector]
    public bool repairSwitch;
    /// <summary>
    /// Seconds left in the emergency countdown; CountDownForDead counts it down per frame.
    /// </summary>
    private float toDeadTime = 20;
    public GameObject pilot;
    public ParticleSystem deadExplosionEff;
    public ParticleSystem deadSmoke;
    public bool isTutorial;

    /// <summary>
    /// Particles tagged ParticleQueen deal a fixed 1.5 before def is applied.
    /// </summary>
    private void OnParticleCollision(GameObject coll)
    {
        if(coll.CompareTag("ParticleQueen"))
        {
            OnDamage(1.5f);
        }
    }

    /// <summary>
    /// An ALIENAtt trigger hurts only while dmgBlow is armed. OnDamage clears dmgBlow when HP stays
    /// above its floor, so one arming usually gives one hit. The attacking alien is then told
    /// through AlienCtrl or AlienFly in its parents.
    /// </summary>
    void OnTriggerEnter(Collider coll)
    {

        if (coll.gameObject.tag == "ALIENAtt" && dmgBlow == true)
        {
            OnDamage(dmgPow);
            if (coll.GetComponentInParent<AlienCtrl>())
            {
                coll.GetComponentInParent<AlienCtrl>().DamageDir();
            }
            if (coll.GetComponentInParent<AlienFly>())
            {
                coll.GetComponentInParent<AlienFly>().DamageDir();
            }
        }
    }

    /// <summary>
    /// Counts OnTriggerStay calls inside FireFlameArena. In integer division, 1 to 19 divided by 20
    /// give 0 and 20 gives 1, so every 20th call deals 1 damage and resets the count.
    /// </summary>
    int collDmgDelay;
    void OnTriggerStay(Collider coll)
    {
        if (coll.CompareTag("FireFlameArena"))
        {
            collDmgDelay++;
            if (collDmgDelay/20 == 1)
            {
                collDmgDelay = 0;
                OnDamage(1);
            }
         
        }
    }

    void OnEnable()
    {
        pcCtrl = GetComponent<PlayerMovCtrl>();
        anim = GetComponent<Animator>();
        weaponCtrl = GetComponent<PlayerWPCtrl>();
        colliders = GetComponentsInChildren<Collider>();
        pc = GetComponent<Player>();
        uiCtrl = GameObject.Find("UICanvas").GetComponent<BattleUIMgr>();
        stageMgr = GameObject.Find("StageManager").GetComponent<StageMgr>();
        waveMaker = stageMgr.transform.GetComponent<WaveMaker>();
    }

    /// <summary>
    /// maxHp must already be set here, since currentHp copies it and the gauge fill divides by it.
    /// </summary>
    void Start()
    {
        currentHp = maxHp;
        imgGage = GameObject.Find("HpGage").GetComponent<Image>();
        hpOriginColor = imgGage.color;
        hpDamageColor = Color.white;
        dmgBlow = false;
        imgGage.fillAmount = currentHp / maxHp;
        parts = this.transform.GetComponentsInChildren<PartsBody>();
        escapeCount.enabled = false;

        if (GameObject.Find("Icon_HP"))
        {
            iconHpAnim = GameObject.Find("Icon_HP").GetComponent<Animator>();
        }
        hpIconAnimAble = iconHpAnim != null;

        // The tutorial is spot 0 outside an arena; isTutorial switches OnDamage to the HP floor of
        // 10.
        if (GameMgr.instance.currentSpotId == 0 && !waveMaker.isArena)
        {
            isTutorial = true;
        }
    }

    /// <summary>
    /// The fill is the HP ratio: currentHp 30 with maxHp 120 gives 0.25. The white flash runs
    /// alongside it as a coroutine.
    /// </summary>
    public void HpUI()
    {
        StartCoroutine(HPGageEff());
        imgGage.fillAmount =  currentHp/ maxHp;

        // Icon_HP is optional: hpIconAnimAble is true only when it was found.
        if (hpIconAnimAble)
        {
            iconHpAnim.SetTrigger("triIconEff");
        }
    }

    /// <summary>
    /// The gauge turns white for 0.1 seconds and then returns to the color saved in Start.
    /// </summary>
    IEnumerator HPGageEff()
    {
        imgGage.color = hpDamageColor;
        yield return new WaitForSeconds(0.1f);
        imgGage.color = hpOriginColor;
    }

    public void OnDamage(float dmg)
    {
        // def divides the damage: dmg 10 with def 2 removes 5 HP.
        currentHp -= dmg /def;
        pcCtrl.DamageSound();
        for (int i = 0; i < parts.Length; i++)
        {
            parts[i].OnDamageEff();
        }

        // The first damage turns on the repair switch in the battle UI; later hits skip this step.
        if(!repairSwitch)
        {
            BattleUIMgr.instance.RepairSwitchOn();
            repairSwitch = true;
        }

        for (int i = 0; i < parts.Length; i++)
        {
            parts[i].OnDamageEff();
        }
        if(!isTutorial)
        {
            // Above 0, HP only disarms dmgBlow. At 0 or below, HP is clamped to 0 and emergency
            // handling begins.
            if(currentHp > 0)
            {
                if(dmgBlow == true)
                {
                    dmgBlow = false;
                }
            }
            else
            {
                currentHp = 0;
                if(!waveMaker.isArena)
                {
                    // The static flags make emergency start only once; later hits at 0 HP just
                    // refresh the UI.
                    if (Player.isEmergency == false && Player.isDie == false)
                    {
                        Player.isEmergency = true;
                        // valPCState 1 is set on the main animator and on every part animator so
                        // they switch state together.
                        anim.SetFloat("valPCState", 1);
                        for (int i = 0; i < pc.partsAnims.Count; i++)
                        {
                            pc.partsAnims[i].SetFloat("valPCState", 1);
                        }
                        for (int i = 0; i < parts.Length; i++)
                        {
                            parts[i].Emergency();
                        }

                        StartCoroutine(CountDownForDead());
                        escapeCount.enabled = true;
                        uiCtrl.ShowEscapeText();

                        escapeArrow.SetActive(true);
                        if (hpIconAnimAble)
                        {
                            // hpIconAnimAble is cleared, so later HpUI calls no longer fire
                            // triIconEff over the emergency icon.
                            hpIconAnimAble = false;
                            iconHpAnim.SetTrigger("triEmergency");
                        }
                        pcCtrl.EmergencySound(true);
                    }
                }
                else
                {
                    // 고정 아레나일 때
                    if (Player.isEmergency == false && Player.isDie == false)
                    {
                        // Unlike the stage branch, there is no countdown, escape UI or
                        // main-animator change; ArenaDead leads to Dead after 4 seconds.
                        Player.isEmergency = true;
                        

                        for (int i = 0; i < pc.partsAnims.Count; i++)
                        {
                            pc.partsAnims[i].SetFloat("valPCState", 1);
                        }
                        for (int i = 0; i < parts.Length; i++)
                        {
                            parts[i].Emergency();
                        }
                        pcCtrl.EmergencySound(true);
                        StartCoroutine(ArenaDead());
                    }                   
                }
            }
        }
        else
        {
            // In the tutorial, HP never drops below 10. For example, HP 12 and a hit of 5 gives 7,
            // which is reset to 10. In that case dmgBlow is left as it was.
            if (currentHp > 10)
            {
                if (dmgBlow == true)
                {
                    dmgBlow = false;
                }
            }
            else
            {
                currentHp = 10;
            }
        }

        HpUI();
    }

    /// <summary>
    /// Starts the emergency countdown and escape UI without checking HP and shows the protect-fail
    /// text. Unlike the HP path, it does not change animator state or play emergency sound.
    /// </summary>
    public void TargetEmergency()
    {
        Player.isEmergency = true;
        StartCoroutine(CountDownForDead());
        escapeCount.enabled = true;
        uiCtrl.ShowEscapeText();
        uiCtrl.protectFailTxt.SetActive(true);
        escapeArrow.SetActive(true);
    }

    public void DmgBlow(float power)
    {
        dmgPow = power;
        dmgBlow = true;
    }

    /// <summary>
    /// Skipped while donDmg is set or the player is dead. donDmg is cleared at the end in every
    /// case, so setting it blocks only one call.
    /// </summary>
    public void DmgMotion(string dir)
    {
        if(donDmg == false && Player.isDie == false)
        {
            pcCtrl.DashReset();
            pcCtrl.dmgIng = true;
            anim.SetFloat("valPushedForce", pushedForce);
            anim.SetTrigger("triPushed");
            for (int i = 0; i < pc.partsAnims.Count; i++)
            {
                pc.partsAnims[i].SetFloat("valPushedForce", pushedForce);
                pc.partsAnims[i].SetTrigger("triPushed");
            }

            // A pushedForce of 2 drops animator layer 1 to weight 0 on every animator and turns
            // off layerWeightTurn; LayerWeightTurnChange turns it back on after 0.86 seconds.
            if(pushedForce == 2)
            {
                anim.SetLayerWeight(1, 0);
                for (int i = 0; i < pc.partsAnims.Count; i++)
                {
                    pc.partsAnims[i].SetLayerWeight(1, 0);
                }
                this.transform.GetComponent<PlayerMovCtrl>().layerWeightTurn = false;
                StartCoroutine(LayerWeightTurnChange());
            }

            // The direction maps as left 0, right 1, front 2 and back 3. Any other string leaves
            // valPushedDir unchanged, though the push trigger has already fired.
            switch (dir)
            {
                case "left":
                    anim.SetFloat("valPushedDir", 0);
                    for (int i = 0; i < pc.partsAnims.Count; i++)
                    {
                        pc.partsAnims[i].SetFloat("valPushedDir", 0);
                    }
                    break;
                case "right":
                    anim.SetFloat("valPushedDir", 1);
                    for (int i = 0; i < pc.partsAnims.Count; i++)
                    {
                        pc.partsAnims[i].SetFloat("valPushedDir", 1);
                    }
                    break;
                case "front":
                    anim.SetFloat("valPushedDir", 2);
                    for (int i = 0; i < pc.partsAnims.Count; i++)
                    {
                        pc.partsAnims[i].SetFloat("valPushedDir", 2);
                    }
                    break;
                case "back":
                    anim.SetFloat("valPushedDir", 3);
                    for (int i = 0; i < pc.partsAnims.Count; i++)
                    {
                        pc.partsAnims[i].SetFloat("valPushedDir", 3);
                    }
                    break;
                default:
                    break;
            }
        }
        donDmg = false;
    }

    IEnumerator LayerWeightTurnChange()
    {
        yield return new WaitForSeconds(0.86f);
        this.transform.GetComponent<PlayerMovCtrl>().layerWeightTurn = true;
    }

    /// <summary>
    /// Runs only while in battle and in emergency. At zero it starts Dead, whose first step clears
    /// isEmergency at once, so the loop ends.
    /// </summary>
    IEnumerator CountDownForDead()
    {
        while (Player.isEmergency && Player.inBattle)
        {
            // The display rounds up, so 12.3 seconds left shows "13".
            escapeCount.text = Mathf.Ceil(toDeadTime).ToString();
            if (toDeadTime <= 0)
            {
                StartCoroutine(Dead(6));
            }
            else
            {
                // The loop yields once per frame, so subtracting deltaTime counts down in real
                // seconds.
                toDeadTime -= Time.deltaTime;
            }

            yield return null;
        }
    }

    /// <summary>
    /// Arena deaths skip the countdown: after 4 seconds Dead(6) runs.
    /// </summary>
    public IEnumerator ArenaDead()
    {
        
        yield return new WaitForSeconds(4.0f);
        StartCoroutine(Dead(6));
    }

    /// <summary>
    /// The flags change before the first yield, so CountDownForDead's loop ends at its next check,
    /// and DmgMotion and the emergency branches stop reacting.
    /// </summary>
    public IEnumerator Dead(float delay)
    {
        Player.isEmergency = false;
        Player.isDie = true;

        anim.SetLayerWeight(1, 0);
        anim.SetTrigger("triDead");
        pcCtrl.DeadSound();
        pcCtrl.OffGunTrail();

        for (int i = 0; i < pc.partsAnims.Count; i++)
        {
            pc.partsAnims[i].SetLayerWeight(1, 0);
            pc.partsAnims[i].SetTrigger("triDead");
        }

        deadExplosionEff.Play();

        // Disabling every child collider and making the rigidbody kinematic stops further triggers
        // and physics on the wreck.
        for (int i = 0; i < colliders.Length; i++)
        {
            colliders[i].enabled = false;
        }

        this.gameObject.GetComponent<Rigidbody>().isKinematic = true;

        weaponCtrl.currentLWeapon.StopLWeapon();

        escapeCount.enabled = false;

        // The pilot is spawned at the robot, plays its death trigger and is parented to the robot.
        GameObject _pilotObj = Instantiate(pilot, this.transform.position, transform.rotation);
        Animator _pilotAnim = _pilotObj.GetComponent<Animator>();
        _pilotAnim.SetTrigger("triDead");
        _pilotObj.transform.SetParent(this.transform);

        HangDownAliens();

        yield return new WaitForSeconds(0.5f);
        deadSmoke.Play();

        // The result comes 0.5 + delay seconds after Dead starts, 6.5 seconds for Dead(6): FAIL on
        // a stage, ARENAEND in an arena.
        yield return new WaitForSeconds(delay);

        if(!waveMaker.isArena)
        {
            stageMgr.StageResult(StageResultState.FAIL);
        }
        else
        {
            stageMgr.StageResult(StageResultState.ARENAEND);
        }
    }

    /// <summary>
    /// Each alien in PlayerMovCtrl's hanging list gets HangDown; every entry is expected to carry
    /// an AlienCtrl.
    /// </summary>
    private void HangDownAliens()
    {
        for(int i = 0; i < pcCtrl.hangingAliens.Count; i++)
        {
            AlienCtrl alien = pcCtrl.hangingAliens[i].GetComponent<AlienCtrl>();
            alien.HangDown();
        }
    }

}
