/*
 * Runs one battle stage from entry to result screen. OnEnable loads the UI scene additively and
 * takes the stage reward, and Start finds the player, camera, fade panel and UI texts, hides the
 * result widgets, then calls StageStart. During play, other code calls AlienTargetCheck, the
 * escape point setters and ControlDeadBodyCount. StageResult ends the battle: it stops sounds,
 * routes to one result method per outcome, and each of these calls CommonResult to fill the result
 * screen. CommercialProcess can then rescale the ratio, and StageEnd saves through GameMgr. Shared
 * state runs through caculRatio, acquireCoin, acquireGem, stageReward, the prize fields and
 * fadePercent.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;


public class StageMgr : MonoBehaviour
{
    [System.Serializable]
    public class CustomEscape
    {
        /// <summary>
        /// Gate objects for one custom escape choice; SetCustomEscapePoint picks one at random and
        /// uses its child named "EscapePoint".
        /// </summary>
        public GameObject[] escapeGates;
    }


    //AI wave number
    public int waveId;

    //custom battle
    public bool challStage = false;
    /// <summary>
    /// When set in challenge mode, Start disables every non-player AlienTarget, as long as more
    /// than one exists.
    /// </summary>
    public bool challTargetUnuse = false;

    //인게임 보상
    public int stageReward;


    [HideInInspector]
    public GameObject[] escapePoints;
    [HideInInspector]
    public Transform escapePoint;

    public Text glistiumText;
    public Text caculRatioText;
    public Text acquireCoinText;
    public Text acquireGemText;
    public Text rewardCoinText;
    public Text haveCoinsText;
    public Text plusCoinsText;
    public Text haveGemText;
    public Text plusGemText;
    public Text prizeCoinText;
    public Text prizeGemText;

    public GameObject titleEscapeSuccess;
    public GameObject titleMissionFail;
    public GameObject titleMissionComplet;
    public GameObject titleArenaClear;
    public GameObject titleArenaEnd;


    public GameObject groupGlistium;
    public GameObject groupArenaCoin;
    public GameObject groupArenaGem;
    public GameObject ratioUpSet;
    public GameObject recoverySet;
    public GameObject rewardSet;


    /// <summary>
    /// Rebuilt at the end of Start after the challenge filter, so disabled targets are left out of
    /// AlienTargetCheck.
    /// </summary>
    public AlienTarget[] alienTargets;

    [HideInInspector]
    public int acquireCoin;
    [HideInInspector]
    public int acquireGem;
    [HideInInspector]
    public int prizeCoin;
    [HideInInspector]
    public int prizeGem;

    /// <summary>
    /// Ratio applied to glistium to get coins. CommonResult sets it per outcome and
    /// CommercialProcess multiplies it in place.
    /// </summary>
    private float caculRatio;
    private Camera stageCamera;
    private Animator anim;
    public Animator resultAnim;
    
    private Player pc;
    private PlayerDmgCtrl pcDmg;

    private Image fadePanel;
    /// <summary>
    /// Shared by FadeIn and FadeOut as their 0..1 progress; each resets it to 0 when it finishes.
    /// </summary>
    private float fadePercent;

    /// <summary>
    /// Hold spawned corpses in order. ControlDeadBodyCount hides the oldest once a queue passes its
    /// cap.
    /// </summary>
    public Queue deadBodyQue;
    public Queue bigDeadBodyQue;


    [HideInInspector]
    public int gemCount;


    public CustomEscape[] customEscapes;


    /// <summary>
    /// Leaderboard points built up in StageResult, then sent and reset to 0.
    /// </summary>
    public int lbAddPoints;


    //컨베이어 큰 생산라인이 있는 스테이지에는 컨베이어 사운드 출력
    public bool conveyerSound;

    private void OnEnable()
    {
        // The UI scene loaded here holds the texts and groups that Start looks up by name.
        Application.LoadLevelAdditive("UI");
        CalculateReward();
        // Paired with BattleTimeRecord(false) at the start of StageResult.
        GameMgr.instance.BattleTimeRecord(true);
        if(RobotMgr.instance)
        {
            RobotMgr.instance.gameData.battleCount++;
        }

        // Cleared on each enable so points and arena prizes never carry over from an earlier
        // stage.
        lbAddPoints = 0;

        prizeCoin = 0;
        prizeGem = 0;
    }

    void Start()
    {
        // The coroutine waits 0.1 s first, so the language pass runs after Start has returned.
        StartCoroutine(LanguageSetting());

        escapePoints = GameObject.FindGameObjectsWithTag("ESCAPE");

        fadePanel = GameObject.FindGameObjectWithTag("FADE").GetComponent<Image>();

        anim = GameObject.FindGameObjectWithTag("PLAYER").GetComponent<Animator>();
        pc = anim.transform.GetComponent<Player>();
        pcDmg = anim.transform.GetComponent<PlayerDmgCtrl>();

        stageCamera = GameObject.FindGameObjectWithTag("STAGECAMERA").GetComponent<Camera>();
        stageCamera.enabled = false;

        resultAnim = GameObject.FindGameObjectWithTag("RESULT").GetComponent<Animator>();

        // GameObject.Find only returns active objects, so every widget is looked up here while
        // still active and only hidden further down.
        glistiumText = GameObject.Find("Text_GlistiumVal").GetComponent<Text>();
        caculRatioText = GameObject.Find("Text_caculRatio").GetComponent<Text>();
        acquireCoinText = GameObject.Find("Text_CoinVal").GetComponent<Text>();
        rewardCoinText = GameObject.Find("Text_RewardVal").GetComponent<Text>();

        haveCoinsText = GameObject.Find("Text_haveCoinVal").GetComponent<Text>();
        plusCoinsText = GameObject.Find("Text_plusCoinVal").GetComponent<Text>();


        haveGemText = GameObject.Find("Text_TotalGemVal").GetComponent<Text>();
        plusGemText = GameObject.Find("Text_plusGemVal").GetComponent<Text>();
        acquireGemText = GameObject.Find("Text_GemVal").GetComponent<Text>();

        prizeCoinText = GameObject.Find("Text_ArenaCoinVal").GetComponent<Text>();
        prizeGemText = GameObject.Find("Text_PrizeGemVal").GetComponent<Text>();

        titleEscapeSuccess = GameObject.Find("ResultTitle_EscapeSucess");
        titleMissionFail = GameObject.Find("ResultTitle_Fail");
        titleMissionComplet = GameObject.Find("ResultTitle_Complet");
        titleArenaClear = GameObject.Find("ResultTitle_ArenaClear");
        titleArenaEnd = GameObject.Find("ResultTitle_ArenaEnd");

        groupGlistium = GameObject.Find("Group_Glistium");
        groupArenaCoin = GameObject.Find("Group_ArenaCoin");
        groupArenaGem = GameObject.Find("Group_PrizeGem");
        ratioUpSet = GameObject.Find("ratioUpSet");
        recoverySet = GameObject.Find("recoverySet");
        rewardSet = GameObject.Find("RewardSet");

        titleEscapeSuccess.SetActive(false);
        titleMissionFail.SetActive(false);
        titleMissionComplet.SetActive(false);
        titleArenaClear.SetActive(false);
        titleArenaEnd.SetActive(false);

        // groupGlistium is left as found; CommonResult switches it on.
        groupArenaCoin.SetActive(false);
        groupArenaGem.SetActive(false);
        ratioUpSet.SetActive(false);
        recoverySet.SetActive(false);
        rewardSet.SetActive(false);


        deadBodyQue = new Queue();
        bigDeadBodyQue = new Queue();

        // Requires fadePanel, found above, because it starts FadeIn.
        StageStart();

        if (escapePoints.Length != 0)
        {
            SetEscapePoint();
        }

        // FindObjectsOfType skips inactive objects, so targets disabled in this block drop out of
        // the second search at the end.
        AlienTarget[] customTargets = FindObjectsOfType<AlienTarget>();
        if(GameMgr.instance.challengeMode && challTargetUnuse)
        {
            if(customTargets.Length > 1)
            {
                for(int i = 0; i < customTargets.Length; i++)
                {
                    if(!customTargets[i].player)
                    {
                        customTargets[i].gameObject.SetActive(false);
                    }
                }
            }
        }
        alienTargets = FindObjectsOfType<AlienTarget>();
    }

    /// <summary>
    /// Counts non-player targets still standing. When none remain, or when the list holds at most
    /// one target, the player is sent into TargetEmergency.
    /// </summary>
    public void AlienTargetCheck()
    {
        // When the list holds one target or none, the loop is skipped and the count stays 0.
        int standingNum = 0;
        if(alienTargets.Length > 1)
        {
            for (int i = 0; i < alienTargets.Length; i++)
            {
                if(!alienTargets[i].player)
                {
                    if(!alienTargets[i].isDestroy)
                    {
                        standingNum++;
                    }
                }
            }
        }

        if( standingNum == 0)
        {
            pcDmg.TargetEmergency();
        }
    }

    private void SetEscapePoint()
    {
        // The integer Random.Range excludes its upper bound, so the index is 0 to Length-1; the
        // caller ensures Length is above 0.
        int escTarget = Random.Range(0, escapePoints.Length);
        escapePoint = escapePoints[escTarget].GetComponent<Transform>();
    }

    public void SetCustomEscapePoint(int idx)
    {
        // Index idx must be valid in customEscapes, and its gate array must not be empty.
        int escTarget = Random.Range(0, customEscapes[idx].escapeGates.Length);
        escapePoint = customEscapes[idx].escapeGates[escTarget].transform.FindChild("EscapePoint").GetComponent<Transform>();
    }

    public void StageStart()
    {
        MainSoundManager.instance.RobotIdleSound();
        if(conveyerSound)
        {
            MainSoundManager.instance.ConveyerSound();
        }
        Player.inBattle = true;
        // At speed 1.5 the fade from black to clear lasts about 0.67 s.
        StartCoroutine(FadeIn(1.5f));
    }


    public void StageEnd()
    {
        // Called at the end of StageResult, after achievement flags and battle counters have
        // changed.
        Player.inBattle = false;
        GameMgr.instance.Save();
    }



    public IEnumerator FadeIn(float fadeSpeed)
    {
        while (true)
        {
            // Progress grows by deltaTime × speed each frame; speed 2 reaches 1 after about 0.5 s.
            fadePercent = fadePercent + Time.deltaTime * fadeSpeed;
            fadePanel.color = Color.Lerp(Color.black, Color.clear, fadePercent);

            // Lerp clamps at 1, so the last frame shows the panel fully clear. Resetting to 0 lets
            // the next fade start from the beginning.
            if (fadePercent >= 1)
            {
                fadePercent = 0;
                break;
            }
            yield return null;
        }
        yield break;
    }

    public IEnumerator FadeOut(float fadeSpeed)
    {
        while (true)
        {
            fadePercent = fadePercent + Time.deltaTime * fadeSpeed;
            fadePanel.color = Color.Lerp(Color.clear, Color.black, fadePercent);
            if (fadePercent >= 1)
            {
                fadePercent = 0;
                break;
            }
            yield return null;
        }
        yield break;
    }



    public void StageResult(StageResultState result)
    {
        GameMgr.instance.BattleTimeRecord(false);

        // Setting progress to 1 means a FadeIn started afterwards, as EscapeSuccess does, reaches
        // 1 on its first frame, clears the panel and ends.
        fadePercent = 1;
        // Grey at 0.3 alpha dims the scene behind the result screen.
        fadePanel.color = new Color(0.3f, 0.3f, 0.3f, 0.3f);
        BattleUIMgr.instance.state = BattleUIMgr.STATE.RESULT;

        //현재 나오는 사운드 종료
        AudioSource[] audios = FindObjectsOfType<AudioSource>();
        // Every AudioSource except the one named "BGM_Ending" is stopped before the result sound
        // plays.
        for(int i = 0; i < audios.Length; i++)
        {
            if(audios[i].name != "BGM_Ending")
            {
                audios[i].Stop();
            }
        }
        MainSoundManager.instance.ResultSound();

        // Points per outcome: COMPLET 80, ESCAPE 20, ARENACLEAR 200; FAIL and ARENAEND add none.
        // Only COMPLET changes world map state and the success count.
        switch (result)
        {
            case StageResultState.COMPLET:
            {
                lbAddPoints += 80;

                GameMgr.instance.WorldMapHandle();
                
                RobotMgr.instance.gameData.battleSuccess++;
                MissionComplet();
                break;
            }
            case StageResultState.ESCAPE:
            {
                lbAddPoints += 20;
                EscapeSuccess();
                break;
            }
            case StageResultState.FAIL:
            {
                MissionFail();
                break;
            }
            case StageResultState.ARENACLEAR:
            {
                lbAddPoints += 200;
                ArenaClear();
                break;
            }
            case StageResultState.ARENAEND:
            {
                ArenaEnd();
                break;
            }
        }

        // Sent after the switch so the points of the chosen case are included. The field is then
        // zeroed so a later call cannot send them twice.
        PlayGamesScript.AddScoreToLeaderboard("LEADERBOARD_ID", lbAddPoints);
        lbAddPoints = 0;
        StageEnd();
    }


    void MissionComplet()
    {
        titleMissionComplet.SetActive(true);
        // Only this outcome shows the stage reward. The ratio is 0.22 times the current
        // multiplier, so a multiplier of 1.5 gives 0.33.
        CommonResult(true/*G*/, true/*Ratio*/, true /*End*/, 0.22f * GameMgr.instance.currentCaculMulti/*RatioVal*/, false /*Arena*/);


        AchievementCtrl();
    }

    /// <summary>
    /// Each spot id has its own saved flag, so its achievement is unlocked once and then skipped.
    /// Ids 4, 9 and 14 have no branch.
    /// </summary>
    void AchievementCtrl()
    {
        if (GameMgr.instance.currentSpotId == 0)
        {
            if(RobotMgr.instance.gameData.rookiePilot == false)
            {
                PlayGamesScript.UnlockAchievement("ACHIEVEMENT_ID_ROOKIE_PILOT");
                RobotMgr.instance.gameData.rookiePilot = true;
            }
        }
        if (GameMgr.instance.currentSpotId == 1)
        {
            if (RobotMgr.instance.gameData.firstSevival == false)
            {
                PlayGamesScript.UnlockAchievement("ACHIEVEMENT_ID_FIRST_SURVIVOR");
                RobotMgr.instance.gameData.firstSevival = true;
            }
        }
        if (GameMgr.instance.currentSpotId == 2)
        {
            if (RobotMgr.instance.gameData.s02 == false)
            {
                PlayGamesScript.UnlockAchievement("ACHIEVEMENT_ID_S02_CLEAR");
                RobotMgr.instance.gameData.s02 = true;
            }
        }
        if (GameMgr.instance.currentSpotId == 3)
        {
            if (RobotMgr.instance.gameData.s03 == false)
            {
                PlayGamesScript.UnlockAchievement("ACHIEVEMENT_ID_S03_CLEAR");
                RobotMgr.instance.gameData.s03 = true;
            }
        }
        if (GameMgr.instance.currentSpotId == 5)
        {
            if (RobotMgr.instance.gameData.s05 == false)
            {
                PlayGamesScript.UnlockAchievement("ACHIEVEMENT_ID_S05_CLEAR");
                RobotMgr.instance.gameData.s05 = true;
            }
        }
        if (GameMgr.instance.currentSpotId == 6)
        {
            if (RobotMgr.instance.gameData.s06 == false)
            {
                PlayGamesScript.UnlockAchievement("ACHIEVEMENT_ID_S06_CLEAR");
                RobotMgr.instance.gameData.s06 = true;
            }
        }
        if (GameMgr.instance.currentSpotId == 7)
        {
            if (RobotMgr.instance.gameData.s07 == false)
            {
                PlayGamesScript.UnlockAchievement("ACHIEVEMENT_ID_S07_CLEAR");
                RobotMgr.instance.gameData.s07 = true;
            }
        }
        if (GameMgr.instance.currentSpotId == 8)
        {
            if (RobotMgr.instance.gameData.s08 == false)
            {
                PlayGamesScript.UnlockAchievement("ACHIEVEMENT_ID_S08_CLEAR");
                RobotMgr.instance.gameData.s08 = true;
            }
        }
        if (GameMgr.instance.currentSpotId == 10)
        {
            if (RobotMgr.instance.gameData.s10 == false)
            {
                PlayGamesScript.UnlockAchievement("ACHIEVEMENT_ID_S10_CLEAR");
                RobotMgr.instance.gameData.s10 = true;
            }
        }
        if (GameMgr.instance.currentSpotId == 11)
        {
            if (RobotMgr.instance.gameData.s11 == false)
            {
                PlayGamesScript.UnlockAchievement("ACHIEVEMENT_ID_S11_CLEAR");
                RobotMgr.instance.gameData.s11 = true;
            }
        }
        if (GameMgr.instance.currentSpotId == 12)
        {
            if (RobotMgr.instance.gameData.s12 == false)
            {
                PlayGamesScript.UnlockAchievement("ACHIEVEMENT_ID_S12_CLEAR");
                RobotMgr.instance.gameData.s12 = true;
            }
        }
        if (GameMgr.instance.currentSpotId == 13)
        {
            if (RobotMgr.instance.gameData.s13 == false)
            {
                PlayGamesScript.UnlockAchievement("ACHIEVEMENT_ID_S13_CLEAR");
                RobotMgr.instance.gameData.s13 = true;
            }
        }
        if (GameMgr.instance.currentSpotId == 15)
        {
            if (RobotMgr.instance.gameData.s15 == false)
            {
                PlayGamesScript.UnlockAchievement("ACHIEVEMENT_ID_S15_CLEAR");
                RobotMgr.instance.gameData.s15 = true;
            }
        }
        if (GameMgr.instance.currentSpotId == 16)
        {
            if (RobotMgr.instance.gameData.s16 == false)
            {
                PlayGamesScript.UnlockAchievement("ACHIEVEMENT_ID_S16_CLEAR");
                RobotMgr.instance.gameData.s16 = true;
            }
        }
        if (GameMgr.instance.currentSpotId == 17)
        {
            if (RobotMgr.instance.gameData.s17 == false)
            {
                PlayGamesScript.UnlockAchievement("ACHIEVEMENT_ID_S17_CLEAR");
                RobotMgr.instance.gameData.s17 = true;
            }
        }
        if (GameMgr.instance.currentSpotId == 18)
        {
            if (RobotMgr.instance.gameData.s18 == false)
            {
                PlayGamesScript.UnlockAchievement("ACHIEVEMENT_ID_S18_CLEAR");
                RobotMgr.instance.gameData.s18 = true;
            }
        }
        // Spot 19 sets the ending flag on every clear, whether or not the achievement was already
        // unlocked. Every other spot clears it.
        if (GameMgr.instance.currentSpotId == 19)
        {
            BattleUIMgr.instance.ending = true;
            if (RobotMgr.instance.gameData.lastEscape == false)
            {
                PlayGamesScript.UnlockAchievement("ACHIEVEMENT_ID_LAST_ESCAPE");
                RobotMgr.instance.gameData.lastEscape = true;
            }
        }
        else
        {
            BattleUIMgr.instance.ending = false;
        }
    }


    void EscapeSuccess()
    {
        
        StartCoroutine(FadeIn(2f));

        // Needs escapePoint to sit under an EscapeSystem; the gate view is turned off before the
        // stage camera takes over in CommonResult.
        escapePoint.GetComponentInParent<EscapeSystem>().gateCam.enabled = false;
        titleEscapeSuccess.SetActive(true);
        CommonResult(false/*G*/, true/*Ratio*/, true /*End*/, 0.18f * GameMgr.instance.currentCaculMulti/*RatioVal*/, false /*Arena*/);
    }


    void MissionFail()
    {
       
        titleMissionFail.SetActive(true);
        // Coins are not computed from the ratio here, yet 0.15 times the multiplier still shows as
        // the displayed ratio.
        CommonResult(false/*G*/, false/*Ratio*/, false /*End*/, 0.15f * GameMgr.instance.currentCaculMulti/*RatioVal*/, false /*Arena*/);
    }

    void ArenaClear()
    {
        titleArenaClear.SetActive(true);
        // The arena ratio is a fixed 0.18 and does not use GameMgr's multiplier.
        CommonResult(false/*G*/, true/*Ratio*/, true /*End*/, 0.18f/*RatioVal*/, true /*Arena*/);
    }
    void ArenaEnd()
    {

        titleArenaEnd.SetActive(true);
        CommonResult(false/*G*/, true/*Ratio*/, true /*End*/, 0.18f/*RatioVal*/, true /*Arena*/);
    }

    /// <summary>
    /// Flags: _reward shows stageReward (otherwise it is zeroed so it adds nothing), _ratio pays
    /// out glistium × ratio plus gems (otherwise the recovery set shows with zeros), _endMotion
    /// plays end animations, and _arena shows the prize texts. Example: glistium 10, ratio 0.22,
    /// stageReward 50, no prize: Ceil(2.2) = 3 is shown as acquired, and " + 53" as the coin gain.
    /// </summary>
    void CommonResult(bool _reward, bool _ratio, bool _endMotion, float _ratioVal, bool _arena)
    {
        groupGlistium.SetActive(true);

        caculRatio = _ratioVal;

        if (_endMotion)
        {
            anim.SetTrigger("triAnimEnd");
            // The end trigger goes to the body animator and to each part animator in
            // Player.partsAnims, so they finish together.
            for (int i = 0; i < pc.partsAnims.Count; i++)
            {
                pc.partsAnims[i].SetTrigger("triAnimEnd");
            }
        }

        BattleUIMgr.instance.escape.SetActive(false);
        pcDmg.escapeCount.enabled = false;
        BattleUIMgr.instance.HideUI();
        stageCamera.enabled = true;
        stageCamera.GetComponent<Animator>().SetTrigger("triStart");
        resultAnim.SetTrigger("triResultIn");

        if (_reward)
        {

            rewardSet.SetActive(true);
            rewardCoinText.text = stageReward.ToString();
        }
        else
        {
            rewardSet.SetActive(false);
            // Zeroed because the sum further down always adds stageReward, and CommercialProcess
            // adds it again later.
            stageReward = 0;
        }

        if (_ratio)
        {
            ratioUpSet.SetActive(true);
            acquireCoin = (int)Mathf.Ceil(RobotMgr.instance.glistium * caculRatio);
            acquireGem = RobotMgr.instance.gem;
            glistiumText.text = RobotMgr.instance.glistium.ToString();
        }
        else
        {
            recoverySet.SetActive(true);
            // Always 0, so on a failed mission the coin gain is prizeCoin alone.
            acquireCoin = (int)Mathf.Ceil(0 * caculRatio);
            acquireGem = 0;
            glistiumText.text = 0.ToString();
        }

        if (_arena)
        {
            groupArenaCoin.SetActive(true);
            groupArenaGem.SetActive(true);

            prizeCoinText.text = prizeCoin.ToString();
            prizeGemText.text = prizeGem.ToString();
        }

        //미션 성공/실패 여부에 따른 차이
        caculRatioText.text = caculRatio.ToString("f2");
        acquireCoinText.text = acquireCoin.ToString();
        acquireGemText.text = acquireGem.ToString();
        // The text above keeps the ratio-only amount; from here acquireCoin holds the full gain
        // shown after " + ".
        acquireCoin = acquireCoin + stageReward + prizeCoin;
        acquireGem += prizeGem;

        //공통적인 부분 출력
        haveCoinsText.text = RobotMgr.instance.gameData.coin.ToString();
        plusCoinsText.text = " + " + acquireCoin.ToString();

        haveGemText.text = RobotMgr.instance.gameData.gem.ToString();
        plusGemText.text = " + " + acquireGem.ToString();
    }

    public void ControlDeadBodyCount()
    {
        // Only one body is removed per call. If the caller enqueues and then calls this each time,
        // the queues stay at 15 and 5.
        if (deadBodyQue.Count > 15)
        {
            GameObject deadBody = (GameObject)deadBodyQue.Dequeue();
            deadBody.SetActive(false);
        }

        if (bigDeadBodyQue.Count > 5)
        {
            GameObject deadBody = (GameObject)bigDeadBodyQue.Dequeue();
            deadBody.SetActive(false);
        }
    }

    void CalculateReward()
    {
        // Read on each enable, before any result method can zero it.
        stageReward = GameMgr.instance.currentStageReward;
    }

    /// <summary>
    /// Scales the current ratio, so repeated calls compound: 0.22 with multi 2 gives 0.44, and a
    /// second call gives 0.88. Gem prizes are added as in CommonResult.
    /// </summary>
    public void CommercialProcess(float multi)
    {
        // Recomputed from RobotMgr's current glistium and gem and the stored stageReward and
        // prizes. After a failure, stageReward is already 0.
        glistiumText.text = RobotMgr.instance.glistium.ToString();
        acquireGem = RobotMgr.instance.gem;

        caculRatio = caculRatio * multi;
        caculRatioText.text = caculRatio.ToString("f2");
        // With glistium 10 and a ratio of 0.44 this gives Ceil(4.4) = 5.
        acquireCoin = (int)Mathf.Ceil(RobotMgr.instance.glistium * caculRatio);
        acquireCoinText.text = acquireCoin.ToString();

        acquireCoin = acquireCoin + stageReward + prizeCoin;

        acquireGemText.text = acquireGem.ToString();
        acquireGem += prizeGem;

        plusCoinsText.text = " + " + acquireCoin.ToString();
        plusGemText.text = " + " + acquireGem.ToString();
    }

    IEnumerator LanguageSetting()
    {
        yield return new WaitForSeconds(0.1f);
        
        LanguageCtrl.instance.InBattleLanguageSetting();


    }
}
