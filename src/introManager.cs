using UnityEngine;
using System;
using System.Collections;

public class introManager : BCScene
{
    public GameObject companyLogo;
    public GameObject gameLogo;
    public float waitTime = 3.0f;

    protected override void Awake()
    {
        base.Awake();
        Singleton<MasterPopUpManager>.Instance.setTopUI(false, false, false, false, false);
        baseManager.ActiveBanner(false);
    }

    IEnumerator wait_Process()
    {
        yield return new WaitForSeconds(waitTime);

#if true
        BC21ADLib.Init(BC21ADLib.Domain._7DAY, BC21ADLib.Orientation.portrait, new Vector2(720, 1280));
        SA_Singleton<PelraRaPlugin>.Instance.initAd("YOUR_AD_APP_ID", "YOUR_ADMOB_AD_UNIT_ID", PelraRaPlugin.DOMAIN_7DAY);
        SA_Singleton<SPTwitter>.Instance.Init("YOUR_TWITTER_CONSUMER_KEY", "YOUR_TWITTER_CONSUMER_SECRET");
#endif
    }
   
    #region Logo Delegate

    public void companyLogoEnd()
    {
        Singleton<baseObj>.Instance.fadeInOut(nextLogo);
    }

    public void nextLogo()
    {
        companyLogo.SetActive(false);
        gameLogo.SetActive(true);

        StartCoroutine(wait_Process());

        Singleton<baseObj>.Instance.playMusic("main");
    }

    #endregion
    #region Ad Delegate
    void OnEnable()
    {
        PelraRaPlugin.InitAdComplete += initAdComplete;
    }
    void OnDisable()
    {
        PelraRaPlugin.InitAdComplete -= initAdComplete;
    }

    void initAdComplete(bool flag)
    {
        if (flag)
        {
            SA_Singleton<PelraRaPlugin>.Instance.showBannerMain(BC21ADLib.IsClosedADFront, BC21ADLib.IsActiveADMid);
        }

        for (int i = 0; i < Singleton<baseObj>.Instance.freeChargeBtns.Count; i++)
            Singleton<baseObj>.Instance.freeChargeBtns[i].gameObject.SetActive(SA_Singleton<PelraRaPlugin>.Instance.isUsePelraRa());

        BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REPLACE, SceneList.main.ToString());
    }
    #endregion
}
