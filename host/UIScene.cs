// The additive "UI" scene that StageMgr loads on every battle: the result screen. StageMgr.Start finds its texts, titles
// and groups by name (all active at that moment) and the result Animator by the tag RESULT.
using UnityEngine;
using UnityEngine.UI;

public static class UIScene
{
    public static void Build()
    {
        GameObject result = Make.Obj("UI_Result", null, "RESULT");
        // The screen shows from StageMgr's triResultIn on; until then its buttons are out of reach.
        BattleParts.Window(result, result.AddComponent<Animator>(), "triResultIn", null);

        GameObject titles = BattleParts.Child(result, "ResultTitles", Vector3.zero);
        Title(titles, "ResultTitle_EscapeSucess", "ESCAPE SUCCESS");
        Title(titles, "ResultTitle_Fail", "MISSION FAILED");
        Title(titles, "ResultTitle_Complet", "MISSION COMPLETE");
        Title(titles, "ResultTitle_ArenaClear", "ARENA CLEAR");
        Title(titles, "ResultTitle_ArenaEnd", "ARENA END");

        GameObject glistium = BattleParts.Child(result, "Group_Glistium", Vector3.zero);
        BattleParts.Label(glistium, "Text_GlistiumVal");
        BattleParts.Label(glistium, "Text_caculRatio");
        BattleParts.Label(glistium, "Text_CoinVal");
        BattleParts.Label(glistium, "Text_GemVal");

        GameObject reward = BattleParts.Child(result, "RewardSet", Vector3.zero);
        BattleParts.Label(reward, "Text_RewardVal");

        GameObject arenaCoin = BattleParts.Child(result, "Group_ArenaCoin", Vector3.zero);
        BattleParts.Label(arenaCoin, "Text_ArenaCoinVal");
        GameObject prizeGem = BattleParts.Child(result, "Group_PrizeGem", Vector3.zero);
        BattleParts.Label(prizeGem, "Text_PrizeGemVal");

        GameObject total = BattleParts.Child(result, "Group_Total", Vector3.zero);
        BattleParts.Label(total, "Text_haveCoinVal");
        BattleParts.Label(total, "Text_plusCoinVal");
        BattleParts.Label(total, "Text_TotalGemVal");
        BattleParts.Label(total, "Text_plusGemVal");

        GameObject ratioUp = BattleParts.Child(result, "ratioUpSet", Vector3.zero);
        // The rewarded ads: a higher ratio after a clear, the glistium's worth back after a failure.
        BattleParts.Btn(ratioUp, "Btn_RatioUp").onClick.AddListener(() => BattleUIMgr.instance.CalculationRatioUp());
        GameObject recovery = BattleParts.Child(result, "recoverySet", Vector3.zero);
        BattleParts.Btn(recovery, "Btn_Recovery").onClick.AddListener(() => BattleUIMgr.instance.ResourceRecovery());

        // RETURN: back to "Start" with the result's coins and gems banked and saved, as the back key does (GameMgr).
        Button rtb = BattleParts.Btn(result, "Btn_RTB");
        rtb.onClick.AddListener(() => BattleUIMgr.instance.OnClickQuit());
        rtb.onClick.AddListener(() => BattleUIMgr.instance.DataReset());
        rtb.onClick.AddListener(() => BattleUIMgr.instance.StageEnd());
        // RESTART: the stage again, for a battery on the free plan, as a battle start.
        BattleParts.Btn(result, "Btn_Restart").onClick.AddListener(() => BattleUIMgr.instance.OnClickRestart(1));
    }

    static void Title(GameObject parent, string name, string text)
    {
        GameObject go = BattleParts.Child(parent, name, Vector3.zero);
        BattleParts.Label(go, name + "_Text", text);
    }
}
