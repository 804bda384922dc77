/*
 * Shows the date places for the current DateType. Init builds a Logic that loads result,
 * illustration and popup text from XML, binds each place button to placeClick, and covers locked
 * characters. placeClick picks a popup from the lock state and date type; its confirm stores the
 * choice in StorySelect and calls goDateStory, which marks the flow as Date, sets the dialogue
 * category and file, adds an end-of-dialogue handler that applies the rewards, and opens the story
 * scene. giveup ends a special date without rewards.
 */
using UnityEngine;
using System.Collections.Generic;
using mClass;

public class datemapManager : BCScene {
    public enum DateType {
        Normal, Special
    };

    /// <summary>
    /// Static, so the scene's mode is whatever value it holds when Awake runs Init.
    /// </summary>
    public static DateType dateType;

    public class Logic {
        /// <summary>
        /// When true, goDateStory replays the story without touching flow state, like points, album
        /// unlocks or popups.
        /// </summary>
        public bool isAlbum;
        const string commonDataPath = "xml/data/datemap/";
        List<DateResult> NmDateResultData;
        List<DateResult> SpDateResultData;
        List<SingleString> SpDateIllust;

        /// <summary>
        /// Static, so the minicut list loads once and is shared by every Logic instance.
        /// </summary>
        static List<SingleString> _NmDateMinicut;
        /* 미니컷 리스트를 반환하지만 게임 초반이나 튜토리얼에서는 소모되지 않도록 Get으로 접근하면 로딩하게 만듦 */
        public static List<SingleString> NmDateMinicut
        {
            get
            {
                if (_NmDateMinicut == null)
                {
                    _NmDateMinicut = XmlParser.Read<SingleString>(commonDataPath + "nm_date_minicut", false, false);
                }
                return _NmDateMinicut;
            }
        }

        public List<DateSelect> DateselectLockData;
        public List<DateSelect> DateselectNmData;
        public List<DateSelect> DateselectSpData;

        /// <summary>
        /// Each new Logic reads six XML files; every list is indexed by character index, so idx 2
        /// reads entry 2 of each.
        /// </summary>
        public Logic()
        {
            NmDateResultData = XmlParser.Read<DateResult>(commonDataPath + "nm_date_result", false, false);
            SpDateResultData = XmlParser.Read<DateResult>(commonDataPath + "sp_date_result", false, false);
            SpDateIllust = XmlParser.Read<SingleString>(commonDataPath + "sp_date_illust", false, false);

            DateselectLockData = XmlParser.Read<DateSelect>(commonDataPath + "dateselect_lock", false, false);
            DateselectNmData = XmlParser.Read<DateSelect>(commonDataPath + "dateselect_nm_data", false, false);
            DateselectSpData = XmlParser.Read<DateSelect>(commonDataPath + "dateselect_sp_data", false, false);
        }

