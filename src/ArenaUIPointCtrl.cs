/*
 * Updates the arena milestone bar from the current wave: every 5 waves is one milestone, up to
 * ten. When a wave reaches the milestone that is blinking, it marks that marker complete, shows
 * the clear message and animation, adds a coin or gem reward to StageMgr, and starts the next
 * marker blinking. Stars are lit from bestArenaWave, one per 5 waves. arenaPoints and rewards are
 * indexed by the same milestone index and need ten entries.
 */
using UnityEngine;
using UnityEngine.UI;


public class ArenaUIPointCtrl : MonoBehaviour {
    public ArenaUIPoint[] arenaPoints;
    public Reward[] rewards;
   
    private WaveMaker waveMaker;
    private StageMgr stageMgr;
    private Image pointClearBG;
    private Animator arenaPointAnim;
    public GameObject pointClearMassage;
    public Text pointVal;
    public GameObject rewardGroup;
    public Text rewardVal;
    public Image rewardImage;
    public Sprite coinSprite;
    public Sprite gemSprite;

    bool wavePass;

    void Start()
    {
        // StageMgr is taken from the same object as WaveMaker.
        waveMaker = GameObject.FindGameObjectWithTag("STAGEMANAGER").GetComponent<WaveMaker>();
        stageMgr = waveMaker.transform.GetComponent<StageMgr>();
        pointClearBG = transform.FindChild("Image_PointClearBG").GetComponent<Image>();
        arenaPointAnim = this.transform.GetComponent<Animator>();
        pointClearBG.enabled = false;
        pointClearMassage.SetActive(false);
        rewardGroup.SetActive(false);
        // Runs after the UI references above are cached, because a milestone clear uses them.
        arenaPointCheck();
        StarCheck();
    }

    public void arenaPointCheck()
    {
        // Maps the wave to a milestone index, one per 5 waves: wave 12 gives index 1 and text
        // "10"; 50 or more gives index 9. Below wave 5 nothing is complete yet and the first
        // marker blinks.
        int arenaPointIdx = 0;
        bool PointCompet = false;

        if (waveMaker.currentWaveNumber < 5) {
            PointCompet = false;
            arenaPoints[0].FlickerStart();
        }
        else if (waveMaker.currentWaveNumber < 10)
        {
            PointCompet = true;
            pointVal.text = "5";
            arenaPointIdx = 0;
        }
        else if (waveMaker.currentWaveNumber < 15)
        {
            PointCompet = true;
            pointVal.text = "10";
            arenaPointIdx = 1;
        }
        else if (waveMaker.currentWaveNumber < 20)
        {
            PointCompet = true;
            pointVal.text = "15";
            arenaPointIdx = 2;
        }
        else if (waveMaker.currentWaveNumber < 25)
        {
            PointCompet = true;
            pointVal.text = "20";
            arenaPointIdx = 3;
        }
        else if (waveMaker.currentWaveNumber < 30)
        {
            PointCompet = true;
            pointVal.text = "25";
            arenaPointIdx = 4;
        }
        else if (waveMaker.currentWaveNumber < 35)
        {
            PointCompet = true;
            pointVal.text = "30";
            arenaPointIdx = 5;
        }
        else if (waveMaker.currentWaveNumber < 40)
        {
            PointCompet = true;
            pointVal.text = "35";
            arenaPointIdx = 6;
        }
        else if (waveMaker.currentWaveNumber < 45)
        {
            PointCompet = true;
            pointVal.text = "40";
            arenaPointIdx = 7;
        }
        else if (waveMaker.currentWaveNumber < 50)
        {
            PointCompet = true;
            pointVal.text = "45";
            arenaPointIdx = 8;
        }
        else  {
            PointCompet = true;
            pointVal.text = "50";
            arenaPointIdx = 9;
        }
        // The reward is full only when this wave is beyond the best recorded wave; replaying a
        // wave already reached pays less.
        if (waveMaker.bestArenaWave >= waveMaker.currentWaveNumber)
        {
            wavePass = false;
        }
        else {
            wavePass = true;
        }

        if (PointCompet) {
            // A reward is paid only for the marker blinking as the current target; clearing
            // isFlicker means a second check at the same wave pays nothing.
            if (arenaPoints[arenaPointIdx].isFlicker)
            {
                arenaPoints[arenaPointIdx].isFlicker = false;
                arenaPoints[arenaPointIdx].CompletDisplay(true);
                PointClear();
                RewardAction(arenaPointIdx);
                StarCheck();
            }
            // Starts the next marker blinking; below wave 50 that is at most index 9, the last of
            // the ten entries.
            if (waveMaker.currentWaveNumber < 50) {
                arenaPoints[arenaPointIdx + 1].FlickerStart();
            }
        }
    }
    /// <summary>
    /// Stars are one per 5 waves of bestArenaWave, capped at ten; a best of 23 lights the first 4.
    /// Stars are only turned on here, never off.
    /// </summary>
    void StarCheck()
    {
        int starCount = 0;
        if (waveMaker.bestArenaWave < 5)
        {
            starCount = 0;
        }
        else if (waveMaker.bestArenaWave < 10)
        {
            starCount = 1;
        }
        else if (waveMaker.bestArenaWave < 15)
        {
            starCount = 2;
        }
        else if (waveMaker.bestArenaWave < 20)
        {
            starCount = 3;
        }
        else if (waveMaker.bestArenaWave < 25)
        {
            starCount = 4;
        }
        else if (waveMaker.bestArenaWave < 30)
        {
            starCount = 5;
        }
        else if (waveMaker.bestArenaWave < 35)
        {
            starCount = 6;
        }
        else if (waveMaker.bestArenaWave < 40)
        {
            starCount = 7;
        }
        else if (waveMaker.bestArenaWave < 45)
        {
            starCount = 8;
        }
        else if (waveMaker.bestArenaWave < 50)
        {
            starCount = 9;
        }
        else
        {
            starCount = 10;
        }
        for(int i =0; i< starCount;i++)
        {
            arenaPoints[i].starImg.enabled = true;
        }
    }

    void RewardAction(int idx) {
        int rewardVol = 0;
        MainSoundManager.instance.LevelUpSound();
        if (wavePass)
        {
            rewardVol = rewards[idx].val;
        }
        else
        {
             // 70% rounded down: a value of 15 gives 10.
             rewardVol = (int)(rewards[idx].val * 0.7f);
        }

        switch (rewards[idx].type)
        {
            // The reward group is hidden for NONE, but the amount text below is still set.
            case Reward.RewardType.NONE:
                rewardGroup.SetActive(false);
                break;
            case Reward.RewardType.COIN:
                stageMgr.prizeCoin += rewardVol;
                rewardGroup.SetActive(true);
                rewardImage.sprite = coinSprite;
                break;
            case Reward.RewardType.GEM:
                stageMgr.prizeGem += rewardVol;
                rewardGroup.SetActive(true);
                rewardImage.sprite = gemSprite;
                break;
        }
        rewardVal.text = rewardVol.ToString();
    }

    void PointClear()
    {
        pointClearBG.enabled = true;
        pointClearMassage.SetActive(true);

        arenaPointAnim.SetTrigger("triPointClear");
    }
    
    void LevelCheck() {
        
    }
}


/// <summary>
/// Serializable so each milestone's reward can be set in the inspector.
/// </summary>
[System.Serializable]
public class Reward
{
    public enum RewardType
    {
        NONE, COIN, GEM
    };
    public RewardType type;
    public int val;
    public GameObject obj;
}
