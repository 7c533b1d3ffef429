/*
 * World-map spot button. A click writes the spot id, its reward and its stage record into GameMgr,
 * then opens the briefing room, closes the map option button and switches the title state to
 * BRIFROOM.
 */
using UnityEngine;
using UnityEngine.UI;

public class BtnSpotPoint : MonoBehaviour
{
    public int id;
    
    public Image mainEmblemOn;
    public Image mainEmblemOff;
    public Image wing;

    public Image star1On;
    public Image star1Off;
    public Image star2On;
    public Image star2Off;
    public Image star3On;
    public Image star3Off;

    public Image spotFloor;

    private Button myselfButton;

    private TitleUIMgr titleUIMgr;
    private BriefingRoomCtrl briefCtrl;
    private WorldMapMgr worldMapMgr;

    private MainSoundManager soundMgr;

    void Start()
    {
        // BriefingRoomCtrl and WorldMapMgr must sit on the same object as the TitleUIMgr, and a
        // SoundMgr object must exist.
        titleUIMgr = GameObject.Find("TitleUIManager").GetComponent<TitleUIMgr>();
        briefCtrl = titleUIMgr.transform.GetComponent<BriefingRoomCtrl>();
        worldMapMgr = titleUIMgr.transform.GetComponent<WorldMapMgr>();
        soundMgr = GameObject.Find("SoundMgr").GetComponent<MainSoundManager>();
    }

    public void OnClickBtn()
    {
        titleUIMgr.OnClickSpotBtn(id);
        // These GameMgr values must be set before EnterBriefRoom, which reads the reward as its
        // base. id indexes stages directly, so it must be within that list.
        GameMgr.instance.currentSpotId = id;
        GameMgr.instance.currentStageReward = GameMgr.instance.stages[id].stageReward;
        GameMgr.instance.currStage = GameMgr.instance.stages[id];

        soundMgr.ButtonSound(1);
        briefCtrl.EnterBriefRoom();
        worldMapMgr.CloseOptionBtn();
        
        GameMgr.instance.TimeReflash();
        TitleUIMgr.Instance.titleState = TitleUIMgr.TitleState.BRIFROOM;
    }
}
