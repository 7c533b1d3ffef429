/*
 * Exercises the shop and the plus windows on the map: coin purchases, locked and unaffordable
 * items, coin-for-gem trades, the one-day battery pass, real-money buys gated on IAPManager.paid,
 * and reward ads driven by EngineHost.AdsResult and AdsReady. Each test starts from ToMap and ends
 * by checking the log for exceptions. Some tests restart and check what the save kept.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class ShopTests : MenuTest
{
    static ShopMgr Shop => ShopMgr.instance;

    [Fact]
    public void TheShopSellsAnUnlockedItemForCoinsAndMarksItSoldOut()
    {
        ToMap();
        Data.coin = 300;
        Run("press Btn_Shop");
        Run("wait 1");
        Refused("Btn_ShopWeapon");
        Refused("Shop_Repair");
        Run("press Btn_ShopOption");
        Run("press Btn_ShopGasTank");
        Run("press Shop_GasTank_1");
        Assert.Contains("Shop_InfoName: Tank Light", Run("show"));
        Assert.True(Shop.buyBtn.activeSelf);

        // Tank Light costs 250 here, so 300 coins fall to 50. Once bought it is marked new and
        // sold out, and a second buy is refused without touching the coins.
        Run("press Btn_Buy");
        Assert.Equal(50, Data.coin);
        Assert.Contains(1, Data.getGasTanks);
        Assert.True(Data.gasTankData[1].newGet);
        Assert.True(Get<ShopItemBtnCtrl>("Shop_GasTank_1").soldOut);
        Refused("Btn_Buy");
        Assert.Equal(50, Data.coin);
        Assert.Contains("Shop_Coin: 50", Run("show"));

        Data.coin = 5000;
        Run("press Btn_ShopDrone");
        Run("press Shop_Drone_1");
        // Drone 1 is locked: the lock image shows and neither buy button is active, so even 5000
        // coins buy nothing.
        Assert.True(Shop.lockImg.enabled);
        Refused("Btn_Buy");
        Assert.False(Shop.buyBtnOff.activeSelf);
        Assert.Equal(5000, Data.coin);

        Data.coin = 99;
        // Repair costs 100. At 99 coins the off button shows and the buy is refused. At exactly
        // 100 the buy leaves 0 and a holding of 2, and unlike the gas tank it does not sell out.
        Run("press Btn_ShopSupply");
        Run("press Shop_Repair");
        Refused("Btn_Buy");
        Assert.True(Shop.buyBtnOff.activeSelf);
        Assert.Equal(99, Data.coin);
        Data.coin = 100;
        Run("press Shop_Repair");
        Run("press Btn_Buy");
        Assert.Equal(2, Data.getRepairCount);
        Assert.Equal(0, Data.coin);
        Assert.False(Get<ShopItemBtnCtrl>("Shop_Repair").soldOut);
        Assert.Contains("Shop_Holding: 2", Run("show"));

        // The purchases and the zero balance must survive the restart.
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
        Run("press Btn_GemPlus");
        // Btn_GemTwo trades 500 coins for 50 gems: 1100 leaves 600.
        Run("press Btn_GemTwo");
        Run("press Btn_BuyYes");
        Assert.Equal(600, Data.coin);
        Assert.Equal(50, Data.gem);

        Run("wait 0.5");
        Run("press Btn_GemPlus");
        // With 600 coins the third gem offer is refused and shows the lack-of-coins notice, which
        // its close button removes.
        Run("press Btn_GemThree");
        Refused("Btn_BuyYes");
        Assert.Contains("tLackCoin: Not enough coins.", Run("show"));
        Run("press Btn_CoinLackClose");
        Assert.DoesNotContain("tLackCoin", Run("show"));
        Run("press Btn_GemClose");
        Assert.Equal(600, Data.coin);

        Run("wait 0.5");
        Run("press Btn_BatteryPlus");
        // The one-day pass costs 500, taking 600 to 100, and its end time lands 24 hours ahead.
        // The range allows for the time spent between the buy and the assert. Once the pass is on,
        // its button is refused.
        Run("press Btn_BatteryOneDay");
        Run("press Btn_BuyYes");
        Assert.Equal(100, Data.coin);
        Assert.Equal(GameMgr.BatteryState.ONEDAY, Data.batteryState);
        Assert.InRange(Data.oneDayEndTime, DateTime.UtcNow.AddHours(23.9), DateTime.UtcNow.AddHours(24));
        Run("wait 0.5");
        Run("press Btn_BatteryPlus");
        Refused("Btn_BatteryOneDay");
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void ARealMoneyBuyGrantsNothingUntilTheStoreSaysPaid()
    {
        ToMap();
        // Without IAPManager.paid, coin packs and the unlimited battery grant nothing: coins stay
        // 0 and the battery state stays FREE.
        Run("press Btn_CoinPlus");
        Run("press Btn_CoinTwo");
        Run("press Btn_BuyYes");
        Run("press Btn_CoinThree");
        Run("press Btn_BuyYes");
        Assert.Equal(0, Data.coin);

        Run("press Btn_BatteryPlus");
        Run("press Btn_BatteryUnlimited");
        Run("press Btn_BuyYes");
        Assert.Equal(GameMgr.BatteryState.FREE, Data.batteryState);

        // paid is cleared in finally so the flag is reset even when the assert inside throws.
        try
        {
            IAPManager.instance.paid = true;
            Run("press Btn_CoinPlus");
            Run("press Btn_CoinTwo");
            Run("press Btn_BuyYes");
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
        Run("press Btn_CoinPlus");

        // A failed ad and an ad that is not ready both pay nothing, and they leave the free button
        // and its prompt up.
        EngineHost.AdsResult = ShowResult.Failed;
        Run("press Btn_CoinFree");
        EngineHost.AdsResult = ShowResult.Finished;
        EngineHost.AdsReady = false;
        Run("press Btn_CoinFree");
        Assert.Equal(0, Data.coin);
        Assert.True(title.coinFreeBtn.activeSelf);
        Assert.Contains("adsMessage: Watch an ad for a reward?", Run("show"));

        EngineHost.AdsReady = true;
        // A finished ad pays 100 coins and sets the next free-coin time about 3 minutes ahead, so
        // the free button is refused until then.
        Run("press Btn_CoinFree");
        Assert.Equal(100, Data.coin);
        Assert.InRange(Data.adsCoinTime, DateTime.UtcNow.AddMinutes(2.9), DateTime.UtcNow.AddMinutes(3));
        Run("wait 0.5");
        Run("press Btn_CoinPlus");
        Refused("Btn_CoinFree");
        Assert.Equal(100, Data.coin);

        // A skipped gem ad still pays 10 gems and hides the gem free button.
        EngineHost.AdsResult = ShowResult.Skipped;
        Run("press Btn_GemPlus");
        Run("press Btn_GemFree");
        Assert.Equal(10, Data.gem);
        Assert.False(title.gemFreeBtn.activeSelf);

        EngineHost.AdsResult = ShowResult.Finished;
        // The full-battery ad raises 2 to 7.
        Data.battery = 2;
        Run("wait 0.5");
        Run("press Btn_BatteryPlus");
        Run("press Btn_BatteryFull");
        Assert.Equal(7, Data.battery);

        // After a restart the coin button stays hidden until adsCoinTime is moved into the past.
        // After a 1.5 s wait it shows again, while the gem button stays hidden.
        Restart();
        title = TitleUIMgr.Instance;
        Assert.False(title.coinFreeBtn.activeSelf);
        Data.adsCoinTime = DateTime.UtcNow.AddSeconds(-1);
        Run("wait 1.5");
        Assert.True(title.coinFreeBtn.activeSelf);
        Assert.False(title.gemFreeBtn.activeSelf);
        Assert.DoesNotContain("Exception", Log);
    }
}
