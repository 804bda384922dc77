using UnityEngine;
using System.Collections;
using System;

public class mainManager : BCScene
{
    const int dailyRewardGold = 300;
    public GameObject loadingObj;
    public UILabel progress;
    public GameObject couponObj;

    protected override void Awake()
    {
        base.Awake();
        isSceneMove = false;
        Singleton<MasterPopUpManager>.Instance.setTopUI(false, false, false, false, false);
        baseManager.ActiveBanner(true);
    }

    void OnEnable()
    {
        BCSceneManager.Instance.SceneChageStart += setSceneMove;
        Singleton<AdvancedBundleManager>.Instance.OnCompleteLoad += CompleteLoad;
        Singleton<AdvancedBundleManager>.Instance.OnBundleLoadFailed += DLfailed;
    }

    void Start()
    {
        if (SA_Singleton<PelraRaPlugin>.Instance.isInitSuccess)
        {
            BC21ADLib.ReqADFront(ClosedAdFrontDel);
            BC21ADLib.ReqADIcon();
        }

        // 출석 체크
        if (dailyRewardCheck())
        {
            GoldManager.gainGold(dailyRewardGold);
            Singleton<DataTable>.Instance.DailyGoldTime.data = Singleton<TimeManager>.Instance.Now.ToString();
            Singleton<MasterPopUpManager>.Instance.openGoldrewardpopup("출석보상", "gold_icon", dailyRewardGold + " 골드", string.Format("출석보상으로 {0}골드를 받았습니다!", dailyRewardGold));
            Singleton<DataTable>.Instance.DailyCheckBoxs.delete();
        }

        Singleton<baseObj>.Instance.playMusic("main");

        if (tempDel != null)
        {
            tempDel();
            tempDel = null;
        }
    }

    #region 광고

    static void ClosedAdFrontDel()
    {
        bool isMain = BCSceneManager.Instance.CurrentScene().name == SceneList.main.ToString();
        if (isMain)
            SA_Singleton<PelraRaPlugin>.Instance.showBannerMain(BC21ADLib.IsClosedADFront, BC21ADLib.IsActiveADMid);
        else
            SA_Singleton<PelraRaPlugin>.Instance.showBannerInGame(BC21ADLib.IsClosedADFront, BC21ADLib.IsActiveADMid);
    }

    #endregion

    #region 씬 관련

    void setSceneMove(string sceneName)
    {
        isSceneMove = true;

#if true
        BC21ADLib.HideADIcon();
#endif
    }
    #endregion

    #region Routine
    void Update()
    {
        progress.text = string.Format("추리 중 ({0} / {1})",
            Singleton<AdvancedBundleManager>.Instance.bundleIdx,
            Singleton<AdvancedBundleManager>.Instance.buildStatesCount);
    }

    void OnDisable()
    {
        BCSceneManager.Instance.SceneChageStart -= setSceneMove;
        Singleton<AdvancedBundleManager>.Instance.OnCompleteLoad -= CompleteLoad;
        Singleton<AdvancedBundleManager>.Instance.OnBundleLoadFailed -= DLfailed;
    }

