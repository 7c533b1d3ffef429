// Stand-in for the in-app store (the game's purchase script and the store service behind it), which these machines
// can't reach. Every purchase answers unpaid and grants nothing; only a test's own call may set `paid`, and then a
// purchase ends in ItemBuyMgr's grant methods as a completed one would.
using UnityEngine;

public class IAPManager
{
    public static IAPManager instance = new IAPManager();

    public bool paid;

    public void BuyBattery()
    {
        if (Purchase("battery")) Shop().BatteryPremium();
    }

    public void BuyCoin1()
    {
        if (Purchase("coin pack 1")) Shop().CoinBuyPremium(1);
    }

    public void BuyCoin2()
    {
        if (Purchase("coin pack 2")) Shop().CoinBuyPremium(2);
    }

    bool Purchase(string product)
    {
        if (!paid)
        {
            Debug.Log("store: the purchase of " + product + " was not paid; nothing is granted");
            Shop().CloseQuestionWindow();
        }
        return paid;
    }

    static ItemBuyMgr Shop()
    {
        return Object.FindObjectOfType<ItemBuyMgr>();
    }
}
