/*
 * Arena start-level button that works as one of a radio set. Start collects every BtnArenaLevel in
 * the scene and puts this one in LOCK, and RankCheck moves only the C button out of LOCK, based on
 * cleanerLevel. Clicking a button makes it ON and sets the matching ArenaMgr start level, turns
 * the others that are not LOCK to OFF, and redraws all of them.
 */
using UnityEngine;
using UnityEngine.UI;

public class BtnArenaLevel : MonoBehaviour
{
    public enum BtnState { LOCK, ON, OFF };
    public enum ArenaLevel { A, B, C };

    public ArenaLevel level;

    /// <summary>
    /// Set in code and hidden from the inspector.
    /// </summary>
    [HideInInspector]
    public BtnState state;      // lock, on, off

    private Button btn;
    private GameObject bestGroup;
    private BtnArenaLevel[] linkBtns;
    private ArenaMgr arenaMgr;
    private Text textBestWave;
    private Text textChallenge;
    public Text textCLv;

    void Start()
    {
        // Needs the child objects Group_Best, Group_Best/Val_bestRank and
        // Group_Challenge/Val_Challenge.
        bestGroup = transform.FindChild("Group_Best").GetComponent<Transform>().gameObject;
        btn = gameObject.GetComponent<Button>();
        // Includes this button itself; OnClickBtn tells it apart by comparing game objects.
        linkBtns = FindObjectsOfType<BtnArenaLevel>();
        arenaMgr = FindObjectOfType<ArenaMgr>();

        textBestWave = transform.FindChild("Group_Best/Val_bestRank").GetComponent<Text>();
        textChallenge = transform.FindChild("Group_Challenge/Val_Challenge").GetComponent<Text>();
        state = BtnState.LOCK;

        textCLv.enabled = true;    // 처음에만 넣어줘서 off는 없음

        BtnStateCheck();
        RankCheck();
    }

    /// <summary>
    /// A cleanerLevel of 1 makes C the selected start level, and a value above 1 leaves C
    /// selectable but not selected. Either case hides the level text; 0 or less leaves the state
    /// unchanged.
    /// </summary>
    public void RankCheck() // 버튼 상태 확인 + 내 랭크 확인
    {
        int clv = RobotMgr.instance.gameData.cleanerLevel;

        if (level == ArenaLevel.C)
        {
            if (clv == 1)
            {
                state = BtnState.ON;
                arenaMgr.level = ArenaMgr.StartLevel.C;
                textCLv.enabled = false;
            }
            else if (clv > 1)
            {
                state = BtnState.OFF;
                textCLv.enabled = false;
            }
        }

        BtnStateCheck();
    }

    /// <summary>
    /// LOCK is not clickable and hides the best info. ON is already chosen, so it is not clickable
    /// but shows the info. OFF is clickable and shows the info.
    /// </summary>
    private void BtnStateCheck()
    {    

        switch (state)
        {
            case BtnState.LOCK:
                btn.enabled = false;
                bestGroup.SetActive(false);
                break;

            case BtnState.ON:
                btn.enabled = false;
                bestGroup.SetActive(true);
                break;

            case BtnState.OFF:
                btn.enabled = true;
                bestGroup.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Each button, this one included, is redrawn right after its state is set.
    /// </summary>
    public void OnClickBtn()
    {
        for (int i = 0; i < linkBtns.Length; i++)
        {
            if (linkBtns[i].gameObject == gameObject)
            {
                state = BtnState.ON;
                if (level == ArenaLevel.C)
                {
                    arenaMgr.level = ArenaMgr.StartLevel.C;
                }
                if (level == ArenaLevel.B)
                {
                    arenaMgr.level = ArenaMgr.StartLevel.B;
                }
                if (level == ArenaLevel.A)
                {
                    arenaMgr.level = ArenaMgr.StartLevel.A;
                }
            }
            else
            {
                if (linkBtns[i].state != BtnState.LOCK)  // lock이 아니라면 off로.
                {
                    linkBtns[i].state = BtnState.OFF;
                }
            }

            linkBtns[i].BtnStateCheck();
        }
    }

    public void DisplayInfo(int valBest, int valChllange)
    {
        textBestWave.text = valBest.ToString();
        textChallenge.text = valChllange.ToString();
    }
}
