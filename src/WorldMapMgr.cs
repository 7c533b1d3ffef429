/*
 * Drives the world map screen. On start it refreshes the cleaner score and level, fills the level
 * badge and progress bar, and rebuilds the spot buttons from the saved spot list; the spot with
 * the largest matching id is treated as the current frontier. If that frontier spot was just
 * cleared, it plays the clear effect, advances the id, pans the map and, after a delay, spawns and
 * saves the next spot; otherwise it idles the waypoint there. Speech bubbles and countdown
 * coroutines follow battery and ad timers kept in the shared saved game data. The option and cloud
 * panels are toggled through animator triggers.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DataInfo;

public class WorldMapMgr : MonoBehaviour 
{
    /// <summary>
    /// Spot buttons placed in the scene; each is matched to saved data by its own id, not by its
    /// array position.
    /// </summary>
    public BtnSpotPoint[] spots;
    public Mask worldMapMask;

    /// <summary>
    /// When true, the inspector-filled spotDatas list is used as is, with ids renumbered to list
    /// order, instead of a copy of the saved list.
    /// </summary>
    public bool useThisData = false;
    /// <summary>
    /// These bubble flags are static, so their on/off state outlives a reload of this scene;
    /// OnEnable applies them to the bubble objects.
    /// </summary>
    public static bool partsUpSpBubleOn = false;
    /// <summary>
    /// Spot progress shown on the map. Outside the useThisData mode, MakeSpots replaces it with a
    /// new list that holds the same SpotData objects as the saved data, so edits to an entry are
    /// seen by both.
    /// </summary>
    public System.Collections.Generic.List<SpotData> spotDatas;

    private ArenaMgr arenaMgr;
    public Animator wayPointAnim;
    public RectTransform mapRecTr;
    /// <summary>
    /// Animator of the frontier spot; MakeSpots sets it, and SpotClearHandler reads it both for the
    /// clear effect and to find that spot's BtnSpotPoint.
    /// </summary>
    private Animator finalSpotAnim;
    /// <summary>
    /// Largest spot id found in MakeSpots, starting at 0. SpotClearHandler increments it to the id
    /// of the spot that comes next, and it is stored as GameMgr's lastSpotId.
    /// </summary>
    private int biggestId;
    /// <summary>
    /// Index into spotDatas of the entry with the largest id; it stays 0 when only id 0 is present.
    /// </summary>
    private int bigIdx;

    #region UI          
    public Text levelText;
    public Image nextLevelBar;
    public Text nextLevelPer;
    public Animator levelupAnim;
    public Text levelUpText;

    public Image batteryBar;
    public Image batteryThunder;

    public GameObject speechBubleRechargeCoin;


    public GameObject countDownBox;
    public Text countDownText;
    public Text adsTimeCoinText;
    public Text adsTimeGemText;
    /// <summary>
    /// Guards CountDownFree so that only one copy runs; clearing it makes the running loop exit on
    /// its next tick.
    /// </summary>
    bool countDownIng;


    public Animator optionBtnAnim;
    bool optionOut = false;

    public RectTransform startHere1RTr;
    public GameObject startHere1RGObj;
    public RectTransform startHere2RTr;
    public GameObject startHere2RGObj;
    public GameObject partsUpSpBuble;
    public GameObject facMakeSpBuble;
    public GameObject arenaSpBuble;
    public GameObject shopSpBuble;

    public static bool facMakeSpBubleOn;
    public static bool arenaSpBubleOn;
    public static bool shopSpBubleOn;
    #endregion


    #region  UIGoogle
    public Animator googleAnim;
    public GameObject saveWindow;
    public GameObject loadWindow;
    public GameObject btnGoglYes;
    public GameObject btnGoglNo;
    public GameObject btnGoglBack;


    public Text massageText;
    public GameObject loadingImg;
    public Animator loadingAnim;
    #endregion

    #region Sound
    private MainSoundManager soundMgr;
    #endregion

    private void OnEnable()
    {      
        // OnEnable runs before Start, so arenaMgr is ready when Start calls MakeArenaInfo.
        arenaMgr = this.transform.GetComponent<ArenaMgr>();
        SpeechBubleCtrl();
    }

    public void SpeechBubleCtrl()
    {
        partsUpSpBuble.SetActive(partsUpSpBubleOn);
        facMakeSpBuble.SetActive(facMakeSpBubleOn);
        arenaSpBuble.SetActive(arenaSpBubleOn);
        shopSpBuble.SetActive(shopSpBubleOn);
    }

    private void Start()
    {
        worldMapMask.enabled = true;

        // Score and level are recomputed before Initialize so the badge and progress bar read
        // current values.
        RobotMgr.instance.CleanerScoreCalculate();
        RobotMgr.instance.CleanerLevelCtrl();


        soundMgr = GameObject.Find("SoundMgr").GetComponent<MainSoundManager>();
        // Must come before MakeSpots: SpotInit hides every spot and disables its button, and
        // MakeSpots then re-enables only the spots that have data.
        Initialize();
        MakeSpots();       
        MakeArenaInfo();


        //스피치 버블 초기화        
        if (RobotMgr.instance.gameData.batteryState == GameMgr.BatteryState.FREE && RobotMgr.instance.gameData.battery == 0)
        {
            // The recharge bubble shows only in the FREE battery state with the battery fully
            // empty.
            SpeechBubleOnOff(SpeechBubleType.BatteryRecharge, true);
        }
        else
        {
            SpeechBubleOnOff(SpeechBubleType.BatteryRecharge, false);
        }


        if (RobotMgr.instance.gameData.battery < RobotMgr.instance.maxBattery || RobotMgr.instance.gameData.batteryState == GameMgr.BatteryState.ONEDAY)
        {
            // The countdown box shows while the battery is below max or during a ONEDAY period;
            // SpeechBubleOnOff picks which timer to run.
            SpeechBubleOnOff(SpeechBubleType.CountDown, true);
        }
        else
        {
            SpeechBubleOnOff(SpeechBubleType.CountDown, false);
        }


        if(RobotMgr.instance.cleanerLevel == 1)
        {
            // The saved flag is cleared right away, so the arena bubble is forced on only the
            // first time level 1 is seen.
            if (RobotMgr.instance.gameData.arenaSpBubleFirst)
            {
                arenaSpBubleOn = true;
                RobotMgr.instance.gameData.arenaSpBubleFirst = false;
                arenaSpBuble.SetActive(arenaSpBubleOn);
            }
        }
    }


    //함수들 

    #region 초기화
    void Initialize()
    {
        SpotInit();
        LevelDisplay();
        NextLevel();
        UIDataMgr.instance.UpdateCoinDisplay();
        UIDataMgr.instance.UpdateBatteryDisplay();
    }

    /// <summary>
    /// Seeds a first spot (id 0, no difficulty cleared, no challenge) when there is no progress
    /// yet, then hides all spot visuals. In useThisData mode, ids are rewritten to list positions,
    /// so a three-entry inspector list gets ids 0, 1, 2.
    /// </summary>
    void SpotInit()
    {
        //스팟 데이터 생성 및 초기화
        if (!useThisData && RobotMgr.instance.gameData.spotDatas.Count == 0)
        {
            SpotData firstSpotData = new SpotData();
            firstSpotData.id = 0;
            firstSpotData.clearDifficulty = 0;
            firstSpotData.challengeOne = false;
            spotDatas.Add(firstSpotData);
            RobotMgr.instance.gameData.spotDatas.Add(firstSpotData);
        }
        else if (useThisData)
        {
            if (spotDatas.Count == 0)
            {
                var firstSpotData = new SpotData();
                firstSpotData.id = 0;
                firstSpotData.clearDifficulty = 0;
                firstSpotData.challengeOne = false;
                spotDatas.Add(firstSpotData);
                RobotMgr.instance.gameData.spotDatas.Add(firstSpotData);
            }

            for (int i = 0; i < spotDatas.Count; i++)
            {
                spotDatas[i].id = i;
            }
        }

        //스팟 초기화
        for (int i = 0; i < spots.Length; i++)
        {
            spots[i].mainEmblemOn.enabled = false;
            spots[i].mainEmblemOff.enabled = false;
            spots[i].wing.enabled = false;
            spots[i].star1On.enabled = false;
            spots[i].star1Off.enabled = false;
            spots[i].star2On.enabled = false;
            spots[i].star2Off.enabled = false;
            spots[i].star3On.enabled = false;
            spots[i].star3Off.enabled = false;
            spots[i].spotFloor.enabled = false;
            spots[i].GetComponent<Button>().enabled = false;
        }
    }

    /// <summary>
    /// Maps cleaner levels 0 to 4 to the letters R, C, B, A and S with matching colors; any other
    /// value leaves the text as it was. The level-up label copies the result.
    /// </summary>
    void LevelDisplay()
    {
        if (RobotMgr.instance.cleanerLevel == 0)
        {
            levelText.text = "R";
            levelText.color = GarageUIMgr.instance.rLevColor;
        }
        if (RobotMgr.instance.cleanerLevel == 1)
        {
            levelText.text = "C";
            levelText.color = GarageUIMgr.instance.cLevColor;
        }
        if (RobotMgr.instance.cleanerLevel == 2)
        {
            levelText.text = "B";
            levelText.color = GarageUIMgr.instance.bLevColor;
        }
        if (RobotMgr.instance.cleanerLevel == 3)
        {
            levelText.text = "A";
            levelText.color = GarageUIMgr.instance.aLevColor;
        }
        if (RobotMgr.instance.cleanerLevel == 4)
        {
            levelText.text = "S";
            levelText.color = GarageUIMgr.instance.sLevColor;
        }

        levelUpText.text = levelText.text;
        levelUpText.color = levelText.color;
    }

    /// <summary>
    /// Computes progress inside the current level band, from the lower cutoff (0 at level 0) to the
    /// next cutoff. Example: at level 1 with cCutoff 100, bCutoff 300 and clearScore 200, the
    /// result is (200-100)/(300-100) = 0.5, shown as "50".
    /// </summary>
    void NextLevel()
    {
        float resultVal = 0f;
        float minVal = 0f;

        if (RobotMgr.instance.cleanerLevel == 0)
        {
            resultVal = RobotMgr.instance.cCutoff;
        }
        if (RobotMgr.instance.cleanerLevel == 1)
        {
            resultVal = RobotMgr.instance.bCutoff;
            minVal = RobotMgr.instance.cCutoff;
        }
        if (RobotMgr.instance.cleanerLevel == 2)
        {
            resultVal = RobotMgr.instance.aCutoff;
            minVal = RobotMgr.instance.bCutoff;
        }
        if (RobotMgr.instance.cleanerLevel == 3)
        {
            resultVal = RobotMgr.instance.sCutoff;
            minVal = RobotMgr.instance.aCutoff;
        }

        nextLevelBar.fillAmount = (RobotMgr.instance.clearScore - minVal) / (resultVal - minVal);
        // The percentage is read back from fillAmount, which Unity's Image clamps to 0–1, so the
        // text stays within 0 to 100.
        nextLevelPer.text = ((int)(nextLevelBar.fillAmount * 100)).ToString();
    }

    /// <summary>
    /// Builds the visible map from spot data. It matches each data entry to the scene spot with the
    /// same id, draws that spot, and keeps the largest id as the frontier. Then it either plays the
    /// clear sequence or idles the waypoint there, and finally places the "start here" marker and
    /// records the last spot id.
    /// </summary>
    void MakeSpots()
    {
        if (!useThisData)
        {
            spotDatas = new System.Collections.Generic.List<SpotData>();

            for (int i = 0; i < RobotMgr.instance.gameData.spotDatas.Count; i++)
            {
                spotDatas.Add(RobotMgr.instance.gameData.spotDatas[i]);
            }
        }

        for (int i = 0; i < spotDatas.Count; i++)
        {
            for(int j = 0; j < spots.Length ; j++)
            {
                // Example: with data ids 0, 1 and 2, the entries with ids 1 and 2 each raise
                // biggestId, ending with biggestId 2 and bigIdx 2. Id 0 never passes the strict
                // comparison, because biggestId starts at 0.
                if(spotDatas[i].id == spots[j].id)
                {
                    if(biggestId < spotDatas[i].id)
                    {
                        biggestId = spotDatas[i].id;
                        bigIdx = i;
                        finalSpotAnim = spots[j].gameObject.GetComponent<Animator>();
                    }
                    else
                    {
                        finalSpotAnim = spots[bigIdx].gameObject.GetComponent<Animator>();
                    }

                    DisplaySpot(i,j);
                    finalSpotAnim.SetTrigger("triWingOn");                    
                }
            }
        }

        bool isNotFinal = true;

        // This branch takes the spotClear flag set for the frontier entry; the flag is reset
        // afterwards so the clear effect does not play again the next time the map opens.
        if (spotDatas[bigIdx].spotClear)
        {
            //스팟 클리어시
            SpotClearHandler();
            //클리어 바로 하고 다시 보이는데, 다시 보이지 않게 처리
            spotDatas[bigIdx].spotClear = false;
        }
        else
        {
            //스팟 열리데이트 없을시
            wayPointAnim.SetTrigger("triIdle" + biggestId.ToString());

            // Id 19 is handled on its own: once it has any cleared difficulty, the waypoint moves
            // to idle state 20 and no "start here" marker is shown.
            if(biggestId == 19)
            {
                if(spotDatas[bigIdx].clearDifficulty == 0)
                {
                    finalSpotAnim.SetTrigger("triFinalSpot");
                }
                else
                {
                    isNotFinal = false;
                    wayPointAnim.SetTrigger("triIdle20");
                }
            }
            else
            {
                finalSpotAnim.SetTrigger("triFinalSpot");
                finalSpotAnim.SetTrigger("triWingOff");
            }
            SpotPosition();
        }

        if (GameMgr.instance.startFirst && isNotFinal)
        {
            // These spot ids use the second marker, which is placed above the spot instead of
            // below it.
            if(biggestId == 4 || biggestId == 7 || biggestId == 15 || biggestId == 16 || biggestId == 17)
            {
                StartHereMake(finalSpotAnim.transform.GetComponent<RectTransform>(),2);
            }
            else
            {
                StartHereMake(finalSpotAnim.transform.GetComponent<RectTransform>(),1);
            }            
        }
        else
        {
            startHere1RGObj.SetActive(false);
            startHere2RGObj.SetActive(false);
        }

        // After a clear, this is already the incremented id of the spot being spawned.
        GameMgr.instance.lastSpotId = biggestId;
    }

    /// <summary>
    /// Type 1 puts the marker 15 units below the spot and type 2 puts it 16 units above. Clearing
    /// startFirst means later calls to MakeSpots skip the marker.
    /// </summary>
    void StartHereMake(RectTransform fSpotRTr, int type)
    {
        if (type == 1)
        {
            startHere1RTr.position = new Vector3(fSpotRTr.position.x, fSpotRTr.position.y - 15, fSpotRTr.position.z);
        }
        else
        {
            startHere2RTr.position = new Vector3(fSpotRTr.position.x, fSpotRTr.position.y + 16, fSpotRTr.position.z);
        }

        GameMgr.instance.startFirst = false;
    }

    void MakeArenaInfo()
    {
        // Only the first arena button is filled, using the saved best wave and challenge value.
        arenaMgr.btns[0].DisplayInfo(RobotMgr.instance.gameData.arenaDatas.bestWave, RobotMgr.instance.gameData.arenaDatas.chllangeVal);
    }

    /// <summary>
    /// Plays the clear sequence on the frontier spot: it turns all its parts on, fires the star
    /// trigger that matches the cleared difficulty (1–3), and moves the waypoint. It then advances
    /// biggestId, pans the map, and starts SpotSpawn for the next spot.
    /// </summary>
    void SpotClearHandler()
    {
        MainSoundManager.instance.SpotClearSound();

        var spot = finalSpotAnim.gameObject.GetComponent<BtnSpotPoint>();
        spot.mainEmblemOn.enabled = true;
        spot.mainEmblemOff.enabled = true;
        spot.star1On.enabled = true;
        spot.star1Off.enabled = true;
        spot.star2On.enabled = true;
        spot.star2Off.enabled = true;
        spot.star3On.enabled = true;
        spot.star3Off.enabled = true;
        spot.spotFloor.enabled = true;

        if (spotDatas[bigIdx].clearDifficulty == 1)
        {
            finalSpotAnim.SetTrigger("triClearEasy");
        }
        else if (spotDatas[bigIdx].clearDifficulty == 2)
        {
            finalSpotAnim.SetTrigger("triClearNormal");
        }
        else if (spotDatas[bigIdx].clearDifficulty == 3)
        {
            finalSpotAnim.SetTrigger("triClearHard");
        }

        WayPointAnimation();
        

        // Must come before SpotSpawn and SpotPosition, since both look up the next spot by this
        // new id.
        biggestId++;
        StartCoroutine(SpotSpawn());
        SpotPosition();

        // The challenge unlock trigger is skipped when the cleared frontier is the first data
        // entry.
        if (bigIdx > 0)
        {
            finalSpotAnim.SetTrigger("triUnlockChall");
        }        
    }
    #endregion


    #region 배터리

    public void BatteryBarCheck(float _val)
    {
        batteryBar.fillAmount = _val;
    }

    /// <summary>
    /// Meant to run as a coroutine. It blinks the thunder icon every 0.3 s while the battery is
    /// below max, and leaves it visible once the battery is full.
    /// </summary>
    public IEnumerator BatteryIconAnim()
    {
        while(RobotMgr.instance.gameData.battery < RobotMgr.instance.maxBattery)
        {
            yield return new WaitForSeconds(0.3f);

            if (batteryThunder.enabled)
            {
                batteryThunder.enabled = false;
            }
            else
            {
                batteryThunder.enabled = true;
            }
        }
        batteryThunder.enabled = true;
    }
    #endregion


    void WayPointAnimation()
    {
        // The trigger number is one more than the data index; for example, bigIdx 2 fires
        // "triTo3".
        wayPointAnim.SetTrigger("triTo" + (bigIdx + 1).ToString());
    }

    



    #region 스팟 관련

    /// <summary>
    /// After 1.3 s, so the clear animation can finish first, it reveals the scene spot whose id
    /// equals the advanced biggestId with empty stars. It appends a new SpotData with that id to
    /// both lists and saves. If no scene spot has that id, nothing is added.
    /// </summary>
    IEnumerator SpotSpawn()
    {
        var spotData = new SpotData();

        yield return new WaitForSeconds(1.3f);

        for(int i = 0; i < spots.Length ; i++)
        {
            if(spots[i].id == biggestId)
            {
                spots[i].mainEmblemOn.enabled = true;
                spots[i].mainEmblemOff.enabled = true;
                spots[i].star1On.enabled = false;
                spots[i].star1Off.enabled = true;
                spots[i].star2On.enabled = false;
                spots[i].star2Off.enabled = true;
                spots[i].star3On.enabled = false;
                spots[i].star3Off.enabled = true;
                spots[i].spotFloor.enabled = true;                
                spots[i].GetComponent<Button>().enabled = true;
                spotData.id = biggestId;
                spotDatas.Add(spotData);
                RobotMgr.instance.gameData.spotDatas.Add(spotData);
                GameMgr.instance.Save();
                spots[i].gameObject.GetComponent<Animator>().SetTrigger("triSpawn");
                break;
            }
        }
    }

    /// <summary>
    /// Turns on the floor and button, then sets stars by clearDifficulty 0–3; other values leave
    /// the stars as SpotInit set them. A completed challenge shows the wing and switches the emblem
    /// to its off image, overriding ClearZero.
    /// </summary>
    void DisplaySpot(int dataVal, int spotVal)
    {
        spots[spotVal].spotFloor.enabled = true;
        spots[spotVal].GetComponent<Button>().enabled = true;

        if (spotDatas[dataVal].clearDifficulty == 0)
        {
            ClearZero(spotVal);
        }
        else if (spotDatas[dataVal].clearDifficulty == 1)
        {
            ClearEasy(spotVal);
        }
        else if (spotDatas[dataVal].clearDifficulty == 2)
        {
            ClearNormal(spotVal);
        }
        else if (spotDatas[dataVal].clearDifficulty == 3)
        {
            ClearHard(spotVal);
        }

        if (spotDatas[dataVal].challengeOne)
        {
            spots[spotVal].wing.enabled = true;
            spots[spotVal].mainEmblemOn.enabled = false;
            spots[spotVal].mainEmblemOff.enabled = true;
        }
        else
        {
            spots[spotVal].wing.enabled = false;
        }
    }

    /// <summary>
    /// An uncleared spot shows the lit emblem and three empty stars. The Easy, Normal and Hard
    /// variants below light one, two and three stars and dim the emblem.
    /// </summary>
    void ClearZero(int val)
    {
        spots[val].mainEmblemOn.enabled = true;
        spots[val].mainEmblemOff.enabled = false;
        spots[val].star1Off.enabled = true;
        spots[val].star2Off.enabled = true;
        spots[val].star3Off.enabled = true;

        spots[val].star1On.enabled = false;
        spots[val].star2On.enabled = false;
        spots[val].star3On.enabled = false;
    }
    void ClearEasy(int val)
    {
        spots[val].mainEmblemOn.enabled = false;
        spots[val].mainEmblemOff.enabled = true;
        spots[val].star1Off.enabled = false;
        spots[val].star2Off.enabled = true;
        spots[val].star3Off.enabled = true;

        spots[val].star1On.enabled = true;
        spots[val].star2On.enabled = false;
        spots[val].star3On.enabled = false;
    }
    void ClearNormal(int val)
    {
        spots[val].mainEmblemOn.enabled = false;
        spots[val].mainEmblemOff.enabled = true;
        spots[val].star1Off.enabled = false;
        spots[val].star2Off.enabled = false;
        spots[val].star3Off.enabled = true;

        spots[val].star1On.enabled = true;
        spots[val].star2On.enabled = true;
        spots[val].star3On.enabled = false;
    }
    void ClearHard(int val)
    {
        spots[val].mainEmblemOn.enabled = false;
        spots[val].mainEmblemOff.enabled = true;
        spots[val].star1Off.enabled = false;
        spots[val].star2Off.enabled = false;
        spots[val].star3Off.enabled = false;

        spots[val].star1On.enabled = true;
        spots[val].star2On.enabled = true;
        spots[val].star3On.enabled = true;
    }

    /// <summary>
    /// Pans the map by a fixed offset for the given frontier id so that it comes into view. Ids
    /// 0–2, 7 and any id above 19 leave the map where it is. Offsets are added to the current
    /// position, so each call moves the map again.
    /// </summary>
    void SpotPosition()
    {
        if(biggestId == 3)
        {
            mapRecTr.position = new Vector3(mapRecTr.position.x, mapRecTr.position.y + 20f, mapRecTr.position.z);
        }
        else if(biggestId == 4)
        {
            mapRecTr.position = new Vector3(mapRecTr.position.x, mapRecTr.position.y + 40f, mapRecTr.position.z);
        }
        else if (biggestId == 5)
        {
            mapRecTr.position = new Vector3(mapRecTr.position.x, mapRecTr.position.y + 30f, mapRecTr.position.z);
        }
        else if (biggestId == 6)
        {
            mapRecTr.position = new Vector3(mapRecTr.position.x, mapRecTr.position.y + 20f, mapRecTr.position.z);
        }
        else if(biggestId == 8)
        {
            mapRecTr.position = new Vector3(mapRecTr.position.x - 15f, mapRecTr.position.y , mapRecTr.position.z);
        }
        else if(biggestId == 9)
        {
            mapRecTr.position = new Vector3(mapRecTr.position.x - 25f, mapRecTr.position.y, mapRecTr.position.z);
        }
        else if (biggestId == 10)
        {
            mapRecTr.position = new Vector3(mapRecTr.position.x - 35f, mapRecTr.position.y, mapRecTr.position.z);
        }
        else if (biggestId == 11)
        {
            mapRecTr.position = new Vector3(mapRecTr.position.x - 35f, mapRecTr.position.y, mapRecTr.position.z);
        }
        else if (biggestId == 12)
        {
            mapRecTr.position = new Vector3(mapRecTr.position.x - 40f, mapRecTr.position.y, mapRecTr.position.z);
        }
        else if (biggestId == 13)
        {
            mapRecTr.position = new Vector3(mapRecTr.position.x - 40f, mapRecTr.position.y, mapRecTr.position.z);
        }
        else if (biggestId == 14)
        {
            mapRecTr.position = new Vector3(mapRecTr.position.x - 40f, mapRecTr.position.y + 10f, mapRecTr.position.z);
        }
        else if (biggestId == 15)
        {
            mapRecTr.position = new Vector3(mapRecTr.position.x - 35f, mapRecTr.position.y + 35f, mapRecTr.position.z);
        }
        else if (biggestId == 16)
        {
            mapRecTr.position = new Vector3(mapRecTr.position.x - 30f, mapRecTr.position.y + 35f, mapRecTr.position.z);
        }
        else if (biggestId == 17)
        {
            mapRecTr.position = new Vector3(mapRecTr.position.x, mapRecTr.position.y + 30f, mapRecTr.position.z);
        }
        else if (biggestId == 18)
        {
            mapRecTr.position = new Vector3(mapRecTr.position.x - 25f, mapRecTr.position.y, mapRecTr.position.z);
        }
        else if (biggestId == 19)
        {
            mapRecTr.position = new Vector3(mapRecTr.position.x - 35f, mapRecTr.position.y + 10f, mapRecTr.position.z);
        }
    }
    #endregion

    #region 스피치 버블
    public enum SpeechBubleType
    {
        BatteryRecharge,
        CoinRecharge,
        GemRecharge,
        CountDown,
    }

    /// <summary>
    /// CoinRecharge and GemRecharge are accepted but change nothing. For CountDown, the FREE state
    /// starts its timer only when none is running, while ONEDAY starts CountDownOneDay every time
    /// it is called.
    /// </summary>
    public void SpeechBubleOnOff(SpeechBubleType _type, bool _val)
    {
        switch (_type)
        {
            case SpeechBubleType.BatteryRecharge:

                if (_val)
                {
                    speechBubleRechargeCoin.SetActive(true);                        
                }
                else
                {
                    speechBubleRechargeCoin.SetActive(false);
                }

                return;

            case SpeechBubleType.CoinRecharge:
                return;

            case SpeechBubleType.GemRecharge:
                return;

            case SpeechBubleType.CountDown:

                if (_val)
                {
                    countDownBox.SetActive(true);
                    if (RobotMgr.instance.gameData.batteryState == GameMgr.BatteryState.FREE)
                    {
                        if (!countDownIng)
                        {
                            countDownIng = true;
                            StartCoroutine(CountDownFree());
                        }
                    }

                    else if (RobotMgr.instance.gameData.batteryState == GameMgr.BatteryState.ONEDAY)
                    {
                        countDownIng = false;

                        StartCoroutine(CountDownOneDay());
                    }
                }
                else
                {
                    countDownBox.SetActive(false);
                    // Clearing the flag stops a running CountDownFree at its next one-second
                    // check.
                    countDownIng = false;
                }
                return;
        }
    }

    /// <summary>
    /// Once a second, it shows the time left until rechargeTime as hh:mm:ss (for example 1 h 5 m 9
    /// s gives "01:05:09"), for as long as the flag is set and the battery is in the FREE state.
    /// </summary>
    IEnumerator CountDownFree()
    {
        while (countDownIng && RobotMgr.instance.gameData.batteryState == GameMgr.BatteryState.FREE)
        {
            System.TimeSpan subTime = RobotMgr.instance.gameData.rechargeTime.Subtract(System.DateTime.UtcNow);
            string disp = string.Format("{0:00}:{1:00}:{2:00}", subTime.Hours, subTime.Minutes, subTime.Seconds);
            countDownText.text = disp;
            yield return new WaitForSeconds(1f);
        }

        // Resets the guard after the state changes, so a later CountDown request can start a new
        // timer.
        if (countDownIng)
        {
            countDownIng = false;
        }
    }

    IEnumerator CountDownOneDay()
    {
        // Runs until something else moves the battery out of the ONEDAY state; it does not check
        // countDownIng.
        while (RobotMgr.instance.gameData.batteryState == GameMgr.BatteryState.ONEDAY)
        {
            System.TimeSpan subTime = RobotMgr.instance.gameData.oneDayEndTime.Subtract(System.DateTime.UtcNow);
            string disp = string.Format("{0:00}:{1:00}:{2:00}", subTime.Hours, subTime.Minutes, subTime.Seconds);
            countDownText.text = disp;
            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// Meant to run as a coroutine. It counts down to adsCoinTime, then shows the free-coin button;
    /// if that time has already passed, the button is shown at once. CountDownGemAds below does the
    /// same for gems.
    /// </summary>
    public IEnumerator CountDownCoinAds()
    {
        while (System.DateTime.UtcNow < RobotMgr.instance.gameData.adsCoinTime)
        {
            System.TimeSpan subTime = RobotMgr.instance.gameData.adsCoinTime.Subtract(System.DateTime.UtcNow);
            string disp = string.Format("{0:00}:{1:00}:{2:00}", subTime.Hours, subTime.Minutes, subTime.Seconds);
            adsTimeCoinText.text = disp;
            yield return new WaitForSeconds(1f);
        }

        TitleUIMgr.Instance.coinFreeBtn.SetActive(true);
    }

    public IEnumerator CountDownGemAds()
    {
        while (System.DateTime.UtcNow < RobotMgr.instance.gameData.adsGemTime)
        {
            System.TimeSpan subTime = RobotMgr.instance.gameData.adsGemTime.Subtract(System.DateTime.UtcNow);
            string disp = string.Format("{0:00}:{1:00}:{2:00}", subTime.Hours, subTime.Minutes, subTime.Seconds);
            adsTimeGemText.text = disp;
            yield return new WaitForSeconds(1f);
        }

        TitleUIMgr.Instance.gemFreeBtn.SetActive(true);
    }


    #endregion

    #region 옵션
    /// <summary>
    /// Each press alternates between sliding the option panel out and back in; optionOut tracks
    /// which trigger comes next.
    /// </summary>
    public void OnClickOptionBtn()
    {
        soundMgr.ButtonSound(1);
        if (!optionOut)
        {
            optionOut = true;
            optionBtnAnim.SetTrigger("triOut");
        }
        else
        {
            optionOut = false;
            optionBtnAnim.SetTrigger("triIn");
        }
    }

    /// <summary>
    /// Retracts the panel only when it is out, so no extra "triIn" trigger is queued.
    /// </summary>
    public void CloseOptionBtn()
    {
        if (optionOut)
        {
            optionOut = false;
            optionBtnAnim.SetTrigger("triIn");
        }
    }
    #endregion

    #region 구글
    /// <summary>
    /// Set by whichever cloud window was opened last; CloudSave reads it to choose between saving
    /// and loading.
    /// </summary>
    bool isSave;

    public void OpenCloudSave()
    {
        soundMgr.ButtonSound(1);
        googleAnim.SetTrigger("triOpen");
        TitleUIMgr.Instance.titleState = TitleUIMgr.TitleState.CLOUD;
        massageText.text = string.Empty;
        saveWindow.SetActive(true);
        loadWindow.SetActive(false);
        isSave = true;

        btnGoglYes.SetActive(true);
        btnGoglNo.SetActive(true);
        loadingImg.SetActive(false);
        btnGoglBack.SetActive(false);
    }

    public void OpenCloudLoad()
    {
        soundMgr.ButtonSound(1);
        googleAnim.SetTrigger("triOpen");
        TitleUIMgr.Instance.titleState = TitleUIMgr.TitleState.CLOUD;
        massageText.text = string.Empty;
        saveWindow.SetActive(false);
        loadWindow.SetActive(true);
        isSave = false;
        loadingImg.SetActive(false);

        // When no cloud load is possible, only the back button is offered.
        if (RobotMgr.instance.gameData.cloudLoadAble)
        {
            btnGoglYes.SetActive(true);
            btnGoglNo.SetActive(true);
            btnGoglBack.SetActive(false);
        }
        else
        {
            btnGoglYes.SetActive(false);
            btnGoglNo.SetActive(false);
            btnGoglBack.SetActive(true);
        }
    }

    public void CloseCloudWindow()
    {
        soundMgr.ButtonSound(1);
        googleAnim.SetTrigger("triClose");
        TitleUIMgr.Instance.titleState = TitleUIMgr.TitleState.MAP;
    }

    /// <summary>
    /// Confirm handler shared by both cloud windows. It starts a save or a load based on isSave,
    /// then hides the yes/no buttons and shows the loading animation.
    /// </summary>
    public void CloudSave()
    {
        soundMgr.ButtonSound(1);
        if (isSave)
        {
            CloudManager.Instance.SaveGameData();
            saveWindow.SetActive(false);
            massageText.text = LanguageCtrl.instance.cdSaveingMess;
        }
        else
        {
            CloudManager.Instance.LoadData();
            loadWindow.SetActive(false);
            massageText.text = LanguageCtrl.instance.cdLoadingMess;
        }

        loadingImg.SetActive(true);
        btnGoglYes.SetActive(false);
        btnGoglNo.SetActive(false);
        loadingAnim.SetTrigger("triStart");
    }
    #endregion
}
