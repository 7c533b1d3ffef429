/*
 * Runs the factory screen, where gems are spent to make a robot part the player does not yet own.
 * Start builds three candidate lists (body, arm, leg) from RobotMgr's part prefabs that are
 * unlocked at the current cleanerLevel. It then strips out ids already listed in gameData, and
 * MakeParts removes each part it hands out. Initialize either opens the first panel or shows a
 * message saying why no part can be made. The make button charges partsMakeCost, then either draws
 * a random type through ChoiceParts or uses the makePartsType already set, for example by the
 * second panel. makePartsType is the shared state that links the choice, CheckBtn and MakeParts,
 * and gameData is saved at the end of every MakeParts call.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class FactoryUIMgr : MonoBehaviour
{
    /// <summary>
    /// NULL marks that no part can be made: CheckBtn returns false while it is set, and MakeParts
    /// spawns nothing for it.
    /// </summary>
    public enum MakePartsType//생성되는 파츠 타입
    {
        CORE,
        ARM,
        LEG,
        NULL,
    }
    public Text costText;
    public Text costText2;
    /// <summary>
    /// This price is compared with gem in CheckBtn and MessageDisplay, subtracted in
    /// OnClickMakeBtn, and written to both cost texts by InfoDisplay.
    /// </summary>
    public int partsMakeCost = 50;//가격
    public Animator factoryAnim;//공장 애니메이션
    public Animator factoryUIAnim;//공장 UI 애니메이션
    [HideInInspector]
    public MakePartsType makePartsType;
    public GameObject backBtn;//뒤로가기 버튼
    public GameObject garageGoBtn;
    public GameObject makeMessage;
    public Animator factoryRobotAnim;//공장로봇 애니메이션
    public Camera factoryCam;
    public Camera factoryCamResult;
    /// <summary>
    /// Result camera position captured in OnEnable. MakeParts places the camera relative to this
    /// base rather than its current spot, so repeated makes in one session do not push it further
    /// back.
    /// </summary>
    Vector3 factoryCamResultPos;
    public GameObject madeParts;//생성된 파츠
    public Text factoryMessage;
    public Image factoryMessageBar;
    /// <summary>
    /// Only one displayed copy exists at a time, because MakeParts destroys the old one before
    /// spawning the next.
    /// </summary>
    GameObject currentParts;//현재 만들어진 파츠
    /// <summary>
    /// Holds 0 for body, 1 for arm and 2 for leg, as drawn by ChoiceParts.
    /// </summary>
    int selPartsVal;
    bool btnRun;
    [HideInInspector]
    public DataInfo.GameData gameData;
    [HideInInspector]
    public List<ItemPartsInfo> bodyBox = new List<ItemPartsInfo>();
    //보상으로 받을 파츠 저장 배열
    [HideInInspector]
    public List<ItemPartsInfo> armBox = new List<ItemPartsInfo>();
    //보상으로 받을 파츠 저장 배열
    [HideInInspector]
    public List<ItemPartsInfo> legBox = new List<ItemPartsInfo>();
    //보상으로 받을 파츠 저장 배열

    [HideInInspector]
    public GameObject coinBoxGroup;

    public MainSoundManager soundMgr;

    /// <summary>
    /// True while the per-type selection panel is open, so TurnOffResultRoom knows it has to close
    /// it.
    /// </summary>
    bool window2Open;

    UnityAdsHelper unityAds;

    public Button coreMakeBtn;
    public Button armMakeBtn;
    public Button legMakeBtn;
    Image coreMakeImg;
    Image armMakeImg;
    Image legMakeImg;
    /// <summary>
    /// Original button colors saved in Start, so a button grayed out by OnClickSelecMakeParts can
    /// get its color back once its type has parts again.
    /// </summary>
    Color coreMakeCol;
    Color armMakeCol;
    Color legMakeCol;

    /// <summary>
    /// Runs on every activation, and before Start on the first one. It resets the view to the main
    /// factory camera with the result camera off, and hides the garage button and the message.
    /// </summary>
    void OnEnable()
    {
        factoryCam.enabled = true;
        factoryCamResult.enabled = false;
        factoryCamResultPos = factoryCamResult.transform.position;
        coinBoxGroup = GameObject.Find("COINBox_Group");
        soundMgr = GameObject.Find("SoundMgr").GetComponent<MainSoundManager>();
        garageGoBtn.SetActive(false);
        factoryMessage.enabled = false;
        factoryMessageBar.enabled = false;
    }

	void Start ()
    {
        // gameData must be set before InsertPartsToBox reads cleanerLevel. PartsBoxDefault must
        // come after InsertPartsToBox, because it only removes owned ids from lists that are
        // already filled.
        gameData = RobotMgr.instance.gameData;
        unityAds = FindObjectOfType<UnityAdsHelper>();
        coreMakeImg = coreMakeBtn.transform.GetComponent<Image>();
        armMakeImg = armMakeBtn.transform.GetComponent<Image>();
        legMakeImg = legMakeBtn.transform.GetComponent<Image>();
        coreMakeCol = coreMakeImg.color;
        armMakeCol = armMakeImg.color;
        legMakeCol = legMakeImg.color;
        InsertPartsToBox();
        PartsBoxDefault();
	}

    /// <summary>
    /// Fills the three boxes with every part whose unlockLevel is between 0 and cleanerLevel
    /// inclusive. The boxes are emptied first, so a second call adds no duplicates.
    /// </summary>
    public void InsertPartsToBox()
    {
        bodyBox.Clear();
        armBox.Clear();
        legBox.Clear();
        int _level = gameData.cleanerLevel;
        for(int i = 0;i < RobotMgr.instance.Bodys.Length;i++)
        {
            ItemPartsInfo _bodyPartsInfo = RobotMgr.instance.Bodys[i].GetComponent<ItemPartsInfo>();
            // With cleanerLevel 2, j takes 0, 1 and 2. A part with unlockLevel 2 is therefore
            // added exactly once, and one with unlockLevel 3 is skipped.
            for(int j = 0;j < gameData.cleanerLevel + 1;j++)
            {
                if(_bodyPartsInfo.unlockLevel == j)
                {
                    bodyBox.Add(_bodyPartsInfo);
                }
            }
        }
        for (int i = 0; i < RobotMgr.instance.Arms.Length; i++)
        {
            ItemPartsInfo _armPartsInfo = RobotMgr.instance.Arms[i].GetComponent<ItemPartsInfo>();
            for (int j = 0; j < gameData.cleanerLevel + 1; j++)
            {
                if (_armPartsInfo.unlockLevel == j)
                {
                    armBox.Add(_armPartsInfo);
                }
            }
        }
        for (int i = 0; i < RobotMgr.instance.Legs.Length; i++)
        {
            ItemPartsInfo _legPartsInfo = RobotMgr.instance.Legs[i].GetComponent<ItemPartsInfo>();
            for (int j = 0; j < gameData.cleanerLevel + 1; j++)
            {
                if (_legPartsInfo.unlockLevel == j)
                {
                    legBox.Add(_legPartsInfo);
                }
            }
        }
    }

    public void Initialize()
    {
        float _body = gameData.getBodys.Count;
        float _arm = gameData.getArms.Count;
        float _leg = gameData.getLegs.Count;
        float _total = _body + _arm + _leg;

        // When CheckBtn passes (enough gems and a type left), the first panel slides in. Otherwise
        // MessageDisplay shows the reason.
        if (CheckBtn())//버튼 활성여부 체크
        {
            if (!btnRun)
            {
                btnRun = true;
            }
            factoryUIAnim.SetTrigger("triIn");
        }
        else
        {
            MessageDisplay();
        }
        // The make prompt and the cost texts are shown on both paths.
        makeMessage.SetActive(true);
        InfoDisplay();
    }

    void InfoDisplay()
    {
        costText.text = partsMakeCost.ToString();
        costText2.text = partsMakeCost.ToString();
    }

    public bool CheckBtn()//버튼 활성화 여부
    {
        // Example: gem 60, cost 50, and a non-empty list with type CORE returns true. With gem 40,
        // or with all lists empty, it returns false.
        if(bodyBox.Count == 0 && armBox.Count == 0 && legBox.Count == 0)
        {
            makePartsType = MakePartsType.NULL;
        }

		if(RobotMgr.instance.gameData.gem >= partsMakeCost)
        {
			if(makePartsType == MakePartsType.NULL)//생성이 가능한 joint가 없으면
                return false;
            return true;
        }
        return false;
    }

    public void MessageDisplay()
    {
        // The order of the checks sets priority: an empty pool is reported before a lack of gems.
        // With no parts left and 0 gems, the pool message is the one shown, and its text differs
        // when cleanerLevel is 4.
        if (bodyBox.Count == 0 && armBox.Count == 0 && legBox.Count == 0)
        {
            makePartsType = MakePartsType.NULL;
            factoryMessage.enabled = true;
            factoryMessageBar.enabled = true;
            if(RobotMgr.instance.cleanerLevel == 4)
                factoryMessage.text = LanguageCtrl.instance.tFactoryMass2;
            else
                factoryMessage.text = LanguageCtrl.instance.tFactoryMass1;
        }
        else if (RobotMgr.instance.gameData.gem < partsMakeCost)
        {
            factoryMessage.enabled = true;
            factoryMessageBar.enabled = true;
            factoryMessage.text = LanguageCtrl.instance.tFactoryMass3;
        }
        else
        {
            factoryMessage.enabled = false;
            factoryMessageBar.enabled = false;
        }
    }

    public void OnClickMakeBtn(bool _random)
    {
        // The flag limits this unlock to the first make recorded in gameData.
        if (!RobotMgr.instance.gameData.firstProduction)//업적 - 처음으로 파츠제작
        {
            PlayGamesScript.UnlockAchievement("ACHIEVEMENT_FIRST_PRODUCTION_ID");
            RobotMgr.instance.gameData.firstProduction = true;
        }
        makeMessage.SetActive(false);
        soundMgr.FactoryMakeSound();
        if (backBtn.activeSelf)
        {
            backBtn.SetActive(false);
        }
        // This method does not compare gem with the cost itself; that comparison lives in
        // CheckBtn.
        RobotMgr.instance.gameData.gem -= partsMakeCost;
        UIDataMgr.instance.UpdateCoinDisplay();
        factoryRobotAnim.SetTrigger("triMakeParts");
        factoryCamResult.enabled = false;
        garageGoBtn.SetActive(false);
        coinBoxGroup.SetActive(false);
        // With _random, a type is drawn and the first panel leaves. Otherwise MakeParts uses
        // whatever makePartsType holds at this point.
        if (_random)
        {
            factoryUIAnim.SetTrigger("triOut");
            ChoiceParts();
        }
        MakeParts();
    }

    void ChoiceParts()
    {
        bool _run = false;
        // Draws 0, 1 or 2, since the int overload of Random.Range excludes 3, and repeats until
        // the draw names a non-empty list. At least one list must hold a part for the loop to end.
        // Example: with only armBox filled, draws of 0 or 2 are retried until a 1 comes up.
        while (!_run)
        {
            selPartsVal = Random.Range(0, 3);
            if (selPartsVal == 0 && bodyBox.Count > 0)
            {
                _run = true;
            }
            if(selPartsVal == 1 && armBox.Count > 0)
            {
                _run = true;
            }
            if(selPartsVal == 2 && legBox.Count > 0)
            {
                _run = true;
            }
        }
        if (selPartsVal == 0)
        {
            makePartsType = MakePartsType.CORE;
        }
        else if(selPartsVal == 1)
        {
            makePartsType = MakePartsType.ARM;
        }
        else
        {
            makePartsType = MakePartsType.LEG;
        }
    }

    public void OnClickSelecMakeParts()
    {
        soundMgr.ButtonSound(1);
        factoryUIAnim.SetTrigger("triOut");
        factoryUIAnim.SetTrigger("triIn2");
        window2Open = true;
        // Disabling the Button component blocks clicks on a type with no parts left, and gray
        // marks it as unavailable. Otherwise the saved color is restored, because an earlier call
        // may have grayed the button.
        if (bodyBox.Count == 0)
        {
            coreMakeBtn.enabled = false;
            coreMakeImg.color = Color.gray;
        }
        else
        {
            coreMakeBtn.enabled = true;
            coreMakeImg.color = coreMakeCol;
        }

        if (armBox.Count == 0)
        {
            armMakeBtn.enabled = false;
            armMakeImg.color = Color.gray;
        }
        else
        {
            armMakeBtn.enabled = true;
            armMakeImg.color = armMakeCol;
        }

        if (legBox.Count == 0)
        {
            legMakeBtn.enabled = false;
            legMakeImg.color = Color.gray;
        }
        else
        {
            legMakeBtn.enabled = true;
            legMakeImg.color = legMakeCol;
        }
    }

    public void OnClickPartsSelMake(string _type)
    {
        soundMgr.ButtonSound(1);
        factoryUIAnim.SetTrigger("triOut2");
        window2Open = false;
        makeMessage.SetActive(false);
        // Any string other than "core" or "arm" selects LEG.
        if (_type == "core")
        {
            makePartsType = MakePartsType.CORE;
        }
        else if (_type == "arm")
        {
            makePartsType = MakePartsType.ARM;
        }
        else
        {
            makePartsType = MakePartsType.LEG;
        }
        // No part is made here. The coroutine waits 0.5 s and then asks UnityAdsHelper for a
        // rewarded ad of type PARTSMAKE.
        StartCoroutine(IPartsSelMake());
    }

    IEnumerator IPartsSelMake()
    {
        yield return new WaitForSeconds(0.5f);
        unityAds.ShowRewardedAd(AdsType.PARTSMAKE); 
    }

    public void OnClickBack()
    {
        soundMgr.ButtonSound(1);
        // Closes the selection panel and brings the first panel back in.
        factoryUIAnim.SetTrigger("triOut2");
        window2Open = false;
        factoryUIAnim.SetTrigger("triIn");
    }

    public void PartsBoxDefault()
    {
        // The inner loops run backwards so that RemoveAt does not skip the entry that slides into
        // the removed index. Every list entry with an owned id is removed, duplicates included.
        for (int i = 0; i < gameData.getBodys.Count; i++)
        {
            for (int j = bodyBox.Count - 1; j >= 0; j--)
            {
                if (gameData.getBodys[i] == bodyBox[j].id)
                {
                    bodyBox.RemoveAt(j);
                }
            }
        }
        for (int i = 0; i < gameData.getArms.Count; i++)
        {
            for (int j = armBox.Count - 1; j >= 0; j--)
            {
                if (gameData.getArms[i] == armBox[j].id)
                {
                    armBox.RemoveAt(j);
                }
            }
        }
        for (int i = 0; i < gameData.getLegs.Count; i++)
        {
            for (int j = legBox.Count - 1; j >= 0; j--)
            {
                if (gameData.getLegs[i] == legBox[j].id)
                {
                    legBox.RemoveAt(j);
                }
            }
        }
    }

    void MakeParts()
    {
        int _val;
        // Each branch draws a random index, records the id as owned, replaces the displayed part,
        // flags the part as new, and then drops it from its list so it cannot be drawn again.
        switch (makePartsType)
        {
            case MakePartsType.CORE:
                if (bodyBox.Count > 0)
                {
                    _val = Random.Range(0, bodyBox.Count);
                    gameData.getBodys.Add(bodyBox[_val].id);
                    if (currentParts)
                    {
                        Destroy(currentParts);
                    }
                    // Body and arm parts spawn 0.5 units below madeParts, and the result camera is
                    // set 1 unit back on z from its stored base.
                    currentParts = Instantiate(bodyBox[_val].gameObject,
                                                                                    new Vector3(madeParts.transform.position.x, madeParts.transform.position.y - 0.5f, madeParts.transform.position.z),
                                                                                    madeParts.transform.rotation);
                    currentParts.GetComponent<Transform>().SetParent(madeParts.transform);
                    factoryCamResult.transform.position = new Vector3(factoryCamResultPos.x, factoryCamResultPos.y, factoryCamResultPos.z -1);

                    // Index i of the garage button array is also used to index gameData.bodyParts,
                    // so both arrays must list the parts in the same order.
                    for(int i = 0;i < GarageUIMgr.instance.bodyPartsBtn.Length;i++)
                    {
                        if(bodyBox[_val].id == GarageUIMgr.instance.bodyPartsBtn[i].id)
                        {
                            RobotMgr.instance.gameData.bodyParts[i].newGet = true;
                        }
                    }

                    bodyBox.RemoveAt(_val);
                    // When the last part of all three lists is taken, the type becomes NULL, so
                    // CheckBtn refuses further makes.
                    if (bodyBox.Count == 0 && armBox.Count == 0 && legBox.Count == 0)
                    {
                        makePartsType = MakePartsType.NULL;
                        CheckBtn();
                    }
                }
                else//해당 타입 파츠가 없으면 다른 타입에서 선택
                {
                    ChoiceParts();
                }
                break;
            case MakePartsType.ARM:
                if (armBox.Count > 0)
                {
                    _val = Random.Range(0, armBox.Count);
                    gameData.getArms.Add(armBox[_val].id);
                    if (currentParts)
                    {
                        Destroy(currentParts);
                    }
                    currentParts = Instantiate(armBox[_val].gameObject,
                                                                                    new Vector3(madeParts.transform.position.x, madeParts.transform.position.y - 0.5f, madeParts.transform.position.z),
                                                                                    madeParts.transform.rotation);
                    currentParts.GetComponent<Transform>().SetParent(madeParts.transform);
                    factoryCamResult.transform.position = new Vector3(factoryCamResultPos.x, factoryCamResultPos.y, factoryCamResultPos.z -1);

                    for (int i = 0; i < GarageUIMgr.instance.armPartsBtn.Length; i++)
                    {
                        if (armBox[_val].id == GarageUIMgr.instance.armPartsBtn[i].id)
                        {
                            RobotMgr.instance.gameData.armParts[i].newGet = true;
                        }
                    }

                    armBox.RemoveAt(_val);
                    if (bodyBox.Count == 0 && armBox.Count == 0 && legBox.Count == 0)
                    {
                        makePartsType = MakePartsType.NULL;
                        CheckBtn();
                    }
                }
                else//해당 타입 파츠가 없으면 다른 타입에서 선택
                {
                    ChoiceParts();
                }
                break;
            case MakePartsType.LEG:
                if (legBox.Count > 0)
                {
                    _val = Random.Range(0, legBox.Count);
                    gameData.getLegs.Add(legBox[_val].id);
                    if (currentParts)
                    {
                        Destroy(currentParts);
                    }
                    // Leg parts spawn at madeParts itself, and the camera returns to its stored
                    // base.
                    currentParts = Instantiate(legBox[_val].gameObject,
                                                                                    madeParts.transform.position,
                                                                                    madeParts.transform.rotation);
                    currentParts.GetComponent<Transform>().SetParent(madeParts.transform);
                    factoryCamResult.transform.position = factoryCamResultPos;

                    for (int i = 0; i < GarageUIMgr.instance.legPartsBtn.Length; i++)
                    {
                        if (legBox[_val].id == GarageUIMgr.instance.legPartsBtn[i].id)
                        {
                            RobotMgr.instance.gameData.legParts[i].newGet = true;
                        }
                    }

                    legBox.RemoveAt(_val);
                    if (bodyBox.Count == 0 && armBox.Count == 0 && legBox.Count == 0)
                    {
                        makePartsType = MakePartsType.NULL;
                        CheckBtn();
                    }
                }
                else//해당 타입 파츠가 없으면 다른 타입에서 선택
                {
                    ChoiceParts();
                }
                break;
            // No part is spawned or removed for NULL, but the achievement check and the save below
            // still run.
            case MakePartsType.NULL:
                break;
        }
        StartCoroutine(AchievementMgr());//업적 체크 코로틴 실행
        // Saving comes after the changes above, so the new owned id and its newGet flag are both
        // stored.
        GameMgr.instance.Save();
    }

    /// <summary>
    /// The ten-second wait lets the make animation finish before achievement pop-ups. The counts 12
    /// and 25 are reached or passed, since another part may come within the wait. Each flag stops
    /// a repeat unlock.
    /// </summary>
    IEnumerator AchievementMgr()
    {
        yield return new WaitForSeconds(10);
        // The master achievement needs every part in the three RobotMgr arrays. With 10 bodies, 10
        // arms and 10 legs, _getParts must be exactly 30.
        int _partsCount = RobotMgr.instance.Bodys.Length + RobotMgr.instance.Arms.Length + RobotMgr.instance.Legs.Length;
        int _getParts = gameData.getBodys.Count + gameData.getArms.Count + gameData.getLegs.Count;
        if (_getParts >= 12 && !RobotMgr.instance.gameData.partsGatherer)//업적 - 수집가, 파츠 12개 수집
        {
            PlayGamesScript.UnlockAchievement("ACHIEVEMENT_PARTS_GATHERER_ID");
            RobotMgr.instance.gameData.partsGatherer = true;
        }
        if (_getParts >= 25 && !RobotMgr.instance.gameData.partsMania)//업적 - 수집광, 파츠 25개 수집
        {
            PlayGamesScript.UnlockAchievement("ACHIEVEMENT_PARTS_MANIA_ID");
            RobotMgr.instance.gameData.partsMania = true;
        }
        if (_getParts == _partsCount && !RobotMgr.instance.gameData.partsMaster)//업적 - 수집 마스터, 파츠 모두 수집
        {
            PlayGamesScript.UnlockAchievement("ACHIEVEMENT_PARTS_MASTER_ID");
            RobotMgr.instance.gameData.partsMaster = true;
        }
    }

    public void TurnOffResultRoom()
    {
        // The selection panel closes at once, while the camera switch and the end animation wait
        // 0.5 s.
        StartCoroutine(TurnOffCamDelay());
        if(window2Open)
        {
            factoryUIAnim.SetTrigger("triOut2");
            window2Open = false;
        }
    }

    IEnumerator TurnOffCamDelay()
    {
        yield return new WaitForSeconds(0.5f);
        factoryCamResult.enabled = false;
        factoryAnim.SetTrigger("triMakeEnd");
        garageGoBtn.SetActive(false);
    }
}