        private void goNmDateStory(int idx)
        {
            DialogueManager.category = DialogueManager.FolderCategory.date;
            // The story file name is 1-based: idx 0 loads "date1".
            DialogueManager.StoryXml = "date" + (idx + 1);

            if (!isAlbum)
            {
                // Added with +=, so it joins any other OnEndDialogue handler; the captured idx
                // makes the like points and result popup apply to the character chosen here.
                DialogueManager.OnEndDialogue += () =>
                {
                    //일반데이트 마침
                    Singleton<DataTable>.Instance.IsDateDone.data = true;

                    //플로우 초기화
                    Singleton<DataTable>.Instance.FlowState.delete();
                    Singleton<DataTable>.Instance.StorySelect.delete();
                    // 선택 호감도
                    Singleton<DataTable>.Instance.BoyLikeScores.addPoint(idx, NmDateResultData[idx].likePoint);
                    // 결과팝업
                    Singleton<MasterPopUpManager>.Instance.openDateresultpopup(NmDateResultData[idx], null);
                    // 오퍼월
                    BecomeOfferwallAds.Instance.sendFirstTimeExperience("일반 데이트 종료");
                };
            }

            // From the datemap scene the story replaces the map instead of stacking on it; from
            // any other scene it is pushed on top.
            if (BCSceneManager.Instance.CurrentScene().name == SceneList.datemap.ToString())
                BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REPLACE, SceneList.story.ToString());
            else
                BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_PUSH, SceneList.story.ToString());
        }

        private void goSpDateStory(int idx)
        {
            // Every index except 4 first switches character 0 to dateLookData[idx]; index 4 keeps
            // the current look, matching placeClick, which also handles 4 on its own.
            if(idx != 4)
            {
                ShopManager.DateLookMetaData buyData = Singleton<ShopManager>.Instance.dateLookData[idx];
                Singleton<CharacterLookManager>.Instance.lookChangeByID(0, buyData.item.ID);
            }

            DialogueManager.category = DialogueManager.FolderCategory.sp_date;
            DialogueManager.StoryXml = "sp_date" + (idx + 1);

            if (!isAlbum)
            {
                DialogueManager.OnEndDialogue += () =>
                {
                    //스페셜 데이트 마침
                    Singleton<DataTable>.Instance.IsSpDateDone.data = true;

                    //플로우 초기화
                    Singleton<DataTable>.Instance.FlowState.delete();
                    Singleton<DataTable>.Instance.StorySelect.delete();
                    // 선택 호감도
                    Singleton<DataTable>.Instance.BoyLikeScores.addPoint(idx, SpDateResultData[idx].likePoint);
                    // 결과팝업
                    Singleton<MasterPopUpManager>.Instance.openDateresultpopup(SpDateResultData[idx], null);
                    //앨범 해금
                    Singleton<DataTable>.Instance.IsAlbumUnLock[idx, (int)albumManager.Logic.AlbumType.spDate] = true;
                    // 잠금해제 이미지 보여주기
                    Singleton<MasterPopUpManager>.Instance.openIllustSharePopUp(SpDateIllust[idx].ment, null);
                    // 오퍼월
                    BecomeOfferwallAds.Instance.sendFirstTimeExperience("스페셜 데이트 종료");
                };
            }

            if (BCSceneManager.Instance.CurrentScene().name == SceneList.datemap.ToString())
                BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REPLACE, SceneList.story.ToString());
            else
                BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_PUSH, SceneList.story.ToString());
        }

        public void goDateStory(DateType type, int idx)
        {
            // FlowState is set only outside album replay; the end-of-dialogue handlers and giveup
            // delete it again.
            if (!isAlbum)
                Singleton<DataTable>.Instance.FlowState.data = (int)DataTable.STORY_GameState.Date;
            switch (type)
            {
                case DateType.Normal:
                    goNmDateStory(idx);
                    break;
                case DateType.Special:
                    goSpDateStory(idx);
                    break;
            }
        }
    }

    public UILabel title;
    public GameObject giveUpBtn;
    public List<UIButton> placeBtn;
    public GameObject[] placeLock;
    public lookchangesharepopup gLookSharePopup;

    private Logic logic;

    protected override void Awake()
    {
        base.Awake();
        Init();
        baseManager.ActiveBanner(true);
        Singleton<MasterPopUpManager>.Instance.setTopUI(true, true, true, false, true);
    }

    void Init()
    {
        gLookSharePopup = Singleton<MasterPopUpManager>.Instance.gLookChangePopUp;

        logic = new Logic();
        method m = new method();

        // Each button's click calls placeClick with the button itself, and its list index becomes
        // the character index.
        for (int i = 0; i < placeBtn.Count; i++)
            m.setBtnEvent(placeBtn[i], this, "placeClick", placeBtn[i], typeof(UIButton));
        
        setDateMap(dateType);
    }

    void setDateMap(DateType type)
    {
        switch (type)
        {
            case DateType.Normal:
                giveUpBtn.SetActive(false);
                title.text = "일반데이트";
                break;
            case DateType.Special:
                giveUpBtn.SetActive(true);
                title.text = "스페셜데이트";
                break;
        }

        // placeLock[i] mirrors IsCharacterLock[i], so the lock covers and the place buttons share
        // one character index.
        for (int i = 0; i < placeLock.Length; i++)
        {
            placeLock[i].SetActive(Singleton<DataTable>.Instance.IsCharacterLock[i]);
        }
    }

	public void placeClick (UIButton from) {    
        int idx = placeBtn.IndexOf(from);

        // A locked character gets only an information popup and never starts a date, whatever the
        // date type.
        if (Singleton<DataTable>.Instance.IsCharacterLock[idx])
        {
            Singleton<MasterPopUpManager>.Instance.openDateselectlockpopup(logic.DateselectLockData[idx].ment,
                "popup_c_picture" + (idx + 1), logic.DateselectLockData[idx].text);
        }
        else if (dateType == DateType.Normal)
        {
            Singleton<MasterPopUpManager>.Instance.openDateselectnmpopup(idx,
                 logic.DateselectNmData[idx].ment, logic.DateselectNmData[idx].text,
                delegate () {
                    // StorySelect is set before the story starts; the end-of-dialogue handlers and
                    // giveup delete it.
                    Singleton<DataTable>.Instance.StorySelect.data = idx;
                    logic.goDateStory(dateType, idx);
                }
            );
        }
        /* 스페셜 데이트 일 때 별도의 팝업을 생성 */
        else if (dateType == DateType.Special)
        {
            if (idx == 4)
            {
                // Special index 4 reuses the normal select popup with the special text and offers
                // no look to buy.
                Singleton<MasterPopUpManager>.Instance.openDateselectnmpopup(idx, 
                    logic.DateselectSpData[idx].ment, logic.DateselectSpData[idx].text,
                    delegate ()
                    {
                        Singleton<DataTable>.Instance.StorySelect.data = idx;
                        logic.goDateStory(dateType, idx);
                    }
                );
            }
            else
            {
                // Other special indices give the special select popup the matching date look and
                // the share popup.
                ShopManager.DateLookMetaData buyData = Singleton<ShopManager>.Instance.dateLookData[idx];

                Singleton<MasterPopUpManager>.Instance.openDateselectsppopup(
                    buyData, gLookSharePopup,
                    logic.DateselectSpData[idx].ment, string.Empty,
                    logic.DateselectSpData[idx].text,
                    delegate ()
                    {
                        Singleton<DataTable>.Instance.StorySelect.data = idx;
                        logic.goDateStory(dateType, idx);
                    }
                );
            }
        }

        Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.e_button);
    }

    public void giveupClick()
    {
        Singleton<MasterPopUpManager>.Instance.openOkCancelPopUp("스페셜 데이트를\n포기하시겠어요?\n\n일러스트와 호감도를\n 받을 수 없는데 괜찮아요?",
            giveup, "포기할래...", "아니!");
        Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.e_button);
    }

    public void giveup()
    {
        // Giving up marks the special date done and clears the flow and selection, as the end
        // handler does, but grants no like points, album unlock or illustration.
        Singleton<DataTable>.Instance.IsSpDateDone.data = true;
        Singleton<DataTable>.Instance.FlowState.delete();
        Singleton<DataTable>.Instance.StorySelect.delete();

        EndScene();
    }
}
