/*
 * Runs the gold-charging popup: free offerwall buttons, a rewarded video with a daily cap, three
 * in-app gold packages and five social share or follow rewards. setGoldchargepopup wires every
 * button by handler name and passes the button itself, so each click handler recovers its slot
 * with IndexOf on the matching list. OnEnable and OnDisable pair up subscriptions to the
 * video-finished event and the SPTwitter callbacks. Share rewards finish in one of two ways:
 * through the Twitter post callback, or through OnApplicationPause when the app resumes with
 * shareIdx still pending. doSomeEvent records whether any button was used, and EndLayer reads it
 * when the popup closes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class goldchargepopup : mLayer
{
    [SerializeField]
    public UILabel videoLabel;
    [SerializeField]
    public UILabel videoPriceLabel;
    /// <summary>
    /// Upper bound for a pending shareIdx in OnApplicationPause, matching the five share cases 0 to
    /// 4 in SNSShareClick.
    /// </summary>
    public const int shareEventCount = 5;

    private const int shareEventGold = 300;
    /// <summary>
    /// Display amounts indexed by IAPGoldBtn position, so this array needs at least
    /// IAPGoldBtn.Count entries; the products actually bought are chosen separately by index in
    /// IAPGoldClick.
    /// </summary>
    private int[] IAPGold = new int[] { 30000, 50000, 100000 };

    /// <summary>
    /// Prices shown next to IAPGold, also indexed by button position.
    /// </summary>
    private int[] IAPPrice = new int[] { 3300, 5500, 11000 };
    private const int videoRewardGold = 300;
    private const int videoLimitCount = 5;
    private const int AdRemoveBtnIdx = 2;
    /// <summary>
    /// Sprite name loaded from the Resources folder "share/" for the image post.
    /// </summary>
    private const string twitShareImg = "share_00";

    [SerializeField]
    public UIToggle[] toggle;

    [SerializeField]
    public List<UIButton> freeChargeBtn;

    [SerializeField]
    public List<UIButton> IAPGoldBtn;

    [SerializeField]
    public UILabel[] IAPitemName;

    [SerializeField]
    public UILabel[] priceLabel;

    [SerializeField]
    public GameObject RemovedAdBtn;

    [SerializeField]
    public List<UIButton> SNSShareBtn;

    [SerializeField]
    public GameObject[] completeBtn;

    /// <summary>
    /// Reset when the popup is set up and set by every click handler; EndLayer opens an offerwall
    /// only while it is still false.
    /// </summary>
    bool doSomeEvent;
    /// <summary>
    /// Blocks repeated share taps until unlockShare runs (tweet) or the app resumes (external
    /// links).
    /// </summary>
    bool shareBtnLock;
    /// <summary>
    /// Index of a link share waiting for the app to resume, or -1 when none is pending.
    /// </summary>
    int shareIdx = -1;

    void OnEnable()
    {
        BecomeVideoAds.BecomeVideoAdsFinished += videoLabelUpdate;
        SPTwitter.Instance.OnTwitterInitedAction += OnTwitterInit;
        SPTwitter.Instance.OnAuthCompleteAction += OnTwitterAuth;
        SPTwitter.Instance.OnPostingCompleteAction += OnTwitterPost;
    }

    void OnDisable()
    {
        BecomeVideoAds.BecomeVideoAdsFinished -= videoLabelUpdate;
        SPTwitter.Instance.OnTwitterInitedAction -= OnTwitterInit;
        SPTwitter.Instance.OnAuthCompleteAction -= OnTwitterAuth;
        SPTwitter.Instance.OnPostingCompleteAction -= OnTwitterPost;
    }

    /// <summary>
    /// pageIdx selects which toggle tab starts active, so it must be a valid index into toggle.
    /// </summary>
    public void setGoldchargepopup(int pageIdx = 0)
    {
        doSomeEvent = false;
        toggle[pageIdx].value = true;

        method method = new method();

        for (int i = 0; i < freeChargeBtn.Count; i++)
        {
            // Offerwall buttons get a handler only when the plugin is in use; otherwise they are
            // hidden.
            if (PelraRaPlugin.Instance.isUsePelraRa())
            {
                method.setBtnEvent(freeChargeBtn[i], this, "freeChargeClick", freeChargeBtn[i], typeof(UIButton));
            }
            else
            {
                freeChargeBtn[i].gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < IAPGoldBtn.Count; i++)
        {
            method.setBtnEvent(IAPGoldBtn[i], this, "IAPGoldClick", IAPGoldBtn[i], typeof(UIButton));
            // N0 adds group separators and no decimals, so 30000 shows as 30,000 under a culture
            // that uses commas.
            IAPitemName[i].text = string.Format("{0:N0} 골드", IAPGold[i]);
            priceLabel[i].text = string.Format("{0:N0}원", IAPPrice[i]);
        }

        for (int i = 0; i < SNSShareBtn.Count; i++)
        {
            method.setBtnEvent(SNSShareBtn[i], this, "SNSShareClick", SNSShareBtn[i], typeof(UIButton));
            // Share events already marked complete in saved data show their complete button
            // instead.
            if (DataTable.Instance.IsCompleteSNSEvent[i])
            {
                updateShareBtn(i);
            }
        }

        // On the first opening of a new day the video count goes back to 0 before the label is
        // drawn.
        if (videoCheck())
        {
            DataTable.Instance.VideoCount.data = 0;
        }
        videoPriceLabel.text = videoRewardGold.ToString();
        videoLabelUpdate();
    }

    #region freeCharge
    /// <summary>
    /// Slots 0 to 3 each open a different offerwall; any other index only logs.
    /// </summary>
    public void freeChargeClick(UIButton from)
    {
        doSomeEvent = true;
        Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.e_button);
        int idx = freeChargeBtn.IndexOf(from);

        switch (idx)
        {
            case 0:
                BecomeOfferwallAds.Instance.showOfferwall_FreeCharge1();
                break;
			case 1:
                BecomeOfferwallAds.Instance.showOfferwall_FreeCharge2();
                break;
            case 2:
                BecomeOfferwallAds.Instance.showOfferwall_FreeCharge3();
                break;
            case 3:
                BecomeOfferwallAds.Instance.showOfferwall_FreeCharge4();
                break;
            default:
                Debug.Log("freeChargeClick idx error.");
                break;

        }
    }

    public void videoChargeClick()
    {
        doSomeEvent = true;
        Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.e_button);
        // The develop-mode flag skips the daily cap entirely.
        if (DevelopModeManager.UnlockVideoLimit)
        {
            BecomeVideoAds.Instance.showVideo();
        }
        else
        {
            // With the cap of 5, a count of 4 still plays a video and a count of 5 shows a toast
            // instead.
            if (DataTable.Instance.VideoCount.data < videoLimitCount)
            {
                BecomeVideoAds.Instance.showVideo();
            }
            else
            {
                MasterPopUpManager.Instance.openToastpopup("오늘의 참여 가능 횟수가 끝났습니다.");
            }
        }
    }

    /// <summary>
    /// Also runs as the video-finished handler, so the label refreshes after each video, for
    /// example "[3/5]".
    /// </summary>
    void videoLabelUpdate()
    {
        videoLabel.text = string.Format("즉석충전소 [{0}/{1}]", DataTable.Instance.VideoCount.data, videoLimitCount);
    }

    /// <summary>
    /// Returns true only when the time source succeeded and the current time is in a later year, or
    /// in the same year on a later day of the year; the same day or an earlier time returns false.
    /// </summary>
    bool videoCheck()
    {
        if (TimeManager.Instance.isSuccess)
        {

            // An empty saved value becomes the default DateTime in year 1, so any real current
            // time counts as a new day; DateTime.Parse throws on a string it cannot read.
            DateTime lastTime = DataTable.Instance.VideoTime.data != string.Empty ? DateTime.Parse(DataTable.Instance.VideoTime.data) : new DateTime();

            //다음해로 넘어갔는지
            if (TimeManager.Instance.Now.Year > lastTime.Year)
            {
                return true;
            }
            //같은 해라면
            else if (TimeManager.Instance.Now.Year == lastTime.Year)
            {
                //일수가 더 커졌다면
                if (TimeManager.Instance.Now.DayOfYear > lastTime.DayOfYear)
                {
                    return true;
                }
            }
        }
        return false;
    }
    #endregion

    #region IAP
    public void IAPGoldClick(UIButton from)
    {
		doSomeEvent = true;
		Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.e_button);
        // Index 0, 1 and 2 map to the three product IDs in the same order as the IAPGold labels.
        int idx = IAPGoldBtn.IndexOf(from);

        switch (idx)
        {
            case 0:
                BecomeInappManager.Instance.InappPurchase("phantom_3000");
                break;
			case 1:
                BecomeInappManager.Instance.InappPurchase("phantom_5000");
                break;
            case 2:
                BecomeInappManager.Instance.InappPurchase("phantom_10000");
                break;
            default:
                Debug.LogError("[dev] IAPGoldClick idx error.");
                break;

        }
    }
    #endregion

    #region shareBen
    public void SNSShareClick(UIButton from)
    {
        // The index is taken before the lock check, so taps during the lock are ignored.
        int idx = SNSShareBtn.IndexOf(from);
        if (!shareBtnLock)
        {
            Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.e_button);
            doSomeEvent = true;
            shareBtnLock = true;
            switch (idx)
            {
                //트위터 공유
                case 0:
                    Debug.Log("twit Share");
                    // The coroutine is started by name and unlocks the button one second later,
                    // whatever the tweet's outcome.
                    StartCoroutine("unlockShare");
                    ShareTwit();
                    break;
                //카카오 채널
                case 1:
                    Debug.Log("yello ID");
                    // Link shares pay gold and save the completion flag at tap time; shareIdx
                    // defers the toast and button swap until the app resumes.
                    shareComplete(idx);
                    shareIdx = idx;
                    Application.OpenURL("https://sns.example/channel");
                    break;
                //페이스북 페이지
                case 2:
                    Debug.Log("facebook subscribe");
                    shareComplete(idx);
                    shareIdx = idx;
                    Application.OpenURL("https://sns.example/page");
                    break;
                case 3:
                    Debug.Log("twit follow");
                    shareComplete(idx);
                    shareIdx = idx;
                    Application.OpenURL("https://sns.example/follow");
                    break;
                //카카오 스토리
                case 4:
                    Debug.Log("kakao story subscribe");
                    shareComplete(idx);
                    shareIdx = idx;
                    Application.OpenURL("https://sns.example/story");

                    break;
                default:
                    Debug.Log("SNSShareClick idx error : " + idx);
                    break;
            }
        }
    }

    /// <summary>
    /// Waits one second of scaled time, then clears the share lock.
    /// </summary>
    IEnumerator unlockShare()
    {
        yield return new WaitForSeconds(1f);
        shareBtnLock = false;
    }

    /// <summary>
    /// Adds the 300 share gold and saves the completion flag; updateShareBtn swaps the button
    /// separately.
    /// </summary>
    void shareComplete(int btnIdx)
    {
        GoldManager.gainGold(shareEventGold, true);
        DataTable.Instance.IsCompleteSNSEvent[btnIdx] = true;
    }

    void updateShareBtn(int btnIdx)
    {
        // completeBtn is parallel to SNSShareBtn, so each index hides the share button and shows
        // its complete marker.
        SNSShareBtn[btnIdx].gameObject.SetActive(false);
        completeBtn[btnIdx].SetActive(true);
    }

    /// <summary>
    /// Unity calls this with false when the app returns to the foreground, which is when a pending
    /// link share is finished.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        //실행중 && 공유중일 경우
        if (!pauseStatus)
        {
            if (shareIdx > -1 && shareIdx < shareEventCount)
            {
                MasterPopUpManager.Instance.openToastpopup(string.Format("+{0} 골드", shareEventGold));
                updateShareBtn(shareIdx);
                // Clearing the lock and shareIdx here makes the resume handling run once per tap.
                shareBtnLock = false;
                shareIdx = -1;
            }
        }
    }

    void ShareTwit()
    {
        // The sprite's texture is posted together with the fixed promotional message.
        Sprite sprite = Resources.Load<Sprite>("share/" + twitShareImg);
        TwitterSendImage("시티의 유명 인사 괴도 X와 4명의 용의자들! 이 사람들 중 내 첫키스를 훔쳐간 괴도 X는 누구? ▶https://link.example/share #jaltevio #탐정님의연애수사 #탐정 #연애수사 #괴도X", sprite);
    }

    void TwitOnShared()
    {
        // Tweet rewards are granted only after a successful post, unlike the link shares.
        shareComplete(0);
        MasterPopUpManager.Instance.openToastpopup(string.Format("+{0} 골드", shareEventGold));
        updateShareBtn(0);
    }

    void OnTwitterInit(TWResult res)
    {
        Debug.Log("OnTwitterInit : " + res.IsSucceeded);
        if (res.IsSucceeded)
        {

        }

    }

    void OnTwitterAuth(TWResult res)
    {
        Debug.Log("OnTwitterAuth : " + res.IsSucceeded);
        if (res.IsSucceeded)
        {
            // After a successful login the share is tried again, and this time TwitterSendImage
            // posts.
            ShareTwit();
        }
    }


    void OnTwitterPost(TWResult res)
    {
        Debug.Log("OnTwitterPost : " + res.IsSucceeded);
        if (res.IsSucceeded)
        {
            TwitOnShared();
        }
    }

    void TwitterSendText(string message)
    {
        if (!SPTwitter.Instance.IsAuthed)
        {
            SPTwitter.Instance.AuthenticateUser();
        }
        else
        {
            SPTwitter.Instance.Post(message);
        }
    }

    void TwitterSendImage(string message, Sprite Image)
    {
        // When not yet authenticated, this only starts authentication and posts nothing;
        // OnTwitterAuth resumes the post.
        if (!SPTwitter.Instance.IsAuthed)
        {
            SPTwitter.Instance.AuthenticateUser();
        }
        else
        {
            Texture2D t = Image.texture;
            // Apply uploads the texture's pixel data to the GPU before it is handed to Post.
            t.Apply();
            SPTwitter.Instance.Post(message, t);
        }
    }

    #endregion

    public override void EndLayer()
    {
        // Closing without using any button opens the first offerwall, but only when the plugin is
        // in use.
        if (!doSomeEvent)
        {
            if (PelraRaPlugin.Instance.isUsePelraRa())
            {
                BecomeOfferwallAds.Instance.showOfferwall_FreeCharge1();
            }
        }

        base.EndLayer();
    }
}