    void startRoutine()
    {
        if (!Singleton<DataTable>.Instance.IsPrologue.data)
        {
            DialogueManager.category = DialogueManager.FolderCategory.prologue;
            DialogueManager.StoryXml = "prologue";
            storycoverManager.coverType = storycoverManager.CoverType.prologue;
            DialogueManager.OnEndDialogue += () =>
            {
                Singleton<DataTable>.Instance.IsPrologue.data = true;
                BecomeOfferwallAds.Instance.sendFirstTimeExperience("프롤로그 종료");    // 오퍼월
            };

            if (!Singleton<DataTable>.Instance.IsTutorial.data)
                DialogueManager.nextScene = SceneList.tutorial;
            else
                DialogueManager.nextScene = SceneList.myroom;

            BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_INSERT, SceneList.main.ToString(), SceneList.storycover.ToString());
        }
        else if (!Singleton<DataTable>.Instance.IsTutorial.data)
        {
            BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_INSERT, SceneList.main.ToString(), SceneList.tutorial.ToString());
        }
        else
        {
            BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_INSERT, SceneList.main.ToString(), SceneList.myroom.ToString());
        }
    }

    void albumRoutine()
    {
        BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_INSERT, SceneList.main.ToString(), SceneList.album.ToString());
    }

    void puzzleRoutine()
    {
        BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_INSERT, SceneList.main.ToString(), SceneList.xcollection.ToString());
    }
    #endregion
    #region 버튼
    public void settingClick()
    {
        Singleton<MasterPopUpManager>.Instance.openSettingpopup();
        Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.e_button);
    }

    public void startClick()
    {
        if (Singleton<baseObj>.Instance.IsResourceFromBundle)
            needResBtnClick(startRoutine);
        else
            startRoutine();
        Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.e_button);
    }

    public void albumClick()
    {
        if (Singleton<baseObj>.Instance.IsResourceFromBundle)
            needResBtnClick(albumRoutine);
        else
            albumRoutine();
        Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.e_button);
    }

    public void puzzleClick()
    {
        if (Singleton<baseObj>.Instance.IsResourceFromBundle)
            needResBtnClick(puzzleRoutine);
        else
            puzzleRoutine();
        Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.e_button);
    }

    public void eventClick()
    {
        Singleton<MasterPopUpManager>.Instance.openGoldchargepopup(1);
        Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.e_button);
    }

    public void couponClick()
    {
        if (Singleton<baseObj>.Instance.IsResourceFromBundle)
            needResBtnClick(couponRoutine);
        else
            couponRoutine();

        Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.e_button);
    }
    static EventDelegate.Callback tempDel;
    void couponRoutine()
    {
        if(Singleton<MasterPopUpManager>.Instance.nowScene.name != SceneList.main.ToString())
        {
            tempDel = couponRoutine;

            BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_POPFORNAME, SceneList.main.ToString());

            return;
        }

        Singleton<MasterPopUpManager>.Instance.openCouponpopup();
    }

    #endregion

    bool dailyRewardCheck()
    {
        if (Singleton<TimeManager>.Instance.isSuccess)
        {
            string timeStr = Singleton<DataTable>.Instance.DailyGoldTime.data;
            DateTime savedTime;
            if (timeStr == string.Empty)
                savedTime = new DateTime();
            else
                savedTime = DateTime.Parse(timeStr);

            if (Singleton<TimeManager>.Instance.Now.Year > savedTime.Year)
            {
                return true;
            }
            else if (Singleton<TimeManager>.Instance.Now.Year == savedTime.Year)
            {
                if (Singleton<TimeManager>.Instance.Now.DayOfYear > savedTime.DayOfYear)
                {
                    return true;
                }
            }

            return false;
        }

        return false;
    }

    #region 리소스 다운
    private void needResBtnClick(EventDelegate.Callback OnLoaded)
    {
        OnComplete = OnLoaded;
        if (!isChecking)
        {
            isChecking = true;
            InitCheck();
        }
    }

    bool isSceneMove;
    bool isChecking;

    public override void AddLayer(BCLayer layer)
    {
        base.AddLayer(layer);
#if true
        BC21ADLib.HideADIcon();
#endif
    }

    public override void RemoveLayer(BCLayer layer)
    {
        base.RemoveLayer(layer);

        if (GetLayerCount() < 1 && !isSceneMove)
        {
#if true
            BC21ADLib.ReqADIcon();
#endif
        }
    }


    EventDelegate.Callback OnComplete;

    // 정보 체크
    void InitCheck()
    {
        switch (Singleton<AdvancedBundleManager>.Instance.nowState)
        {
            case AdvancedBundleManager.ProcessState.NotInit:
                StartCoroutine(retryInitCheck());
                break;
            case AdvancedBundleManager.ProcessState.InitComplete:
                isChecking = false;
                CacheCheck();
                break;
            case AdvancedBundleManager.ProcessState.DataLoadFailed:
                isChecking = false;
                Debug.LogError("BMData 불러오기 실패");
                break;
        }
    }

    // 캐쉬 체크
    void CacheCheck()
    {
        // 번들 캐쉬 체크
        if (Singleton<AdvancedBundleManager>.Instance.CacheCheck())
        {
            StartCoroutine(Singleton<AdvancedBundleManager>.Instance.LoadBundles());
            // 로딩씬 띄우기
            if (Singleton<AdvancedBundleManager>.Instance.bundleIdx < Singleton<AdvancedBundleManager>.Instance.buildStatesCount)
                AddLayer(loadingObj.GetComponent<BCLayer>());
        }
        else
        {
            Singleton<MasterPopUpManager>.Instance.openOkPopup("진행에 필요한 리소스를 받습니다.\n\n[C81D3D]wifi 연결을 확인해주세요.[-]",
            delegate ()
            {
                ResourceScene.OnCompelte = this.CompleteLoad;
                BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_PUSH, SceneList.resource.ToString());
            });
        }
    }

    IEnumerator retryInitCheck()
    {
        yield return new WaitForSeconds(0.1f);
        InitCheck();
    }

    private void CompleteLoad()
    {
        Debug.Log(OnComplete);
        if (OnComplete != null) OnComplete.Invoke();
    }

    public void DLfailed(string error)
    {
        Debug.LogError("번들 로드 실패 : " + error);
    }
    #endregion
}
