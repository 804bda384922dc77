/*
 * Holds the player's gold in DataTable.Gold and tells goldUIset listeners the new total after each
 * change made here. The static gainGold and loseGold can be called from anywhere. While the
 * component is enabled, it turns offerwall points, finished reward videos and successful in-app
 * purchases into gold through gainGold and confirms each with a toast. OnEnable attaches these
 * handlers before Start initialises the in-app manager.
 */
using System;
using UnityEngine;

public class GoldManager : MonoBehaviour
{
    public static event Action<int> goldUIset;
    public static event EventDelegate.Callback videoUIChange;
    private const int videoRewardGold = 300;

    public const int vLimit = 5;
    bool isUseAd = false;

    public static void gainGold(int gold, bool isSound = true)
    {
        int myGold = Singleton<DataTable>.Instance.Gold.data;
        myGold += gold;
        Singleton<DataTable>.Instance.Gold.data = myGold;
        if (goldUIset != null)
            goldUIset(myGold);
        if (isSound) AudioController.Play("00 coin");
    }

    /// <summary>
    /// Refuses the spend when the balance is too small: it opens the no-gold popup, whose button
    /// opens the gold-charge popup, and returns without calling callback, changing gold or playing
    /// sound. Otherwise callback runs before the deduction, so it still reads the old balance. For
    /// example, 500 gold and a cost of 300 leaves 200, while a cost of 600 opens the popup.
    /// </summary>
    public static void loseGold(int gold, EventDelegate.Callback callback, bool isSound = true)
    {
        int myGold = Singleton<DataTable>.Instance.Gold.data;
        if (gold > myGold)
        {
            Singleton<MasterPopUpManager>.Instance.openNoGoldpopup(delegate { Singleton<MasterPopUpManager>.Instance.openGoldchargepopup(); }, "이동하기");
            return;
        }
        else
        {
            if (callback != null) callback();

            myGold -= gold;

            if (myGold < 0) myGold = 0;

            Singleton<DataTable>.Instance.Gold.data = myGold;
            if (goldUIset != null)
                goldUIset(myGold);
        }
        if (isSound) AudioController.Play("00 coin");
    }

    /// <summary>
    /// The events are static, so each handler added here is removed in OnDisable; without that, a
    /// disabled or destroyed manager would keep receiving rewards.
    /// </summary>
    void OnEnable()
    {
        BecomeOfferwallAds.Event_OfferwallSuccess += OfferwallSuccess;
        BecomeVideoAds.BecomeVideoAdsFinished += rewardVideo;
        BecomeInappManager.PurchaseSucceedEvent += OnPurchaseSucceed;

    }
    void OnDisable()
    {
        BecomeOfferwallAds.Event_OfferwallSuccess -= OfferwallSuccess;
        BecomeVideoAds.BecomeVideoAdsFinished -= rewardVideo;
        BecomeInappManager.PurchaseSucceedEvent -= OnPurchaseSucceed;
    }

    // Use this for initialization
    void Start()
    {
        SA_Singleton<BecomeInappManager>.Instance.Init();
    }

    private void OfferwallSuccess(int point)
    {
        Debug.Log("give point : " + point);
        gainGold(point, true);
        Singleton<MasterPopUpManager>.Instance.openToastpopup(string.Format("+{0} 골드", point));
    }

    /// <summary>
    /// The time is stamped only while the count is below 1. At count 0 the reward records the
    /// current time and the count becomes 1; at count 1 the count only becomes 2 and the stamp is
    /// kept.
    /// </summary>
    void rewardVideo()
    {
        gainGold(videoRewardGold);

        if (Singleton<DataTable>.Instance.VideoCount.data < 1)
        {
            Singleton<DataTable>.Instance.VideoTime.data = Singleton<TimeManager>.Instance.Now.ToString();
        }
        Singleton<DataTable>.Instance.VideoCount.data++;
        
        Singleton<MasterPopUpManager>.Instance.openToastpopup(string.Format("+{0} 골드", videoRewardGold));
    }
    
    /// <summary>
    /// Cash is credited first, even when it is 0, which still notifies goldUIset and plays the coin
    /// sound; the toast below appears only for a positive amount. Package products are found by
    /// their IAP product id before buying.
    /// </summary>
    private void OnPurchaseSucceed(BecomeInappManager.Product product)
    {
        gainGold(product.product_give_cash);

        switch (product.product_id)
        {
            case "phantom_dress":
                packageItem.Logic dressLogic = new packageItem.Logic(Singleton<ShopManager>.Instance.getPremiumPackageDataIAP(product.product_id));
                dressLogic.buy();
                break;
            case "phantom_gold":
                packageItem.Logic goldLogic = new packageItem.Logic(Singleton<ShopManager>.Instance.getPremiumPackageDataIAP(product.product_id));
                goldLogic.buy();
                break;
			case "phantom_look":
				packageItem.Logic lookLogic = new packageItem.Logic(Singleton<ShopManager>.Instance.getPremiumPackageDataIAP(product.product_id));
				lookLogic.buy();
				break;
            case "phantom_10000":
                baseManager.removeAd();
                break;
        }

        if (product.product_give_cash > 0)
        {
            Singleton<MasterPopUpManager>.Instance.openToastpopup(string.Format("+{0} 골드", product.product_give_cash));
        }

        BecomeOfferwallAds.Instance.sendBuy(product.product_id);
    }
}
