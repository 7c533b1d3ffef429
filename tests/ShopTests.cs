using System;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class ShopTests : GameTest
{
    static ShopMgr Shop => ShopMgr.instance;
    static ItemBuyMgr Plus => GameObject.Find("TitleUIManager").GetComponent<ItemBuyMgr>();

    [Fact]
    public void TheShopSellsAnUnlockedItemForCoinsAndMarksItSoldOut()
    {
        ToMap();
        Data.coin = 300;
        Run("call TitleUIManager TitleUIMgr.OnClickShopBtn");
        Run("wait 1");
        Run("call Shop_MainBtns ShopMainBtnCtrl.OnClickBtn 1");
        Run("call Btn_ShopGasTank BtnShopLeftMenu.OnClickBtn");
        Run("call Shop_GasTank_1 ShopItemBtnCtrl.OnClickBtn");
        Assert.Contains("Shop_InfoName: Tank Light", Run("show"));
        Assert.True(Shop.buyBtn.activeSelf);

        Run("call ShopUIManager ShopMgr.OnClickBuyBtn");
        Assert.Equal(50, Data.coin);
        Assert.Contains(1, Data.getGasTanks);
        Assert.True(Data.gasTankData[1].newGet);
        Assert.True(Get<ShopItemBtnCtrl>("Shop_GasTank_1").soldOut);
        Assert.False(Shop.buyBtn.activeSelf);
        Assert.Contains("Shop_Coin: 50", Run("show"));

        Data.coin = 5000;
        Run("call Btn_ShopDrone BtnShopLeftMenu.OnClickBtn");
        Run("call Shop_Drone_1 ShopItemBtnCtrl.OnClickBtn");
        Assert.True(Shop.lockImg.enabled);
        Assert.False(Shop.buyBtn.activeSelf);
        Assert.False(Shop.buyBtnOff.activeSelf);

        Data.coin = 99;
        Run("call Shop_MainBtns ShopMainBtnCtrl.OnClickBtn 2");
        Run("call Shop_Repair ShopItemBtnCtrl.OnClickBtn");
        Assert.False(Shop.buyBtn.activeSelf);
        Assert.True(Shop.buyBtnOff.activeSelf);
        Data.coin = 100;
        Run("call Shop_Repair ShopItemBtnCtrl.OnClickBtn");
        Assert.True(Shop.buyBtn.activeSelf);
        Run("call ShopUIManager ShopMgr.OnClickBuyBtn");
        Assert.Equal(2, Data.getRepairCount);
        Assert.Equal(0, Data.coin);
        Assert.False(Get<ShopItemBtnCtrl>("Shop_Repair").soldOut);
        Assert.Contains("Shop_Holding: 2", Run("show"));

        Restart();
        Assert.Contains(1, Data.getGasTanks);
        Assert.Equal(2, Data.getRepairCount);
        Assert.Equal(0, Data.coin);
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void ThePlusWindowsTradeCoinsForGemsAndSellTheOneDayPass()
    {
        ToMap();
        Data.coin = 1100;
        Run("call TitleUIManager TitleUIMgr.OnClickGemBuy");
        Run("call TitleUIManager ItemBuyMgr.OnClickGemBuy 1");
        Assert.True(Triggered(Plus.buyQuestionAnim, "triIn"));
        Run("call TitleUIManager ItemBuyMgr.ApplyBuyItem");
        Assert.Equal(600, Data.coin);
        Assert.Equal(50, Data.gem);

        Run("call TitleUIManager TitleUIMgr.OnClickGemBuy");
        Run("call TitleUIManager ItemBuyMgr.OnClickGemBuy 2");
        Assert.True(Triggered(Plus.coinLackAnim, "triIn"));

        Run("call TitleUIManager TitleUIMgr.OnClickBatteryBuy");
        Run("call TitleUIManager ItemBuyMgr.OnClickBatteryBuy 1");
        Run("call TitleUIManager ItemBuyMgr.ApplyBuyItem");
        Assert.Equal(100, Data.coin);
        Assert.Equal(GameMgr.BatteryState.ONEDAY, Data.batteryState);
        Assert.InRange(Data.oneDayEndTime, DateTime.UtcNow.AddHours(23.9), DateTime.UtcNow.AddHours(24));

        Run("wait 6");
        Assert.Equal(GameMgr.BatteryState.ONEDAY, Data.batteryState);
        Data.oneDayEndTime = DateTime.UtcNow.AddSeconds(-1);
        Run("wait 6");
        Assert.Equal(GameMgr.BatteryState.FREE, Data.batteryState);
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void ARealMoneyBuyGrantsNothingUntilTheStoreSaysPaid()
    {
        ToMap();
        Run("call TitleUIManager TitleUIMgr.OnClickCoinBuy");
        Run("call TitleUIManager ItemBuyMgr.OnClickCoinBuy 1");
        Run("call TitleUIManager ItemBuyMgr.ApplyBuyItem");
        Assert.Equal(0, Data.coin);
        Assert.Contains("store: the purchase of coin pack 1 was not paid", Log);

        Run("call TitleUIManager TitleUIMgr.OnClickBatteryBuy");
        Run("call TitleUIManager ItemBuyMgr.OnClickBatteryBuy 2");
        Run("call TitleUIManager ItemBuyMgr.ApplyBuyItem");
        Assert.Equal(GameMgr.BatteryState.FREE, Data.batteryState);

        try
        {
            IAPManager.instance.paid = true;
            Run("call TitleUIManager TitleUIMgr.OnClickCoinBuy");
            Run("call TitleUIManager ItemBuyMgr.OnClickCoinBuy 1");
            Run("call TitleUIManager ItemBuyMgr.ApplyBuyItem");
            Assert.Equal(1000, Data.coin);
        }
        finally
        {
            IAPManager.instance.paid = false;
        }
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void ACoinAdPaysAndStartsTheCooldownAFailedOrMissingAdPaysNothing()
    {
        ToMap();
        TitleUIMgr title = TitleUIMgr.Instance;
        Assert.True(title.coinFreeBtn.activeSelf);

        EngineHost.AdsResult = ShowResult.Failed;
        Run("call TitleUIManager TitleUIMgr.OnClickCoinBuy");
        Run("call TitleUIManager ItemBuyMgr.OnClickCoinBuy 0");
        EngineHost.AdsResult = ShowResult.Finished;
        EngineHost.AdsReady = false;
        Run("call TitleUIManager ItemBuyMgr.OnClickCoinBuy 0");
        Assert.Equal(0, Data.coin);
        Assert.True(title.coinFreeBtn.activeSelf);
        Assert.True(Triggered(Get<Animator>("Image_adsMessage"), "triOpen"));

        EngineHost.AdsReady = true;
        Run("call TitleUIManager ItemBuyMgr.OnClickCoinBuy 0");
        Assert.Equal(100, Data.coin);
        Assert.InRange(Data.adsCoinTime, DateTime.UtcNow.AddMinutes(2.9), DateTime.UtcNow.AddMinutes(3));
        Assert.False(title.coinFreeBtn.activeSelf);
        Assert.True(title.gemFreeBtn.activeSelf);

        EngineHost.AdsResult = ShowResult.Skipped;
        Run("call TitleUIManager TitleUIMgr.OnClickGemBuy");
        Run("call TitleUIManager ItemBuyMgr.OnClickGemBuy 0");
        Assert.Equal(10, Data.gem);
        Assert.False(title.gemFreeBtn.activeSelf);

        EngineHost.AdsResult = ShowResult.Finished;
        Data.battery = 2;
        Run("call TitleUIManager TitleUIMgr.OnClickBatteryBuy");
        Run("call TitleUIManager ItemBuyMgr.OnClickBatteryBuy 0");
        Assert.Equal(7, Data.battery);

        Restart();
        title = TitleUIMgr.Instance;
        Assert.False(title.coinFreeBtn.activeSelf);
        Data.adsCoinTime = DateTime.UtcNow.AddSeconds(-1);
        Run("call TitleUIManager TitleUIMgr.AdsCountDownCheck");
        Assert.True(title.coinFreeBtn.activeSelf);
        Assert.False(title.gemFreeBtn.activeSelf);
        Assert.DoesNotContain("Exception", Log);
    }
}
