/*
 * Bootstraps the app: Awake fixes the frame rate and screen sleep, starts server-time fetching,
 * hooks scene-manager events, wires every free-charge button to FreeChargeBtnClick and applies the
 * stored volumes, then Start pushes the intro scene. Fade handling is attached late: addFade runs
 * after the first scene change ends and swaps itself for OnSceneChangeStart and OnSceneChangeEnd,
 * so the intro push itself runs without a fade. Those two handlers share baseObj's fade panel and
 * UICamera.ignoreControllerInput, which blocks input from the start of a change until its end.
 * Exit and ActiveBanner branch on the ad-free flag from PelraRaPlugin.
 */
using UnityEngine;

public class baseManager : MonoBehaviour
{
	public const string TWITTER_CONSUMER_KEY = "YOUR_TWITTER_CONSUMER_KEY";
	public const string TWITTER_CONSUMER_SECRET = "YOUR_TWITTER_CONSUMER_SECRET";
	public static readonly string Shared_URL = "https://share.example/app"; 
    void Awake()
    {
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		QualitySettings.vSyncCount = 0;
		// vSync is turned off first because Unity ignores targetFrameRate while vSyncCount is
		// nonzero.
		Application.targetFrameRate = 45;

		TimeManager.Instance.startGetServerTime();
        BCSceneManager.Instance.SceneChageEnd += addFade;
        BCSceneManager.Instance.Exit += Exit;
        BCSceneManager.Instance.resourceAutoUnLoad = true;
		
		method m = new method();
		for(int i = 0; i < baseObj.Instance.freeChargeBtns.Count; i++)
		{
			// setBtnEvent is given the handler name and the button itself as the argument, so
			// FreeChargeBtnClick receives the button it needs to look up its index.
			m.setBtnEvent(baseObj.Instance.freeChargeBtns[i], this, "FreeChargeBtnClick", (baseObj.Instance.freeChargeBtns[i]), typeof(UIButton));
		}
		settingpopup.setBGMVolume(DataTable.Instance.BGMVolume.data);
		settingpopup.setSFXVolume(DataTable.Instance.SFXVolume.data);
    }

    void Start()
    {
        MasterPopUpManager.Instance.setTopUI(false, false, false, false, false);
        ActiveBanner(false);
        
        // firstScene
        BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_PUSH, SceneList.intro.ToString());
    }
    
    void addFade(string sceneName)
    {
        // Runs once: after subscribing the fade handlers it unsubscribes itself, so later scene
        // changes do not add duplicate handlers.
        BCSceneManager.Instance.SceneChageStart += OnSceneChangeStart;
        BCSceneManager.Instance.SceneChageEnd += OnSceneChangeEnd;
        BCSceneManager.Instance.SceneChageEnd -= addFade;
    }
    
    public void backBtnClick()
    {
        BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_BACKKEY);
        baseObj.Instance.playBtnSound(BtnSoundType.e_button);
    }

	public void Exit()
	{

		// Only ad-free users get the confirmation popup, whose OK path reaches ExitProcess; other
		// users go through the ad library's end request instead.
		if(PelraRaPlugin.Instance.getAdFree() == true)
		{
            MasterPopUpManager.Instance.openOkCancelPopUp(
				"탐정님, 종료하시겠어요?\n휴식도 도움이 될 때가 있죠",
				ExitProcess,
				"확인",
				"취소");
		}
		else
		{
			BC21ADLib.ReqADEnd();
		}
		
	}

    void ExitProcess()
    {
        PelraRaPlugin.Instance.endLibrary();

        Application.Quit();
    }

    public void OnSceneChangeStart(string sceneName)
    {
        MasterPopUpManager.Instance.nowScene = null;

        UICamera.ignoreControllerInput = true;
        // The delay is the fade length that baseObj derives from the fade Animator's speed, e.g.
        // speed 2 gives 0.5 seconds, matching the fade_out clip.
        BCSceneManager.Instance.sceneChageStartDelay = baseObj.Instance.fadeDuration;
        baseObj.Instance.fadePanel.GetComponent<Animator>().Play("fade_out");
    }

    public void OnSceneChangeEnd(string sceneName)
    {
        UICamera.ignoreControllerInput = false;
        baseObj.Instance.fadePanel.GetComponent<Animator>().Play("fade_in");
    }

	public void FreeChargeBtnClick(UIButton from)
	{
		// The button's position in freeChargeBtns picks the offerwall, so list order matters; a
		// button not in the list gives -1 and falls to the error log.
		int idx = baseObj.Instance.freeChargeBtns.IndexOf(from);

		switch(idx)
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
		default :
			Debug.LogError("[lego] baseManager FreeChargeBtnClick idx error : " + idx);
			break;
		}
	}
    
    /// <summary>
    /// Persists the ad-free flag through the plugin and hides the ad icon; later ActiveBanner calls
    /// then skip every plugin banner call.
    /// </summary>
    public static void removeAd()
    {
    	PelraRaPlugin.Instance.setAdFree();
		BC21ADLib.HideADIcon();
    }
    
    public static void ActiveBanner(bool active)
	{
		if (baseObj.Instance != null)
		{
			// Setting the local banner placeholder is skipped when already in the requested state;
			// this part runs even for ad-free users.
			if(baseObj.Instance.bannerObj.activeSelf != active)
				baseObj.Instance.bannerObj.SetActive(active);
		}
   		
   		
   		if(PelraRaPlugin.Instance.getAdFree() == false)
   		{
   			if(active == true)
   			{
   				// The main scene gets its own banner layout; every other scene gets the in-game
   				// one, both told the current front and mid ad state.
   				if(BCSceneManager.Instance.CurrentScene().name == SceneList.main.ToString())
   				{
   					PelraRaPlugin.Instance.showBannerMain(BC21ADLib.IsClosedADFront, BC21ADLib.IsActiveADMid);
   				}
   				else
   				{
   					PelraRaPlugin.Instance.showBannerInGame(BC21ADLib.IsClosedADFront, BC21ADLib.IsActiveADMid);
   				}
   			}
   			else
   			{
   				PelraRaPlugin.Instance.hideBanner();
   			}
   		}
	    
	    
	}

}
