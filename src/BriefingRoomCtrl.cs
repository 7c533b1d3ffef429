/*
 * Fills the briefing screen for the spot chosen in GameMgr: title and room art, difficulty labels,
 * star and skull clear marks, the reward for the chosen difficulty, and the stage rule lines read
 * from an XML asset. EnterBriefRoom must run after Start, because it uses the TitleUIMgr and rule
 * Text references that Start looks up. The chosen difficulty lives in TitleUIMgr.difficultyBtn.
 * Every change goes through DifficultyCheck, which restyles the labels and then has RewardDisplay
 * recompute GameMgr.currentStageReward from the base value kept in _stageReward. Spot 0 is handled
 * as a tutorial and spot 19 as the last stage.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Xml;

public class BriefingRoomCtrl : MonoBehaviour
{
    // -------------------- PUBLIC ----------------------
    public SelectBtn defaultBtn;

    public GameObject diffGroup;
    /// <summary>
    /// Difficulty labels: the selected one is drawn at fontSizeBig in white, and the others use the
    /// style read from diffEasy at Start.
    /// </summary>
    public Text diffEasy;
    public Text diffNormal;
    public Text diffHard;
    
    /// <summary>
    /// Clickable difficulty images, turned off in the tutorial and while challenge mode is on so
    /// the choice cannot change.
    /// </summary>
    public Image diffEasyBtn;
    public Image diffNormalBtn;
    public Image diffHardBtn;
    
    public Image title;
    public Image roomImg;
    /// <summary>
    /// Matched by sprite name against brif_TitleNN, where NN is the two-digit level index; entry 0
    /// is used when no name matches.
    /// </summary>
    public Sprite[] titleImgs;
    /// <summary>
    /// Matched by name against brif_StageNN in the same way, with entry 0 as the fallback.
    /// </summary>
    public Sprite[] roomImgs;
    /// <summary>
    /// Shows the reward for the chosen difficulty; rewardDisp2 shows the reduced amount paid for a
    /// repeat clear and is empty otherwise.
    /// </summary>
    public Text rewardDisp;
    public Text rewardDisp2;

    public GameObject clearedObj;
    public GameObject coinTitleObj;

    public ImageSwitchCtrl star1;
    public ImageSwitchCtrl star2;
    public ImageSwitchCtrl star3;
    public ImageSwitchCtrl skull;

    /// <summary>
    /// Shown when the battery in saved game data is 0, except on the tutorial spot.
    /// </summary>
    public GameObject lackBattery;

    /// <summary>
    /// Lock overlay on the challenge button, shown while the spot has no recorded clear.
    /// </summary>
    public Image btnLockImg;
    public Button challengeBtn2;

    public GameObject ruleLine1;
    public GameObject ruleLine2;
    public GameObject ruleLine3;
    
    /// <summary>
    /// Hidden on the tutorial spot and shown again on any other spot.
    /// </summary>
    public GameObject[] tutorialHideObjs;
    /// <summary>
    /// Shown on entry to every spot and hidden again only on spot 19.
    /// </summary>
    public GameObject[] lastStageHideObjs;
    // -------------------- PRIVATE ----------------------
     private Text rule1Text;
    private Text rule2Text;
    private Text rule3Text;

    private TitleUIMgr titleUIMgr;

    /// <summary>
    /// Original label style, taken from diffEasy, so all three labels are restored to diffEasy's
    /// starting look.
    /// </summary>
    private int fontSizeOrigin;
    private int fontSizeBig;
    private Color colorOrigin;

    /// <summary>
    /// Base reward of the spot, copied on entry. Each multiplier is applied to this copy, so
    /// switching difficulty back and forth does not compound the value in
    /// GameMgr.currentStageReward.
    /// </summary>
    private int _stageReward;

    /// <summary>
    /// Difficulty that was selected just before challenge mode was switched on.
    /// </summary>
    private TitleUIMgr.DifficultyBtn tempDiff;
    void Start ()
    {
        // Requires a scene object named TitleUIManager that carries a TitleUIMgr.
        titleUIMgr = GameObject.Find("TitleUIManager").GetComponent<TitleUIMgr>();
        
        fontSizeBig = 140;
        fontSizeOrigin = diffEasy.fontSize;
        colorOrigin = diffEasy.color;
        
        // Each rule line object needs a Text among its children; only the first one found is used.
        rule1Text = ruleLine1.GetComponentInChildren<Text>();
        rule2Text = ruleLine2.GetComponentInChildren<Text>();
        rule3Text = ruleLine3.GetComponentInChildren<Text>();
    }

    /// <summary>
    /// Called after a spot button has set GameMgr's spot id and reward. In order it resets to
    /// NORMAL, reads the base reward, redraws the art and difficulty, restores and then re-hides
    /// spot-specific UI, checks the battery, and loads the normal rule set with challenge mode off.
    /// </summary>
    public void EnterBriefRoom()
    {
        // reset difficulty
        titleUIMgr.difficultyBtn = TitleUIMgr.DifficultyBtn.NORMAL;         // 초기화 : 노말 상태로
       

        // Must be read before DifficultyCheck, which overwrites currentStageReward with a scaled
        // value.
        _stageReward = GameMgr.instance.currentStageReward;
        defaultBtn.ChangeBtnState(true);

        DifficultyCheck();
        TitleCheck();
        RoomImgCheck();

        // Re-enabled first so that objects hidden on an earlier visit to spot 19 come back on
        // other spots.
        for (int lst = 0; lst < lastStageHideObjs.Length; lst++)
        { // shown on every spot; LastStage hides them again on the last one
            lastStageHideObjs[lst].SetActive(true);
        }

        if (GameMgr.instance.currentSpotId == 0)
        { // 튜토리얼 스테이지라면
            // The tutorial forces CHALLENGE difficulty, so its reward is the 1.5x challenge amount
            // and its marks come from challengeOne.
            Tutorial();
        }
        else
        {
            for (int tut = 0; tut < tutorialHideObjs.Length; tut++)
            { // 튜토리얼 전용 UI 활성
                tutorialHideObjs[tut].SetActive(true);
            }
            diffEasyBtn.enabled = true;
            diffNormalBtn.enabled = true;
            diffHardBtn.enabled = true;

            if (GameMgr.instance.currentSpotId == 19)
            { // 마지막 스테이지라면
                LastStage();
            }
        }

        if (RobotMgr.instance.gameData.battery == 0 && GameMgr.instance.currentSpotId != 0)
        { // 자동사냥 배터리 다 떨어지면
            lackBattery.SetActive(true);
        }
        else // 초기화
        {
            lackBattery.SetActive(false);
        }

        // Reloads the normal rule file after any branch above, including the tutorial's own load;
        // challengeMode is cleared last so no branch can leave it on.
        XmlLoad(false); // 도전모드 아닌 상태로 로드 하기, 도전모드는 버튼 클릭에서 로드 진행
        GameMgr.instance.challengeMode = false;
    }

    /// <summary>
    /// Clears and hides all three rule lines, then loads the wave XML for the current level and
    /// shows one line per rule node. Only the first three nodes are displayed and any further ones
    /// are ignored; with fewer nodes, the remaining lines stay hidden.
    /// </summary>
    private void XmlLoad(bool _chall)
    {
        rule1Text.text = string.Empty;
        rule2Text.text = string.Empty;
        rule3Text.text = string.Empty;

        ruleLine1.SetActive(false);
        ruleLine2.SetActive(false);
        ruleLine3.SetActive(false);

        TextAsset textXml;

        // 해당 스테이지 xml 로드
        if(_chall)
        {
            // Level index 3 gives the resource path XML/Wave_Stage03_chall; the normal set below
            // drops the suffix.
            textXml = (TextAsset)Resources.Load("XML/Wave_Stage" + string.Format("{0:00}", titleUIMgr.levelIdx) + "_chall");
        }
        else
        {
            textXml = (TextAsset)Resources.Load("XML/Wave_Stage" + string.Format("{0:00}", titleUIMgr.levelIdx));
        }

        XmlDocument xmldoc = new XmlDocument();
        // With no resolver, external DTDs or entities named in the XML are not fetched.
        xmldoc.XmlResolver = null;
        xmldoc.LoadXml(textXml.text);

        XmlNodeList xmlNodeList;

        xmlNodeList = RuleLanguageCheck(xmldoc);

        for(int i = 0; i < xmlNodeList.Count; i++)
        {
            if(i == 0)
            {
                ruleLine1.SetActive(true);
                rule1Text.text = xmlNodeList[0].InnerText;
            }
            if (i == 1)
            {
                ruleLine2.SetActive(true);
                rule2Text.text = xmlNodeList[1].InnerText;
            }
            if (i == 2)
            {
                ruleLine3.SetActive(true);
                rule3Text.text = xmlNodeList[2].InnerText;
            }
        }
    }

    /// <summary>
    /// Picks the rule nodes under Root for the language in saved game data; any value other than
    /// Korean or Japanese uses the English nodes.
    /// </summary>
    private XmlNodeList RuleLanguageCheck(XmlDocument xmldoc)
    {
        switch (RobotMgr.instance.gameData.gameLanguage)
        {
            case "English":
                return xmldoc.SelectNodes( "Root/rule_ENG/line" );

            case "Korean":
                return xmldoc.SelectNodes( "Root/rule_KOR/line" );

            case "Japanese":
                return xmldoc.SelectNodes( "Root/rule_JAP/line" );

            default:
                return xmldoc.SelectNodes( "Root/rule_ENG/line" );
        }
    }

    /// <summary>
    /// Sets the title sprite whose name matches the level. If none matches, every pass has assigned
    /// entry 0, so entry 0 is left in place; an empty array leaves the sprite unchanged.
    /// </summary>
    private void TitleCheck()
    {
        for (int i = 0; i < titleImgs.Length; i++)
        {
            if (titleImgs[i].name == "brif_Title" + string.Format("{0:00}", titleUIMgr.levelIdx))
            {
                title.sprite = titleImgs[i];
                return;
            }
            else
            {
                title.sprite = titleImgs[0];
            }
        }
    }

    /// <summary>
    /// Same search and fallback as TitleCheck, applied to the room picture.
    /// </summary>
    private void RoomImgCheck()
    {
        for (int i = 0; i < roomImgs.Length; i++)
        {
            if (roomImgs[i].name == "brif_Stage" + string.Format("{0:00}", titleUIMgr.levelIdx))
            {
                roomImg.sprite = roomImgs[i];
                return;
            }
            else
            {
                roomImg.sprite = roomImgs[0];
            }
        }
    }

    /// <summary>
    /// Finds the save data of the current spot, lights stars and skull from it, and locks or
    /// unlocks challenge. It then scales the base reward by the chosen difficulty and passes that
    /// difficulty's cleared flag to RewardCalculate. Multipliers are EASY 0.5, NORMAL 1, HARD 1.3
    /// and CHALLENGE 1.5, each truncated to int: base 100 on HARD gives 130, and on EASY gives 50.
    /// </summary>
    private void RewardDisplay()
    {
        // Entry 0 is used when no spot id matches; when several match, the last one wins.
        DataInfo.SpotData currSpotData = RobotMgr.instance.gameData.spotDatas[0];

        for(int i = 0; i < RobotMgr.instance.gameData.spotDatas.Count; i++)
        {
            if(RobotMgr.instance.gameData.spotDatas[i].id == GameMgr.instance.currentSpotId)
            {
                currSpotData = RobotMgr.instance.gameData.spotDatas[i];
            }
        }

        // clearDifficulty 1 to 3 lights that many stars; any other value lights none.
        if(currSpotData.clearDifficulty == 1)
        {
            star1.ImgSet(true);
            star2.ImgSet(false);
            star3.ImgSet(false);
        }else if(currSpotData.clearDifficulty == 2)
        {
            star1.ImgSet(true);
            star2.ImgSet(true);
            star3.ImgSet(false);
        }
        else if (currSpotData.clearDifficulty == 3)
        {
            star1.ImgSet(true);
            star2.ImgSet(true);
            star3.ImgSet(true);
        }
        else
        {
            star1.ImgSet(false);
            star2.ImgSet(false);
            star3.ImgSet(false);
        }

        // The skull marks a finished challenge run.
        if (currSpotData.challengeOne == true)
        {
            skull.ImgSet(true);
        }
        else
        {
            skull.ImgSet(false);
        }
        
        //도전모드 불가시 락  현재 스테이지 nomal까지 밞앗을때 클리어 할시 스컬 불 들어옴
        if(currSpotData.clearDifficulty == 0)
        {
            // Challenge stays locked while clearDifficulty is 0, meaning no clear is recorded for
            // the spot.
            btnLockImg.enabled = true;
            challengeBtn2.enabled = false;
        }else
        {
            btnLockImg.enabled = false;
            challengeBtn2.enabled = true;
        }

        //clear or uncleared check
        if (titleUIMgr.difficultyBtn == TitleUIMgr.DifficultyBtn.EASY)
        {
            GameMgr.instance.currentStageReward = (int)(_stageReward * 0.5f);
            if (currSpotData.clearEasy == true)
            {
                RewardCalculate(true);
            }else
            {
                RewardCalculate(false);
            }            
        }

        if (titleUIMgr.difficultyBtn == TitleUIMgr.DifficultyBtn.NORMAL)
        {
            GameMgr.instance.currentStageReward = _stageReward;
            if (currSpotData.clearNormal == true)
            {
                RewardCalculate(true);
            }
            else
            {
                RewardCalculate(false);
            }
        }

        if (titleUIMgr.difficultyBtn == TitleUIMgr.DifficultyBtn.HARD)
        {
            GameMgr.instance.currentStageReward = (int)(_stageReward * 1.3f);
            if (currSpotData.clearHard == true)
            {
                RewardCalculate(true);
            }else
            {
                RewardCalculate(false);
            }
        }

        if (titleUIMgr.difficultyBtn == TitleUIMgr.DifficultyBtn.CHALLENGE)
        {
            GameMgr.instance.currentStageReward = (int)(_stageReward * 1.5f);
            // Challenge counts as cleared by challengeOne rather than by a per-difficulty flag.
            if (currSpotData.challengeOne == true)
            {
                RewardCalculate(true);
            }else
            {
                RewardCalculate(false);
            }
        }
    }

    /// <summary>
    /// For a spot already cleared at this difficulty, it shows the full amount first, then cuts the
    /// stored reward to 30 percent (truncated) and shows that second, so 130 becomes 39. Otherwise
    /// it shows only the full amount and hides the repeat-clear marks.
    /// </summary>
    private void RewardCalculate(bool _val)
    { // clear여부에 따른 보상 계산(true면 3/10만 줌)
        if (_val)
        { // 이미 클리어한 경우
            rewardDisp.text = GameMgr.instance.currentStageReward.ToString();
            // The reduced value stays in GameMgr as the reward actually paid.
            GameMgr.instance.currentStageReward = (int)(GameMgr.instance.currentStageReward * 0.3f); // 3/10만 제공

            rewardDisp2.text = GameMgr.instance.currentStageReward.ToString();
            clearedObj.SetActive(true);         //짱구 이팩트 온
            coinTitleObj.SetActive(true);
        }
        else
        {
            rewardDisp.text = GameMgr.instance.currentStageReward.ToString();
            rewardDisp2.text = string.Empty;
            clearedObj.SetActive(false);        //짱구 이펙트 오프
            coinTitleObj.SetActive(false);
        }
    }

    /// <summary>
    /// Enlarges and whitens the label of the chosen difficulty; CHALLENGE highlights none. It
    /// always ends in RewardDisplay, so this is the one refresh path after any difficulty change.
    /// </summary>
    private void DifficultyCheck()
    {
        switch (titleUIMgr.difficultyBtn)
        {
            case TitleUIMgr.DifficultyBtn.EASY:
                diffEasy.fontSize = fontSizeBig;
                diffEasy.color = Color.white;

                diffNormal.fontSize = fontSizeOrigin;
                diffNormal.color = colorOrigin;
                diffHard.fontSize = fontSizeOrigin;
                diffHard.color = colorOrigin;

                break;

            case TitleUIMgr.DifficultyBtn.NORMAL:
                diffEasy.fontSize = fontSizeOrigin;
                diffEasy.color = colorOrigin;

                diffNormal.fontSize = fontSizeBig;
                diffNormal.color = Color.white;

                diffHard.fontSize = fontSizeOrigin;
                diffHard.color = colorOrigin;

                break;

            case TitleUIMgr.DifficultyBtn.HARD:
                diffEasy.fontSize = fontSizeOrigin;
                diffEasy.color = colorOrigin;
                
                diffNormal.fontSize = fontSizeOrigin;
                diffNormal.color = colorOrigin;

                diffHard.fontSize = fontSizeBig;
                diffHard.color = Color.white;

                break;

            case TitleUIMgr.DifficultyBtn.CHALLENGE:
                diffEasy.fontSize = fontSizeOrigin;
                diffEasy.color = colorOrigin;
                
                diffNormal.fontSize = fontSizeOrigin;
                diffNormal.color = colorOrigin;
                
                diffHard.fontSize = fontSizeOrigin;
                diffHard.color = colorOrigin;

                break;
        }

        RewardDisplay();
    }

    /// <summary>
    /// Indexes 0, 1 and 2 pick EASY, NORMAL and HARD; any other index keeps the current choice but
    /// still plays the sound and refreshes.
    /// </summary>
    public void OnClickDifficulty(int _idx)
    {
        if (_idx == 0) { titleUIMgr.difficultyBtn = TitleUIMgr.DifficultyBtn.EASY; }
        if (_idx == 1) { titleUIMgr.difficultyBtn = TitleUIMgr.DifficultyBtn.NORMAL; }
        if (_idx == 2) { titleUIMgr.difficultyBtn = TitleUIMgr.DifficultyBtn.HARD; }

        MainSoundManager.instance.ButtonSound(1);
        DifficultyCheck();
    }

    /// <summary>
    /// Index 0 leaves challenge mode: NORMAL is set, the difficulty images come back on and the
    /// normal rules load. Any other index enters it: the difficulty images go off, the previous
    /// choice is saved in tempDiff, CHALLENGE is set and the _chall rule file loads. Both paths end
    /// with a refresh.
    /// </summary>
    public void OnClickChallenge(int _idx)
    {
        MainSoundManager.instance.ButtonSound(1);
        if (_idx == 0)
        {
            titleUIMgr.difficultyBtn = TitleUIMgr.DifficultyBtn.NORMAL;
            GameMgr.instance.challengeMode = false;
            diffEasyBtn.enabled = true;
            diffNormalBtn.enabled = true;
            diffHardBtn.enabled = true;

            XmlLoad(false); // 도전모드 버튼 체크 잃으면 도전모드 아닌 xml 로드
        }
        else
        {
            GameMgr.instance.challengeMode = true;
            diffEasyBtn.enabled = false;
            diffNormalBtn.enabled = false;
            diffHardBtn.enabled = false;

            tempDiff = titleUIMgr.difficultyBtn;
            titleUIMgr.difficultyBtn = TitleUIMgr.DifficultyBtn.CHALLENGE; 
            XmlLoad(true); // 도전모드 버튼 누르면 도전모드면 xml 로드
        }

        DifficultyCheck();
    }

    /// <summary>
    /// Locks difficulty, loads the normal rules and uses CHALLENGE for reward and marks; the
    /// difficulty images stay off until a non-tutorial entry turns them back on.
    /// </summary>
    private void Tutorial()
    {
        GameMgr.instance.challengeMode = false;
        diffEasyBtn.enabled = false;
        diffNormalBtn.enabled = false;
        diffHardBtn.enabled = false;
        XmlLoad(false);
        titleUIMgr.difficultyBtn = TitleUIMgr.DifficultyBtn.CHALLENGE;
        DifficultyCheck();

        for (int tut = 0; tut < tutorialHideObjs.Length; tut++)
        { // 튜토리얼 전용 UI 비활성
            tutorialHideObjs[tut].SetActive(false);
        }
    }

    /// <summary>
    /// Challenge mode is cleared here and again at the end of EnterBriefRoom.
    /// </summary>
    private void LastStage()
    { 
        GameMgr.instance.challengeMode = false;
        
        for (int lst = 0; lst < lastStageHideObjs.Length; lst++)
        { // 마지막 스테이지에서 숨길 UI 비활성
            lastStageHideObjs[lst].SetActive(false);
        }        
    }
}
