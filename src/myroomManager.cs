/*
 * Room scene controller. Awake loads tip texts. Init derives a GameState from the saved episode
 * and completion flags, stores it back to DataTable, initializes the three look lists, and sets
 * the toggle, tag and start button label. Input and tips stay off until endIntroAni, which selects
 * the chosen toggle, locks the toggles so one is always on, checks the hidden character unlock and
 * may open a premium popup. The start button dispatches on GameState and the saved FlowState; each
 * Intro handler subscribes a dialogue-end callback that advances the saved FlowState to Choice.
 */
using System.Collections.Generic;
using UnityEngine;

public class myroomManager : BCScene
{
    public enum FlowState
    {
        Intro, Choice, Play
    }

    public enum GameState
    {
        Normal, Date, SpDate, Festival, Ending
    }

    const string commonDataPath = "xml/data/myroom/";
    /// <summary>
    /// Gold granted by GoReview and shown in the toast when the app resumes.
    /// </summary>
    const int reviewGold = 500;

    public GameState gameState = GameState.Normal;
    public FlowState flowState = FlowState.Intro;

    public UICamera camera;
    public GameObject scenePanel;

    public UIToggle[] toggles;
    public UILabel startBtnLabel;
    public GameObject[] tags;

    int nowEpisode;
    public basicLookList basicLooks;
    public dateLookList dateLooks;
    public presentLookList presentLooks;

    List<mClass.SingleString> tipData;
    public RandomTip tip;

    /// <summary>
    /// Static; endIntroAni reads it once to play the start-button star effect and then clears it.
    /// </summary>
    public static bool IsfromTutorial = false;
    public Transform goBtnParticlePos;

    public GameObject preview_guide;

    public premiumPopUp premiumPop1;
    public premiumPopUp premiumPop2;
    public premiumPopUp premiumPop3;
    public premiumPopUp premiumPop4;

    /// <summary>
    /// Set by setRoomUI and applied in endIntroAni, after the intro animation.
    /// </summary>
    int selectedToggle;

    /// <summary>
    /// Set by GoReview and consumed by OnApplicationPause on resume, so the toast shows once.
    /// </summary>
    bool isReview = false;

    protected override void Awake()
    {
        base.Awake();
        baseManager.ActiveBanner(true);
        Singleton<MasterPopUpManager>.Instance.setTopUI(true, true, true, false, true);

        this.tip.gameObject.SetActive(false);

        // Reads "xml/data/myroom/tip_ment" and copies each entry's ment into tip.Tips in order.
        tipData = XmlParser.Read<mClass.SingleString>(commonDataPath + "tip_ment");
        this.tip.Tips = new string[tipData.Count];

        for (int i = 0; i < tipData.Count; i++)
        {
            this.tip.Tips[i] = tipData[i].ment;
        }
    }

    void Start()
    {
        Init();
    }

