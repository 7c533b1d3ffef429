/*
 * Runs the shop for battery, coin and gem offers. Each OnClick handler records the chosen offer in
 * buyItem and then does one of three things: it shows a rewarded ad for index 0, it opens a
 * confirmation window, or it opens a coin-lack window when a coin-priced offer can't be afforded.
 * ApplyBuyItem runs on confirmation and dispatches on buyItem, either to a coin-priced purchase
 * handled here or to IAPManager. Every grant method updates RobotMgr.instance.gameData, refreshes
 * a UIDataMgr display, shows the completion panel through TitleUIMgr, fires an info-bar trigger
 * and saves. A polling coroutine ends the one-day battery state when its UTC end time passes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
public class ItemBuyMgr : MonoBehaviour {
    /// <summary>
    /// Holds the offer the player last picked. The OnClick handlers set it before any window opens,
    /// and ApplyBuyItem and CloseCoinLackWindow read it afterwards.
    /// </summary>
    public enum BuyItem {
        BatteryFull, BatteryOneDay, BatteryUnlimited, CoinOne, CoinTwo, CoinThree, GemOne, GemTwo, GemThree
    }
    /// <summary>
    /// These are the amounts granted by the three coin and three gem offers. Start writes each into
    /// its label with a plus sign, so plusCoin1 = 50 shows "+50".
    /// </summary>
    public int plusCoin1;
    public Text plusCoin1Text;
    public int plusCoin2;
    public Text plusCoin2Text;
    public int plusCoin3;
    public Text plusCoin3Text;
    public int plusGem1;
    public Text plusGem1Text;
    public int plusGem2;
    public Text plusGem2Text;
    public int plusGem3;
    public Text plusGem3Text;
    public Animator buyQuestionAnim;
    public Animator infoBarAnim;
    public Animator coinLackAnim;
    public Animator gemLackAnim;
    TitleUIMgr titleUIMgr;
    public BuyItem buyItem;
    public Image battery1;
    public Image battery2;
    public Image battery3;
    public Image coinImg1;
    public Image coinImg2;
    public Image coinImg3;
    public Image gemImg1;
    public Image gemImg2;
    public Image gemImg3;
    /// <summary>
    /// These are the coin prices of the one-day battery and the second and third gem offers. The
    /// click handlers compare gameData.coin against them, and the purchase methods subtract them.
    /// </summary>
    public int batteryOneDayCoin;
    public Text batteryOneDayCoinText;
    public int gemTwoPayCoin;
    public Text gemTwoPayCoinText;
    public int gemThreePayCoin;
    public Text gemThreePayCoinText;
    WorldMapMgr worldMapMgr;
    public UnityAdsHelper unityAds;
    MainSoundManager soundMgr;
    WorldMapBtnCtrl factoryBtn;
    void Start()
    {
        // titleUIMgr must be cached before the check coroutine starts. The coroutine's first pass
        // runs immediately, and if the state is not ONEDAY it calls titleUIMgr.BatteryStateDisplay
        // at once.
        titleUIMgr = transform.GetComponent<TitleUIMgr>();
        StartCoroutine(BatteryOneDayCheck());
        batteryOneDayCoinText.text = batteryOneDayCoin.ToString();
        soundMgr = GameObject.Find("SoundMgr").GetComponent<MainSoundManager>();
        gemTwoPayCoinText.text = gemTwoPayCoin.ToString();
        gemThreePayCoinText.text = gemThreePayCoin.ToString();
        plusCoin1Text.text = "+" + plusCoin1.ToString();
        plusCoin2Text.text = "+" + plusCoin2.ToString();
        plusCoin3Text.text = "+" + plusCoin3.ToString();
        plusGem1Text.text = "+" + plusGem1.ToString();
        plusGem2Text.text = "+" + plusGem2.ToString();
        plusGem3Text.text = "+" + plusGem3.ToString();
        worldMapMgr = transform.GetComponent<WorldMapMgr>();
        unityAds = FindObjectOfType<UnityAdsHelper>();
        factoryBtn = GameObject.Find("Btn_Factory").GetComponent<WorldMapBtnCtrl>();
    }
    /// <summary>
    /// Index 0 is the ad offer, 1 the second offer and any other value the third. The ad path only
    /// records the choice, because the grant is done by CoinBuyFree; the other paths wait for
    /// ApplyBuyItem.
    /// </summary>
    public void OnClickCoinBuy(int idx)
    {
        soundMgr.ButtonSound(1);
        if(idx == 0)
        {
            unityAds.ShowRewardedAd(AdsType.COIN);
            buyItem = BuyItem.CoinOne;
        }
        else if(idx == 1)
        {
            buyItem = BuyItem.CoinTwo;
            buyQuestionAnim.SetTrigger("triIn");
        }
        else
        {
            buyItem = BuyItem.CoinThree;
            buyQuestionAnim.SetTrigger("triIn");
        }
    }
    public void OnClickGemBuy(int idx)
    {
        soundMgr.ButtonSound(1);
        if(idx == 0)
        {
            unityAds.ShowRewardedAd(AdsType.GEM);
            buyItem = BuyItem.GemOne;
        }
        else if(idx == 1)
        {
            buyItem = BuyItem.GemTwo;
            // Example: with gemTwoPayCoin 100 and 80 coins, the coin-lack window opens instead;
            // with exactly 100 coins the question opens, since the test is >=.
            if(RobotMgr.instance.gameData.coin >= gemTwoPayCoin)
            {
                buyQuestionAnim.SetTrigger("triIn");
            }
            else
            {
                coinLackAnim.SetTrigger("triIn");
            }
        }
        else
        {
            buyItem = BuyItem.GemThree;
            if(RobotMgr.instance.gameData.coin >= gemThreePayCoin)
            {
                buyQuestionAnim.SetTrigger("triIn");
            }
            else
            {
                coinLackAnim.SetTrigger("triIn");
            }
        }
    }
    public void OnClickBatteryBuy(int idx)
    {
        soundMgr.ButtonSound(1);
        if(idx == 0)
        {
            unityAds.ShowRewardedAd(AdsType.BATTERY);
            buyItem = BuyItem.BatteryFull;
        }
        else if(idx == 1)
        {
            buyItem = BuyItem.BatteryOneDay;
            if (RobotMgr.instance.gameData.coin >= batteryOneDayCoin)
            {
                buyQuestionAnim.SetTrigger("triIn");
            }
            else
            {
                coinLackAnim.SetTrigger("triIn");
            }
        }
        else
        {
            buyItem = BuyItem.BatteryUnlimited;
            buyQuestionAnim.SetTrigger("triIn");
        }
    }
    /// <summary>
    /// Setting boolOut drives the close transition. ChangeBool clears it 0.1 seconds later so that
    /// the next close can set it again.
    /// </summary>
    public void CloseQuestionWindow()
    {
        soundMgr.ButtonSound(1);
        buyQuestionAnim.SetBool("boolOut", true);

        StartCoroutine(ChangeBool());
    }
    public void CloseCoinLackWindow()
    {
        // Coin-priced offers close the coin-lack window, and CoinTwo and CoinThree close the
        // gem-lack one. For any other buyItem neither window is touched, but the reset still runs.
        if(buyItem == BuyItem.BatteryOneDay ||
            buyItem == BuyItem.BatteryUnlimited ||
            buyItem == BuyItem.GemTwo ||
            buyItem == BuyItem.GemThree)
        {
            coinLackAnim.SetBool("boolOut", true);
        }
        else if(buyItem == BuyItem.CoinTwo ||
            buyItem == BuyItem.CoinThree)
        {
            gemLackAnim.SetBool("boolOut", true);
        }
        StartCoroutine(ChangeBool());
    }
    /// <summary>
    /// Clears boolOut on all three animators whichever one was set, so one reset serves both close
    /// methods.
    /// </summary>
    IEnumerator ChangeBool()
    {
        yield return new WaitForSeconds(0.1f);
        buyQuestionAnim.SetBool("boolOut", false);
        coinLackAnim.SetBool("boolOut", false);
        gemLackAnim.SetBool("boolOut", false);
    }
    /// <summary>
    /// Only one branch can match because buyItem holds a single value. The ad offers (CoinOne,
    /// GemOne, BatteryFull) match none, so confirming them only plays the sound.
    /// </summary>
    public void ApplyBuyItem()
    {
        MainSoundManager.instance.BuyItemSound();
        if(buyItem == BuyItem.BatteryOneDay)
        {
            BatteryOneDay();
        }
        if(buyItem == BuyItem.BatteryUnlimited)
        {
            IAPManager.instance.BuyBattery();
        }
        if(buyItem == BuyItem.CoinTwo)
        {
            IAPManager.instance.BuyCoin1();
        }
        if(buyItem == BuyItem.CoinThree)
        {
            IAPManager.instance.BuyCoin2();
        }
        if(buyItem == BuyItem.GemTwo)
        {
            GemBuyTwo();
        }
        if(buyItem == BuyItem.GemThree)
        {
            GemBuyThree();
        }
    }
    /// <summary>
    /// Grants the ad coin offer: it adds plusCoin1, hides the free button and sets adsCoinTime
    /// three minutes ahead of UTC now.
    /// </summary>
    public void CoinBuyFree()
    {
        titleUIMgr.ClosePlusWindow();
        titleUIMgr.BuyComplet(plusCoin1);
        titleUIMgr.buyCompletImage.sprite = coinImg1.sprite;
        RobotMgr.instance.gameData.coin += plusCoin1;
        UIDataMgr.instance.UpdateCoinDisplay();
        RobotMgr.instance.gameData.adsCoinTime = DateTime.UtcNow.AddMinutes(3);
        titleUIMgr.coinFreeBtn.SetActive(false);
        // The countdown runs as a coroutine on this component, so it stops if this object is
        // deactivated.
        StartCoroutine(worldMapMgr.CountDownCoinAds());
        infoBarAnim.SetTrigger("triCoinPlus");
        GameMgr.instance.Save();
    }

    /// <summary>
    /// _type 1 grants plusCoin2 and shows coinImg2; every other value grants plusCoin3 and shows
    /// coinImg3.
    /// </summary>
    public void CoinBuyPremium(int _type)
    {        
        int inCash=0;

        if (_type == 1)
            inCash = plusCoin2;
        else
            inCash = plusCoin3;

                
        // Closes the confirmation window as well as the plus window. Example: _type 2 with
        // plusCoin3 = 1200 adds and shows 1200 coins.
        CloseQuestionWindow();
        titleUIMgr.ClosePlusWindow();
        titleUIMgr.BuyComplet(inCash);
        titleUIMgr.buyCompletImage.sprite = _type == 1 ? coinImg2.sprite : coinImg3.sprite;
        RobotMgr.instance.gameData.coin += inCash;
        UIDataMgr.instance.UpdateCoinDisplay();
        infoBarAnim.SetTrigger("triCoinPlus");
        GameMgr.instance.Save();
    }

    /// <summary>
    /// Gem counterpart of CoinBuyFree, with its own adsGemTime timer; it also re-initialises the
    /// factory button found in Start.
    /// </summary>
    public void GemBuyFree()
    {
        titleUIMgr.ClosePlusWindow();
        titleUIMgr.BuyComplet(plusGem1);
        titleUIMgr.buyCompletImage.sprite = gemImg1.sprite;
        RobotMgr.instance.gameData.gem += plusGem1;
        UIDataMgr.instance.UpdateCoinDisplay();
        RobotMgr.instance.gameData.adsGemTime = DateTime.UtcNow.AddMinutes(3);
        titleUIMgr.gemFreeBtn.SetActive(false);
        StartCoroutine(worldMapMgr.CountDownGemAds());
        infoBarAnim.SetTrigger("triGemPlus");
        factoryBtn.Initialize();
        GameMgr.instance.Save();
    }
    void GemBuyTwo()
    {
        // The price is taken first, relying on the check OnClickGemBuy made before the question
        // opened. Example: 250 coins, gemTwoPayCoin 100 and plusGem2 5 leave 150 coins and 5 more
        // gems.
        RobotMgr.instance.gameData.coin -= gemTwoPayCoin;
        CloseQuestionWindow();
        titleUIMgr.ClosePlusWindow();
        titleUIMgr.BuyComplet(plusGem2);
        titleUIMgr.buyCompletImage.sprite = gemImg2.sprite;
        RobotMgr.instance.gameData.gem += plusGem2;
        UIDataMgr.instance.UpdateCoinDisplay();
        infoBarAnim.SetTrigger("triGemPlus");
        GameMgr.instance.Save();
    }
    void GemBuyThree()
    {
        RobotMgr.instance.gameData.coin -= gemThreePayCoin;
        CloseQuestionWindow();
        titleUIMgr.ClosePlusWindow();
        titleUIMgr.BuyComplet(plusGem3);
        titleUIMgr.buyCompletImage.sprite = gemImg3.sprite;
        RobotMgr.instance.gameData.gem += plusGem3;
        UIDataMgr.instance.UpdateCoinDisplay();
        infoBarAnim.SetTrigger("triGemPlus");
        GameMgr.instance.Save();
    }
    public void BatteryFull()
    {
        titleUIMgr.ClosePlusWindow();
        titleUIMgr.BuyComplet();
        titleUIMgr.buyCompletImage.sprite = battery1.sprite;
        titleUIMgr.BatteryStateDisplay();
        RobotMgr.instance.gameData.battery = RobotMgr.instance.maxBattery;
        UIDataMgr.instance.UpdateBatteryDisplay();
        worldMapMgr.SpeechBubleOnOff(WorldMapMgr.SpeechBubleType.CountDown, false);
        infoBarAnim.SetTrigger("triBatteryFull");
        GameMgr.instance.Save();
    }
    void BatteryOneDay()
    {
        // The state is set first so that the display updates and the coroutine started below see
        // ONEDAY; started under any other state, the loop wouldn't run.
        RobotMgr.instance.gameData.batteryState = GameMgr.BatteryState.ONEDAY;
        RobotMgr.instance.gameData.coin -= batteryOneDayCoin;
        UIDataMgr.instance.UpdateBatteryDisplay();
        UIDataMgr.instance.UpdateCoinDisplay();
        CloseQuestionWindow();
        titleUIMgr.ClosePlusWindow();
        titleUIMgr.BuyComplet();
        titleUIMgr.BatteryStateDisplay();
        titleUIMgr.buyCompletImage.sprite = battery2.sprite;
        // Expiry is one day from now in UTC, matching the UtcNow comparison in BatteryOneDayCheck.
        RobotMgr.instance.gameData.oneDayEndTime = DateTime.UtcNow.AddDays(1);
        worldMapMgr.SpeechBubleOnOff(WorldMapMgr.SpeechBubleType.CountDown, true);
        StartCoroutine(BatteryOneDayCheck());
        infoBarAnim.SetTrigger("triOneDay");
        GameMgr.instance.Save();
    }
    public void BatteryPremium()
    {
        // Leaving ONEDAY also makes any running BatteryOneDayCheck exit its loop at its next poll.
        RobotMgr.instance.gameData.batteryState = GameMgr.BatteryState.PREMIUM;
        UIDataMgr.instance.UpdateBatteryDisplay();
        CloseQuestionWindow();
        titleUIMgr.ClosePlusWindow();
        titleUIMgr.BuyComplet();
        titleUIMgr.BatteryStateDisplay();
        titleUIMgr.buyCompletImage.sprite = battery3.sprite;
        infoBarAnim.SetTrigger("triUnlimited");
        worldMapMgr.SpeechBubleOnOff(WorldMapMgr.SpeechBubleType.CountDown, false);
        GameMgr.instance.Save();
    }
    /// <summary>
    /// Polls every 5 seconds while the state is ONEDAY and sets it to FREE once UtcNow passes
    /// oneDayEndTime. The loop ends at the following check, 5 seconds later, and then the displays
    /// refresh and the full-battery trigger fires.
    /// </summary>
    public IEnumerator BatteryOneDayCheck()
    {
        while(RobotMgr.instance.gameData.batteryState == GameMgr.BatteryState.ONEDAY)
        {
            if (DateTime.UtcNow > RobotMgr.instance.gameData.oneDayEndTime)
            {
                RobotMgr.instance.gameData.batteryState = GameMgr.BatteryState.FREE;
            }
            yield return new WaitForSeconds(5f);
        }
        titleUIMgr.BatteryStateDisplay();
        UIDataMgr.instance.UpdateBatteryDisplay();
        infoBarAnim.SetTrigger("triBatteryFull");
    }
}
