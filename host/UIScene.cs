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

        // The labels the stage's LanguageCtrl writes (the stage is built first) sit by what they name.
        LanguageCtrl language = Object.FindObjectOfType<LanguageCtrl>();
        GameObject glistium = BattleParts.Child(result, "Group_Glistium", Vector3.zero);
        BattleParts.Label(glistium, "Text_GlistiumVal");
        BattleParts.Label(glistium, "Text_caculRatio");
        BattleParts.Label(glistium, "Text_CoinVal");
        BattleParts.Label(glistium, "Text_GemVal");
        Make.Texts(language, glistium, "getGlistium", "settlRate", "settlCoin", "getGem");

        GameObject reward = BattleParts.Child(result, "RewardSet", Vector3.zero);
        BattleParts.Label(reward, "Text_RewardVal");
        Make.Texts(language, reward, "misReward");

        GameObject arenaCoin = BattleParts.Child(result, "Group_ArenaCoin", Vector3.zero);
        BattleParts.Label(arenaCoin, "Text_ArenaCoinVal");
        Make.Texts(language, arenaCoin, "getCoin");
        GameObject prizeGem = BattleParts.Child(result, "Group_PrizeGem", Vector3.zero);
        BattleParts.Label(prizeGem, "Text_PrizeGemVal");
        Make.Texts(language, prizeGem, "rewardGem");

        GameObject total = BattleParts.Child(result, "Group_Total", Vector3.zero);
        BattleParts.Label(total, "Text_haveCoinVal");
        BattleParts.Label(total, "Text_plusCoinVal");
        BattleParts.Label(total, "Text_TotalGemVal");
        BattleParts.Label(total, "Text_plusGemVal");
        Make.Texts(language, total, "totResult", "holdCoin", "holdGem");

        GameObject ratioUp = BattleParts.Child(result, "ratioUpSet", Vector3.zero);
        // The rewarded ads: a higher ratio after a clear, the glistium's worth back after a failure.
        Button ratioUpBtn = BattleParts.Btn(ratioUp, "Btn_RatioUp");
        ratioUpBtn.onClick.AddListener(() => BattleUIMgr.instance.CalculationRatioUp());
        Make.Texts(language, ratioUp, "messCoinUp");
        Make.Texts(language, ratioUpBtn.gameObject, "btnRateUp");
        GameObject recovery = BattleParts.Child(result, "recoverySet", Vector3.zero);
        Button recoveryBtn = BattleParts.Btn(recovery, "Btn_Recovery");
        recoveryBtn.onClick.AddListener(() => BattleUIMgr.instance.ResourceRecovery());
        Make.Texts(language, recovery, "messRecover");
        Make.Texts(language, recoveryBtn.gameObject, "btnRecover");

        // RETURN: back to "Start" with the result's coins and gems banked and saved, as the back key does (GameMgr).
        Button rtb = BattleParts.Btn(result, "Btn_RTB");
        rtb.onClick.AddListener(() => BattleUIMgr.instance.OnClickQuit());
        rtb.onClick.AddListener(() => BattleUIMgr.instance.DataReset());
        rtb.onClick.AddListener(() => BattleUIMgr.instance.StageEnd());
        Make.Texts(language, rtb.gameObject, "btnRTB");
        // RESTART: the stage again, for a battery on the free plan, as a battle start.
        Button restart = BattleParts.Btn(result, "Btn_Restart");
        restart.onClick.AddListener(() => BattleUIMgr.instance.OnClickRestart(1));
        Make.Texts(language, restart.gameObject, "btnRestart");
    }

    static void Title(GameObject parent, string name, string text)
    {
        GameObject go = BattleParts.Child(parent, name, Vector3.zero);
        BattleParts.Label(go, name + "_Text", text);
    }
}