    public void Init()
    {
        // Camera input and tips stay off and the panel stays hidden while state is set up;
        // endIntroAni turns input and tips back on.
        this.tip.gameObject.SetActive(false);
        this.camera.enabled = false;
        this.scenePanel.SetActive(false);

        for (var i = 0; i < this.toggles.Length; i++)
        {
            // Allowing none with every toggle off keeps all tabs unselected during the intro;
            // endIntroAni selects one and then forbids none.
            this.toggles[i].optionCanBeNone = true;
            this.toggles[i].value = false;
        }

        this.nowEpisode = Singleton<DataTable>.Instance.Episode.data;
        this.flowState = (FlowState)Singleton<DataTable>.Instance.FlowState.data;

        // Checks run in order and the first match wins: episode 3 without IsDateDone gives Date, 5
        // without IsFestivalDone gives Festival, 6 without IsSpDateDone gives SpDate, and anything
        // above 6 gives Ending. For example, episode 3 with the date done, or episode 4, falls
        // through to Normal.
        if (this.nowEpisode == 3 && Singleton<DataTable>.Instance.IsDateDone.data == false)
        {
            this.gameState = GameState.Date;
            // The GoReview offer appears only while IsReview is false and isUsePelraRa returns
            // true; GoReview sets IsReview, so the offer stops once accepted.
            if (!Singleton<DataTable>.Instance.IsReview.data && SA_Singleton<PelraRaPlugin>.Instance.isUsePelraRa())
            {
                Singleton<MasterPopUpManager>.Instance.openOkCancelPopUp("짜잔! 마틴입니다! \n\n어때요, 범인 누군 것 같아요?\n\n감상을 남기면 이 마틴,\n[C81D3D]500 골드[-]를 드립니다.",
                    null, "취소", "확인", GoReview);
            }
        }
        else if (this.nowEpisode == 5 && Singleton<DataTable>.Instance.IsFestivalDone.data == false)
        {
            this.gameState = GameState.Festival;
            if (this.flowState == FlowState.Choice)
            {
                Singleton<MasterPopUpManager>.Instance.openHalloweenpopup("파트너와 함께\n가장 무도회에 참가해보세요!\n\n특별한 스토리와 함께\n호감도를 얻을 수 있을지도?");
            }
        }
        else if (this.nowEpisode == 6 && Singleton<DataTable>.Instance.IsSpDateDone.data == false)
        {
            this.gameState = GameState.SpDate;
        }
        else if (this.nowEpisode > 6)
        {
            this.gameState = GameState.Ending;
            // The like-check popup opens automatically only at the Intro flow; likeCheckClick
            // opens it on demand.
            if (this.flowState == FlowState.Intro)
            {
                Singleton<MasterPopUpManager>.Instance.openLikecheckpopup();
            }
        }
        else 
        {
            this.gameState = GameState.Normal;
        }

        // Only episodes 4 and 6 call ReqADMid.
        switch (this.nowEpisode)
        {
            case 4:
            case 6:
                BC21ADLib.ReqADMid();
                break;
        }
        
        
        // Stored as the enum's integer value; for example, Festival is 3.
        Singleton<DataTable>.Instance.GameState.data = (int)this.gameState;

        setItemList();
        setRoomUI(this.gameState);

        // The preview guide shows only on the first visit; the flag is cleared right away so later
        // visits skip it.
        if (Singleton<DataTable>.Instance.IsFirstPreviewBtn.data)
        {
            this.preview_guide.SetActive(true);
            Singleton<DataTable>.Instance.IsFirstPreviewBtn.data = false;
        }
        else
        {
            this.preview_guide.SetActive(false);
        }
        this.scenePanel.SetActive(true);
        Singleton<baseObj>.Instance.playMusic("home");
    }

    public void endIntroAni()
    {
        // The toggle is set while optionCanBeNone is still true, and then none is forbidden so one
        // tab always stays on.
        setToggle(this.selectedToggle);

        for (var i = 0; i < this.toggles.Length; i++)
        {
            this.toggles[i].optionCanBeNone = false;
        }

        // Checks the hidden character, index 5, every time the intro ends.
        hiddenCheck(5);

        if (myroomManager.IsfromTutorial)
        {
            effectStartBtn();
            myroomManager.IsfromTutorial = false;
        }

        this.camera.enabled = true;
        this.tip.gameObject.SetActive(true);

        OpenPremiumAPopUp();
    }

    public void likeCheckClick()
    {
        Singleton<MasterPopUpManager>.Instance.openLikecheckpopup();

        Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.e_button);
    }

    public void startBtnClick()
    {
        FlowState flow = this.flowState;
        switch (this.gameState)
        {
            case GameState.Normal: { NormalFlow(flow); } break;
            case GameState.Date: { DateFlow(flow); } break;
            case GameState.SpDate: { SpDateFlow(flow); } break;
            case GameState.Festival: { FestivalFlow(flow); } break;
            case GameState.Ending: { EndingFlow(flow); } break;
        }

        Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.e_button);
    }

    void NormalFlow(FlowState flow)
    {
        int episode = this.nowEpisode;

        switch (flow)
        {
            case FlowState.Intro:
                {
                    DialogueManager.category = DialogueManager.FolderCategory.normal;
                    // For example, episode 2 loads the story "episode2".
                    DialogueManager.StoryXml = "episode" + episode.ToString();
                    storycoverManager.coverType = storycoverManager.CoverType.normal;
                    // The end callback saves FlowState as Choice so the next Init resumes there;
                    // episode is a local, so the lambda reports the value captured here.
                    DialogueManager.OnEndDialogue += 
                        () =>
                        {
                            Singleton<DataTable>.Instance.FlowState.data = (int)FlowState.Choice;
                            BecomeOfferwallAds.Instance.sendFirstTimeExperience(string.Format("공통 에피소드 {0} 종료", episode));
                    };
                    DialogueManager.nextScene = SceneList.boyselect;
                    BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_PUSH, SceneList.storycover.ToString());
                }
                break;
            case FlowState.Choice:
                {
                    BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_PUSH, SceneList.boyselect.ToString());
                }
                break;
            case FlowState.Play:
                {
                    boyselectManager.Logic logic = new boyselectManager.Logic();
                    // Play resumes the story saved in StorySelect.
                    logic.goNormalStory(Singleton<DataTable>.Instance.StorySelect.data);
                }
                break;
        }
    }

    void DateFlow(FlowState flow)
    {
        switch (flow)
        {
            case FlowState.Intro:
            // Intro and Choice both open the date map; only Play skips it to resume the saved date
            // story.
            case FlowState.Choice:
                {
                    datemapManager.dateType = datemapManager.DateType.Normal;
                    BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_PUSH, SceneList.datemap.ToString());
                }
                break;
            case FlowState.Play:
                {
                    datemapManager.Logic logic = new datemapManager.Logic();
                    logic.goDateStory(datemapManager.DateType.Normal, Singleton<DataTable>.Instance.StorySelect.data);
                }
                break;
        }
    }

    void SpDateFlow(FlowState flow)
    {
        switch (flow)
        {
            case FlowState.Intro:
            // Same as DateFlow, but with DateType.Special.
            case FlowState.Choice:
                {
                    datemapManager.dateType = datemapManager.DateType.Special;
                    BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_PUSH, SceneList.datemap.ToString());
                }
                break;
            case FlowState.Play:
                {
                    datemapManager.Logic logic = new datemapManager.Logic();
                    logic.goDateStory(datemapManager.DateType.Special, Singleton<DataTable>.Instance.StorySelect.data);
                }
                break;
        }
    }

    void FestivalFlow(FlowState flow)
    {
        switch (flow)
        {
            case FlowState.Intro:
                {
                    DialogueManager.category = DialogueManager.FolderCategory.festival;
                    // Festival Intro pushes the story scene directly, with no story cover and no
                    // nextScene set.
                    DialogueManager.StoryXml = "festival";
                    DialogueManager.OnEndDialogue += 
                        () =>
                        {
                            Singleton<DataTable>.Instance.FlowState.data = (int)FlowState.Choice;
                    };
                    BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_PUSH, SceneList.story.ToString());
                }
                break;
            case FlowState.Choice:
                {
                    // Choice opens the select popup, passing the present list's share popup.
                    Singleton<MasterPopUpManager>.Instance.openHalloweenselectpopup(this.presentLooks.sharePopup);
                }
                break;
            case FlowState.Play:
                {
                    halloweenselectpopup.Logic logic = new halloweenselectpopup.Logic();
                    logic.goHalloweenStory(Singleton<DataTable>.Instance.StorySelect.data);
                }
                break;
        }
    }
    
    void EndingFlow(FlowState flow)
    {
        switch (flow)
        {
            case FlowState.Intro:
                {
                    DialogueManager.category = DialogueManager.FolderCategory.ending;
                    DialogueManager.StoryXml = "ending";
                    DialogueManager.OnEndDialogue += 
                        () =>
                        {
                            Singleton<DataTable>.Instance.FlowState.data = (int)FlowState.Choice;
                        };
                    storycoverManager.coverType = storycoverManager.CoverType.normal;
                    DialogueManager.nextScene = SceneList.boyselect;
                    BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_PUSH, SceneList.storycover.ToString());
                }
                break;
            case FlowState.Choice:
                {
                    BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_PUSH, SceneList.boyselect.ToString());
                }
                break;
            case FlowState.Play:
                {
                    boyselectManager.Logic logic = new boyselectManager.Logic();
                    // A negative StorySelect picks goNmEndingStory; otherwise it is passed on, so
                    // -1 gives goNmEndingStory and 2 gives goEndingStory(2).
                    if (Singleton<DataTable>.Instance.StorySelect.data < 0)
                    {
                        logic.goNmEndingStory();
                    }
                    else
                    {
                        logic.goEndingStory(Singleton<DataTable>.Instance.StorySelect.data);
                    }
                }
                break;
        }
    }

    void setItemList()
    {
        this.basicLooks.Init();
        this.dateLooks.Init();
        this.presentLooks.Init();

        // Assigned after Init, so the date list's premium popup check runs on each later enable of
        // that list rather than during setup.
        this.dateLooks.OnActive = OpenPremiumDateLookPopUp;
    }

    void setRoomUI(GameState state)
    {
        switch (state)
        {
            case GameState.Normal:
                {
                    // Each state picks a toggle index and a tag index: Date and SpDate share
                    // toggle 1 and tag 0, Festival uses 2 and 1, and Normal and Ending use toggle
                    // 0 with tag -1.
                    this.selectedToggle = 0;
                    setTag(-1);
                    this.startBtnLabel.text = "스토리 읽기";
                }
                break;
            case GameState.Date:
            case GameState.SpDate:
                {
                    this.selectedToggle = 1;
                    setTag(0);
                    this.startBtnLabel.text = "잡입수사";
                }
                break;
            case GameState.Festival:
                {
                    this.selectedToggle = 2;
                    setTag(1);
                    this.startBtnLabel.text = "축제";
                }
                break;
            case GameState.Ending:
                {
                    this.selectedToggle = 0;
                    setTag(-1);
                    this.startBtnLabel.text = "엔딩보기";
                }
                break;
        }
    }

    void setToggle(int idx)
    {
        // Expects idx within toggles; setRoomUI only produces 0, 1 or 2.
        this.toggles[idx].value = true;
    }

    void setTag(int idx)
    {
        // Only the tag at idx is shown; -1 or any index outside tags hides them all.
        for (int i = 0; i < this.tags.Length; i++)
        {
            if (idx == i)
            {
                this.tags[i].SetActive(true);
            }
            else
            {
                this.tags[i].SetActive(false);
            }
        }
    }

    void hiddenCheck(int ChIdx)
    {
        switch (ChIdx)
        {
            case 5:
                {
                    // ChIdx 5 maps to IsCharacterLock[4], which opens once IsEnding entries 0 to 3
                    // are all true; with IsEnding {true, true, false, true} it stays locked.
                    if (Singleton<DataTable>.Instance.IsCharacterLock[4] == true)
                    {
                        bool showhidden = true;
                        for (int i = 0; i < 4; i++)
                        {
                            if (!Singleton<DataTable>.Instance.IsEnding[i]) showhidden = false;
                        }

                        if (showhidden)
                        {
                            Singleton<DataTable>.Instance.IsCharacterLock[4] = false;
                            Singleton<MasterPopUpManager>.Instance.openCharacteropenpopup("popup_c_picture5", "히든 캐릭터\n괴도 X 스토리가 열렸습니다.\n이제 괴도 X를 공략할 수 있습니다.");
                        }
                    }
                }
                break;
            // Only ChIdx 5 is handled; any other value just logs an error.
            default: Debug.LogError("[rook] myroomManager hiddenCheck ChIdx error. not Hidden Character"); break;
        }
    }

    void effectStartBtn()
    {
        Transform particleStar = Resources.Load<Transform>("particle/star");
        // The prefab's localScale is read first and reapplied after parenting, because setting
        // Transform.parent keeps world scale and would change the local one.
        Vector3 v3 = particleStar.localScale;

        Transform pS = Instantiate<Transform>(particleStar);
        pS.parent = this.goBtnParticlePos;
        pS.localPosition = new Vector3(0, 0, 0);
        pS.localScale = v3;
    }

    public void PreminumBtnClick()
    {
        AddLayer(this.premiumPop1);

        Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.e_button);
    }

    public void PremiumDressBtnClick()
    {
        AddLayer(this.premiumPop3);

        Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.e_button);
    }

    void OpenPremiumAPopUp()
    {
        // The popup is queued with AddWaitLayer only if it is not sold out, not entirely off sale,
        // and its box is not checked.
        if (this.premiumPop2.isAllSoldOut == false &&
            this.premiumPop2.isAllNotSale == false &&
            this.premiumPop2.isBoxChecked == false)
        {
            AddWaitLayer(this.premiumPop2);
        }
    }
    
    void OpenPremiumDateLookPopUp()
    {
        // Same three checks as OpenPremiumAPopUp, applied to premiumPop4.
        if (this.premiumPop4.isAllSoldOut == false &&
            this.premiumPop4.isAllNotSale == false &&
            this.premiumPop4.isBoxChecked == false)
        {
            AddWaitLayer(this.premiumPop4);
        }
    }

    void GoReview()
    {
        // Grants reviewGold, saves IsReview so Init stops offering it, opens
        // baseManager.Shared_URL and sets isReview for the resume toast.
        GoldManager.gainGold(reviewGold, true);
        Singleton<DataTable>.Instance.IsReview.data = true;
        Application.OpenURL(baseManager.Shared_URL);
        isReview = true;
    }
    
    void OnApplicationPause(bool pauseStatus)
    {
        // pauseStatus false means the app resumed; the flag is cleared first so the toast shows
        // once per GoReview.
        if (pauseStatus == false && this.isReview == true)
        {
            isReview = false;
            Singleton<MasterPopUpManager>.Instance.openToastpopup(string.Format("+{0} 골드", reviewGold));
        }
    }
}
