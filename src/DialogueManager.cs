/*
 * Plays a story scene from XML dialogue entries. Awake loads the story named by the static
 * StoryXml and any saved choice record for it, and Start either resumes at that choice or shows
 * the first entry. Each accepted tap then advances dIdx through nextDialogue. An entry can change
 * background and music, play a sound and run up to two direct effects, then show a text line, a
 * three-option choice or a two-option paid choice, which blocks taps until answered. Paid choices
 * queue another story, which EndDialogue loads when the current list runs out; with the queue
 * empty it fires the static end handlers and leaves through nextScene once no popup layer is open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DialogueManager : BCScene
{
    /// <summary>
    /// Root of the story path: LoadStory appends the category folder and the story name, so
    /// category normal and story ep1 give xml/Episode/normal/ep1.
    /// </summary>
    private const string CommonPath = "xml/Episode";

    /// <summary>
    /// Static, so the value persists across scene instances; LoadStory reads it to pick the folder.
    /// </summary>
    public static FolderCategory category = FolderCategory.normal;

    /// <summary>
    /// Read in Awake, so it has to be set before this scene's Awake runs.
    /// </summary>
    public static string StoryXml = "testingEpisode";

    private string nowStoryXml = string.Empty;
    /// <summary>
    /// Story names picked by paid choices, loaded in order by EndDialogue after the current list
    /// ends.
    /// </summary>
    private Queue<string> nextStory = new Queue<string>();
    /// <summary>
    /// Entries of the loaded story. ChoiceNormal and SkipBtnClick overwrite fields in place, so
    /// those changes last until the story is loaded again.
    /// </summary>
    private List<dialogue> Dialogue = new List<dialogue>();
    /// <summary>
    /// Saved choice for the current story: Awake sets it when the restore list holds one,
    /// setRestoreStory replaces it, and it is cleared when the story chain finishes.
    /// </summary>
    private RestoreChoice restoreInfo;
    /// <summary>
    /// Index of the entry on screen. nextDialogue increments before reading, so starting from 0 the
    /// first shown entry is index 1.
    /// </summary>
    private int dIdx = 0;

    /// <summary>
    /// Where moveScene goes after the chain ends; a main or replace move resets it to none, and so
    /// does EndScene.
    /// </summary>
    public static SceneList nextScene = SceneList.none;

    /// <summary>
    /// True while a choice is open or after the chain has ended; DialogueClicked ignores taps while
    /// it is set.
    /// </summary>
    private bool isSelecting = false;
    /// <summary>
    /// Set for dialogueDelay seconds after each accepted tap, so rapid repeat taps are dropped.
    /// </summary>
    private bool isDialogueDelay = false;

    /// <summary>
    /// Last applied background and music; restore records save them, and a skip starts from them.
    /// </summary>
    private string nowBgImg = string.Empty;
    private string nowBgm = string.Empty;

    private StoryObj obj;

    public Choice NormalChoice;
    public PayChoice pChoice;

    /// <summary>
    /// When false, background changes swap at once instead of fading. Start and SkipBtnClick clear
    /// it while they run.
    /// </summary>
    private bool isBgFade = false;

    private float dialogueDelay = 0.1f;

    /// <summary>
    /// Static handlers that run once when the whole story chain ends and are then cleared. EndScene
    /// also clears them, so leaving early runs none.
    /// </summary>
    private static EventDelegate.Callback onEndDialogue;

    public static event EventDelegate.Callback OnEndDialogue
    {
        add { onEndDialogue += value; }
        remove { onEndDialogue -= value; }
    }

    /// <summary>
    /// Index of the selected target character, read live from the data table each time. It indexes
    /// the shop answer table, the paid choice table and the like scores.
    /// </summary>
    private int targetBIdx
    {
        get { return Singleton<DataTable>.Instance.StorySelect.data; }
    }

    public bool IsEndDialogue
    {
        // Also true for an empty story, since 0 entries makes any dIdx count as the end.
        get { return dIdx >= Dialogue.Count; }
    }

    protected override void Awake()
    {
        base.Awake();
        Singleton<MasterPopUpManager>.Instance.setTopUI(true, true, true, false, true);

        baseManager.ActiveBanner(true);

        // obj has to be fetched before LoadStory, which sets the skip button on it.
        obj = GetComponent<StoryObj>();

        LoadStory(StoryXml);

        // The record is looked up under the story just loaded, so only a record saved under this
        // story name resumes here.
        if (Singleton<DataTable>.Instance.RestoreList.containItem(nowStoryXml))
        {
            restoreInfo = Singleton<DataTable>.Instance.RestoreList[nowStoryXml];
        }
    }

    public override void EndScene()
    {
        // Asks for confirmation. The callback clears the static end handlers and nextScene before
        // the base scene end, so leaving midway runs no end handlers and moves to no queued scene.
        Singleton<MasterPopUpManager>.Instance.openOkCancelPopUp("잠깐만요, 탐정님!\n중간에 나가면\n스토리가 완료 되지 않아요.\n\n그래도 나가실건가요?", null, "아니", "응", () =>
        {
            onEndDialogue = null;
            nextScene = SceneList.none;
            base.EndScene();
        });
    }

    void Start()
    {
        // Start에서 첫 배경이 빠르게 바뀌지 않도록 한다.
        isBgFade = false;

        if (restoreInfo != null)
        {
            restoreStory(restoreInfo);
        }
        else
        {
            nextDialogue();
        }

        // By here the background step has already run synchronously, because without a fade
        // nextDialogueProcess meets no yield; later entries fade.
        isBgFade = true;
    }

    void OnEnable()
    {
        // Wires the choice widgets to this manager while enabled; OnDisable clears the same six
        // callbacks.
        NormalChoice.OnChoice = NormalChoiceClicked;
        NormalChoice.OnClose = OnNormalChoiceClose;
        NormalChoice.OnAnswerBtnClick = OnAnswerBtnClicked;
        NormalChoice.OnMarkAnswer = OnMarkAnswer;

        pChoice.OnChoice = PayChoiceClicked;
        pChoice.OnClose = OnPayChoiceClose; 
    }

    void OnDisable()
    {
        NormalChoice.OnChoice = null; 
        NormalChoice.OnClose = null;
        NormalChoice.OnAnswerBtnClick = null;
        NormalChoice.OnMarkAnswer = null;

        pChoice.OnChoice = null;
        pChoice.OnClose = null;
    }

    public void nextDialogue()
    {
        // Advances first and then checks for the end, so the call after the last entry goes to
        // EndDialogue instead of reading past the list.
        dIdx++;

        if (IsEndDialogue)
        {
            EndDialogue();
            return;
        }

        StartCoroutine(nextDialogueProcess());
    }

    IEnumerator nextDialogueProcess()
    {
        // A '#' anywhere in Bg asks for an immediate swap: 'room#' becomes 'room' and skips the
        // fade even when isBgFade is set.
        if (Dialogue[dIdx].Bg != string.Empty)
        {
            nowBgImg = Dialogue[dIdx].Bg;

            string bgData = Dialogue[dIdx].Bg;
            bool cancelFade = false;
            if (bgData.Contains("#"))
            {
                cancelFade = true;
                nowBgImg = bgData.Replace("#", string.Empty);
                Debug.Log("bg : " + nowBgImg);
            }

            // The fade path yields until BgChangeProcess finishes, so this entry's music, sound,
            // effects and text appear only after the new background is in.
            if (isBgFade && !cancelFade)
            {
                yield return StartCoroutine(BgChangeProcess(nowBgImg));
            }
            else
            {
                BgChange(nowBgImg);
            }
        }

        if (Dialogue[dIdx].Bgm != string.Empty)
        {
            nowBgm = Dialogue[dIdx].Bgm;
            Singleton<baseObj>.Instance.playMusic(Dialogue[dIdx].Bgm);
        }

        // Unknown sound ids are logged and skipped instead of played.
        if (Dialogue[dIdx].Sfx != string.Empty)
        {
            if (AudioController.IsValidAudioID(Dialogue[dIdx].Sfx))
                AudioController.Play(Dialogue[dIdx].Sfx);
            else
                Debug.LogError("[lego] no SoundFx : " + Dialogue[dIdx].Sfx);
        }

        DIRECT fx1 = DIRECT.none;
        DIRECT fx2 = DIRECT.none;
        // An Ani value that is not in DIRECT is logged and treated as none, so a bad number in the
        // data only drops that effect.
        if (Enum.IsDefined(typeof(DIRECT), Dialogue[dIdx].Ani_1) || Dialogue[dIdx].Ani_1 == 0)
        {
            fx1 = (DIRECT)Dialogue[dIdx].Ani_1;
        }
        else
        {
            Debug.LogError("[lego]nextDialogue DIRECT error. dIdx : " + dIdx + "/Ani_1 : " + Dialogue[dIdx].Ani_1);
        }

        if (Enum.IsDefined(typeof(DIRECT), Dialogue[dIdx].Ani_2) || Dialogue[dIdx].Ani_2 == 0)
        {
            fx2 = (DIRECT)Dialogue[dIdx].Ani_2;
        }
        else
        {
            Debug.LogError("[lego]nextDialogue DIRECT error. dIdx : " + dIdx + "/Ani_2 : " + Dialogue[dIdx].Ani_2);
        }

        // Both effects run before the branch check. A minicut entry matches none of the cases
        // below; its dialogue box is filled by the minicut popup callback in DirectFx.
        DirectFx(fx1, Dialogue[dIdx].Dt_1);
        DirectFx(fx2, Dialogue[dIdx].Dt_2);

        switch (BranchCheck(Dialogue[dIdx]))
        {
            case BranchType.None:
                setDialogueBox(Dialogue[dIdx]);
                break;
            case BranchType.NormalChoice:
                setNormalChoice(Dialogue[dIdx]);
                break;
            case BranchType.PayChoice:
                setPayChoice(Dialogue[dIdx]);
                break;
        }
    }

    public void EndDialogue()
    {
        // Marking the story as read lets LoadStory show the skip button for it next time.
        Singleton<DataTable>.Instance.ReadXmlList.addItem(nowStoryXml);

        if (nextStory.Count > 0)
        {
            // A queued story replaces the list and dIdx goes back to 0, so its first shown entry
            // is index 1, the same as at Start.
            LoadStory(nextStory.Dequeue());
            dIdx = 0;
            nextDialogue();
        }
        else
        {
            //스토리 시작과 끝 뿐만 아니라 일정 지점에서 어두운 화면이 암전되며 닫히면서 다른 에피소드로 넘어가는 경우가 있습니다. 이러한 상황에서 볼륨과 진동 버튼을 누르조작이 가능한 현상이 있습니다. (2014/10/25)
            isSelecting = true;

            // The whole chain is done, so the saved choice is dropped and a later visit starts
            // from the beginning.
            if (restoreInfo != null)
            {
                Singleton<DataTable>.Instance.RestoreList.removeItem(restoreInfo.StoryXml);
                restoreInfo = null;
            }

            // The handlers are cleared after one run because the field is static and outlives this
            // scene.
            if (onEndDialogue != null)
            {
                onEndDialogue();
                onEndDialogue = null;
            }
            // Leaves only when no popup layer is open; otherwise RemoveLayer moves on when the
            // last layer closes.
            if (!popUpCheck())
                moveScene(nextScene);
        }
    }

    public bool popUpCheck()
    {
        // False only when the dialogue has ended and no layer is open, which lets the scene move
        // on. For example, an ended dialogue with one popup still up gives true, and the move
        // waits.
        return !(IsEndDialogue && GetLayerCount() < 1);
    }

    void moveScene(SceneList scene)
    {
        // none pops this scene, main pops back to the scene named main, and any other value
        // replaces this scene. The last two reset nextScene so a later story does not reuse it.
        switch (scene)
        {
            case SceneList.none:
                BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_POP);
                break;
            case SceneList.main:
                BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_POPFORNAME, scene.ToString());
                nextScene = SceneList.none;
                break;
            default:
                BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REPLACE, scene.ToString());
                nextScene = SceneList.none;
                break;
        }
    }

    public override void RemoveLayer(BCLayer layer)
    {
        base.RemoveLayer(layer);

        // After each layer closes, the scene moves on if the dialogue has ended and that was the
        // last layer; dontClose is set on the closing layer's mLayer first.
        if (!popUpCheck())
        {
            mLayer _mlayer = layer.GetComponent<mLayer>();

            if (_mlayer != null)
                _mlayer.dontClose = true;
            
            moveScene(nextScene);
        }
    }

    void LoadStory(string xmlPath)
    {
        nowStoryXml = xmlPath;

        // The skip button shows in debug skip mode, or for a story already in the read list.
        if (DevelopModeManager.UseSkipDebug)
        {
            obj.skipBtn.SetActive(true);
        }
        else
        {
            obj.skipBtn.SetActive(Singleton<DataTable>.Instance.ReadXmlList.ContainsItem(xmlPath));
        }

        // Replaces the whole entry list; callers reset dIdx themselves.
        Dialogue = XmlParser.Read<dialogue>(string.Format("{0}/{1}/{2}", CommonPath, category.ToString(), xmlPath));
    }

    public void DialogueClicked()
    {
        // Ignores taps while a choice is open, after the chain has ended, and within dialogueDelay
        // of the last accepted tap.
        if (!isSelecting && !isDialogueDelay)
        {
            StartCoroutine(dialogueDelayProcess(dialogueDelay));
            nextDialogue();
        }
    }

    IEnumerator dialogueDelayProcess(float delay)
    {
        isDialogueDelay = true;

        yield return new WaitForSeconds(delay);

        isDialogueDelay = false;
    }

    void setDialogueBox(string name, string ment)
    {
        if (name == string.Empty)
        {
            obj.namelabel.gameObject.SetActive(false);
        }
        else
        {
            obj.namelabel.text = name;
            obj.namelabel.gameObject.SetActive(true);
        }
        obj.mentlabel.text = ment;
    }

    void setDialogueBox(dialogue data)
    {
        string name;

        if (data.name != string.Empty)
        {
            name = data.name;

            // A name of exactly ### becomes the player's name, while ### inside the line is
            // replaced wherever it appears.
            if (name == "###")
            {
                name = Singleton<DataTable>.Instance.UserName.data;
            }
        }
        else
        {
            name = string.Empty;
        }

        string ment;
        if (data.m1 != string.Empty)
        {
            ment = data.m1.Replace("###", Singleton<DataTable>.Instance.UserName.data);           
        }
        else
        {
            ment = string.Empty;
        }
        // The line is wrapped in an NGUI colour tag; an empty line still gets the tag.
        ment = string.Format("[69431E]{0}[-]",ment);

        setDialogueBox(name, ment);
        // Character slots, faces and mask are reapplied for every shown entry.
        obj.character.setCharacter(data.ch_1, data.ch_2, data.ch_3, data.fc);
        obj.character.setFace(data.face_1, data.face_2, data.face_3);
        obj.character.setMask(data.mask);
    }

    void DirectFx(DIRECT fx, string dirDetail)
    {
        switch (fx)
        {
            case DIRECT.none:
                break;
            case DIRECT.minicut:
                // Unlocks the minicut and opens its popup. The current entry's text is shown only
                // when that popup's callback runs, which matches BranchCheck returning Minicut
                // without showing text.
                unlockMinicut(dirDetail);
                GameObject minicutObj = Singleton<MasterPopUpManager>.Instance.openMinicutpopup(dirDetail, () =>
                {
                    setDialogueBox(Dialogue[dIdx]);
                    Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.e_touch);
                });
                minicutObj.GetComponent<mLayer>().isCloseSound = false;
                break;
            case DIRECT.illustOn:
                // The illustration hides the dialogue panel. A touch after Illust.AppearEnd brings
                // the panel back and drops the handler, while sortingOrder 3 stays until an
                // illustOff entry sets it back to 0 and hides the illustration.
                obj.illust.setIllustPopUp(dirDetail, () =>
                {
                    obj.dialogueObj.SetActive(true);
                    obj.illust.OnScreenTouch = null;
                });
                obj.dialogueObj.GetComponent<UIPanel>().sortingOrder = 3;
                obj.dialogueObj.SetActive(false);
                obj.illust.gameObject.SetActive(true);
                break;

            case DIRECT.illustOff:
                obj.dialogueObj.GetComponent<UIPanel>().sortingOrder = 0;
                obj.illust.gameObject.SetActive(false);
                break;
            case DIRECT.InsertImage:
                obj.minipopup.OpenMinipopUp(dirDetail);
                break;

            case DIRECT.fade:
                // The detail picks the animation: in plays fade_in, out plays fade_out, and outin
                // or empty plays fade_inout. Anything else is logged and nothing plays.
                if (dirDetail == "in")
                {
                    Singleton<baseObj>.Instance.fadePanel.GetComponent<Animator>().Play("fade_in");
                }
                else if (dirDetail == "out")
                {
                    Singleton<baseObj>.Instance.fadePanel.GetComponent<Animator>().Play("fade_out");
                }
                else if (dirDetail == "outin" || dirDetail == string.Empty)
                {
                    Singleton<baseObj>.Instance.fadePanel.GetComponent<Animator>().Play("fade_inout");
                }
                else
                    Debug.LogError(string.Format("[lego] DirectFx DIRECT.fade : detail error (Idx : {0}) {1}", Dialogue[dIdx].Idx, dirDetail));

                break;
            case DIRECT.Shake:
                // Each Shake entry sets the amount to 0.3 and enables the shake component again.
                obj.ShakeCamera.shake = 0.3f;
                obj.ShakeCamera.enabled = true;
                break;
            case DIRECT.profile:
                Singleton<MasterPopUpManager>.Instance.openProfilepopup(Singleton<DataTable>.Instance.getChIndexByName(dirDetail));
                break;
            case DIRECT.rainStart:
                // rain1, rain and an empty detail all start the first rain. Turning the object off
                // before turning it on restarts it.
                if (dirDetail == "rain1" || dirDetail == string.Empty || dirDetail == "rain")
                {
                    obj.rain1.gameObject.SetActive(false);
                    obj.rain1.setLoopParticle(true);
                    obj.rain1.gameObject.SetActive(true);
                }
                else if (dirDetail == "rain2")
                {
                    obj.rain2.gameObject.SetActive(false);
                    obj.rain2.setLoopParticle(true);
                    obj.rain2.gameObject.SetActive(true);
                }
                else
                    Debug.LogError(string.Format("[lego] DirectFx DIRECT.rainStart : detail error (Idx : {0}) {1}", Dialogue[dIdx].Idx, dirDetail));
                break;
            case DIRECT.rainEnd:
                // Stops looping on both rains without deactivating them.
                obj.rain1.setLoopParticle(false);
                obj.rain2.setLoopParticle(false);
                break;
            case DIRECT.fallingStar:
                obj.fallingStar.setLoopParticle(true);
                obj.fallingStar.gameObject.SetActive(true);
                break;
            case DIRECT.fallingStarEnd:
                obj.fallingStar.gameObject.SetActive(false);
                break;
            default:
                
                break;
        }
    }

    BranchType BranchCheck(dialogue data)
    {
        // m3 is checked first, so an entry with m3 is a three-option choice even when m2 is also
        // set. m2 alone makes a paid choice, and a minicut in either effect slot comes next; an
        // entry with only m1 and Ani_1 5 gives None.
        if (data.m3 != string.Empty)
        {
            return BranchType.NormalChoice;
        }
        else if (data.m2 != string.Empty)
        {
            return BranchType.PayChoice;
        }
        else if (data.Ani_1 == (int)DIRECT.minicut || data.Ani_2 == (int)DIRECT.minicut)
        {
            return BranchType.Minicut;
        }

        return BranchType.None;
    }

    void setNormalChoice(dialogue data)
    {
        // Taps stay blocked until ChoiceNormal clears isSelecting.
        isSelecting = true;

        string[] texts = new string[]
        {
            data.m1,
            data.m2,
            data.m3,
        };

        // md_1 to md_3 hold like points; an empty value counts as 0, and a non-numeric one makes
        // int.Parse throw.
        int[] values = new int[]
        {
            data.md_1 == string.Empty ? 0 : int.Parse(data.md_1),
            data.md_2 == string.Empty ? 0 : int.Parse(data.md_2),
            data.md_3 == string.Empty ? 0 : int.Parse(data.md_3),
        };

        // Picks the first option with the strictly largest positive value and passes it to
        // setChoice as the answer. Values 3, 5, 5 give index 1, and all zeros give 0.
        int maxIdx = 0;
        int maxValue = 0;

        for (int i = 0; i < values.Length; i++)
        {
            if (values[i] > maxValue)
            {
                maxIdx = i;
                maxValue = values[i];
            }
        }

        NormalChoice.setChoice(texts, maxIdx);
    }

    /// <summary>
    /// 일반 선택지를 클릭했을 때 호출되는 함수
    /// </summary>
    /// <param name="idx"></param>
    public void NormalChoiceClicked(int idx)
    {
        int[] values = new int[]
        {
            Dialogue[dIdx].md_1 == string.Empty ? 0 : int.Parse(Dialogue[dIdx].md_1),
            Dialogue[dIdx].md_2 == string.Empty ? 0 : int.Parse(Dialogue[dIdx].md_2),
            Dialogue[dIdx].md_3 == string.Empty ? 0 : int.Parse(Dialogue[dIdx].md_3),
        };

        // The choice is saved before it is applied, so a restart resumes with this answer.
        setRestoreStory(idx);
        ChoiceNormal(idx);
        NormalChoice.CloseChoice();
    }

    public void ChoiceNormal(int idx)
    {
        // The options are copied before m1 is overwritten, so idx 2 puts m3 into m1 and the chosen
        // text shows as the line. m2 and m3 stay, so the entry still checks as a normal choice,
        // which restoreStory relies on.
        string[] texts = new string[]
        {
            Dialogue[dIdx].m1,
            Dialogue[dIdx].m2,
            Dialogue[dIdx].m3,
        };

        Dialogue[dIdx].m1 = texts[idx];

        setDialogueBox(Dialogue[dIdx]);

        isSelecting = false;
    }

    public void OnNormalChoiceClose(int idx)
    {
        int[] values = new int[]
        {
            Dialogue[dIdx].md_1 == string.Empty ? 0 : int.Parse(Dialogue[dIdx].md_1),
            Dialogue[dIdx].md_2 == string.Empty ? 0 : int.Parse(Dialogue[dIdx].md_2),
            Dialogue[dIdx].md_3 == string.Empty ? 0 : int.Parse(Dialogue[dIdx].md_3),
        };

        // Points are added only for a target index in range. Target 0 choosing option 1 with md_2
        // 5 adds 5 to target 0 and shows +5 over the character whose chIdx is 1.
        if (targetBIdx > -1 && targetBIdx < DataTable.TargetBoyCount)
        {
            Singleton<DataTable>.Instance.BoyLikeScores.addPoint(targetBIdx, values[idx]);
            likeUpAni(values[idx], targetBIdx + 1);
        }
    }

    public void OnAnswerBtnClicked()
    {
        // If the target's answer item is already bought, the answer is marked at once; otherwise
        // the purchase popup opens.
        ShopManager.AnswerMetaData answerMetaData = Singleton<ShopManager>.Instance.answerData[targetBIdx];

        bool isSoldOut = Singleton<DataTable>.Instance.ItemBuyList.ContainsItem(answerMetaData.field.ID);

        if (isSoldOut)
        {
            NormalChoice.markAnswer();
        }
        else
        {
            Singleton<MasterPopUpManager>.Instance.openAnswerbuypopup();
        }
    }

    /// <summary>
    /// 정답버튼을 열어서 정답을 확인했을 때 불리는 메소드
    /// </summary>
    /// <param name="answer">정답 idx</param>
    public void OnMarkAnswer(int answer)
    {
        // Every button except the answer plays the unselect animation.
        int aniHash = Animator.StringToHash("choice_btn_unselect");

        for (int i = 0; i < NormalChoice.ChoiceBtn.Count; i++)
        {
            if (i != answer)
            {
                NormalChoice.ChoiceBtn[i].GetComponent<Animator>().Play(aniHash);
            }
        }
    }

    void setPayChoice(dialogue data)
    {
        isSelecting = true;

        string[] texts = new string[]
        {
            data.m1,
            data.m2,
        };

        // Option 0 is the paid one; its price and shop item come from the current target's paid
        // choice entry.
        ShopManager.PayChoiceMetaData metaData = Singleton<ShopManager>.Instance.payChoiceData[targetBIdx];

        pChoice.setPayChoice(texts, metaData.item.price, metaData);
    }

    /// <summary>
    /// 유료 선택지를 클릭했을 때 호출되는 함수
    /// </summary>
    /// <param name="idx"></param>
    public void PayChoiceClicked(int idx)
    {
        // Only option 0 of an unbought item costs gold; the purchase record, restore save and
        // continuation run in the callback given to GoldManager.loseGold. Option 1, or an item
        // already bought, continues at once.
        if (!pChoice.isSoldOut && idx == 0)
        {

            int p_cost = pChoice.cost;
            GoldManager.loseGold(p_cost, () =>
                {
                    Singleton<DataTable>.Instance.ItemBuyList.addItem(pChoice.itemInfo.item.ID);
                    setRestoreStory(idx);
                    ChoicePay(idx);
                    pChoice.CloseChoice();
                    BecomeOfferwallAds.Instance.sendRetention(pChoice.itemInfo.item.name);
                }, true);
        }
        else
        {
            setRestoreStory(idx);
            ChoicePay(idx);
            pChoice.CloseChoice();
        }
    }

    public void ChoicePay(int idx)
    {
        // For paid choices md_1 and md_2 hold story names, not points; the chosen one is queued
        // and loads when the current list runs out.
        string[] targets = new string[]
        {
            Dialogue[dIdx].md_1,
            Dialogue[dIdx].md_2,
        };

        isSelecting = false;

        var target = targets[idx];

        nextStory.Enqueue(target);
        // Continues the current story; if this entry was the last one, EndDialogue loads the
        // queued story right away.
        nextDialogue();

        if (idx == 0)
        {
            // Captures the minicut name and the target index now, since targetBIdx reads live
            // data. The handler unlocks the album entry and opens the share popup only when the
            // whole chain ends.
            String MinicutName = datemapManager.Logic.NmDateMinicut[targetBIdx].ment;
            int bIdx = targetBIdx;
            onEndDialogue += () =>
                {
                    Debug.Log("targetBIdx : " + bIdx);
                    Singleton<DataTable>.Instance.IsAlbumUnLock[bIdx, (int)albumManager.Logic.AlbumType.minicut] = true;
                    Singleton<MasterPopUpManager>.Instance.openIllustSharePopUp(MinicutName, null, Illust.ResType.minicut);
                };
        }
    }

    public void OnPayChoiceClose(int idx)
    {
    }

    void likeUpAni(int like, int chIdx)
    {
        // Finds the slot showing the target, whose chIdx is targetBIdx + 1; with no match the
        // heart goes to slot 2.
        int tgtIdx = 2;
        Character[] chara = obj.character.characters;
        for (int i = 0; i < chara.Length; i++)
        {
            if (chara[i] != null && chara[i].chIdx == chIdx)
            {
                tgtIdx = i;
                break;
            }
        }

        Vector3 lpos;
        // Slots map to x offsets -180, 0 and 180, so a match in slot 0 puts the heart at (-180, 0,
        // 0).
        switch (tgtIdx)
        {
            case 0:
                lpos = new Vector3(-180, 0, 0);
                break;
            case 1:
                lpos = new Vector3(0, 0, 0);
                break;
            default:
                lpos = new Vector3(180, 0, 0);
                break;
        }
        obj.heartLabel.text = "+" + like.ToString();
        loadHeart(lpos);
    }

    void loadHeart(Vector3 pos)
    {
        // Deactivating before moving and then reactivating makes the heart show again even when it
        // is already active.
        obj.heartup.SetActive(false);
        obj.heartup.transform.localPosition = pos;
        obj.heartup.SetActive(true);
    }

    public void heartAniEnd()
    {
        obj.heartup.SetActive(false);
    }

    void BgChange(string imgName)
    {
        Sprite bgSpr;
        // From asset bundles, the background is the bg bundle's sprite named imgName + .png;
        // otherwise bg/imgName is loaded from Resources.
        if (Singleton<baseObj>.Instance.IsResourceFromBundle)
        {
            AssetBundle bundle = Singleton<AdvancedBundleManager>.Instance.getAssetBundle(AdvancedBundleManager.BundleName.bg.ToString());
            bgSpr = bundle.LoadAsset<Sprite>(imgName + ".png");
        }
        else
        {
            bgSpr = Resources.Load<Sprite>("bg/" + imgName);
        }
        obj.bg.sprite2D = bgSpr;
    }

    IEnumerator BgChangeProcess(string imgName)
    {
        // Controller input is blocked from the start of fade_out until the swap and the start of
        // fade_in; the coroutine does not wait for fade_in to end. animationSkip is set on the
        // character view after every faded change.
        UICamera.ignoreControllerInput = true;

        Singleton<baseObj>.Instance.fadePanel.GetComponent<Animator>().Play("fade_out");
        
        yield return new WaitForSeconds(Singleton<baseObj>.Instance.fadeDuration);

        BgChange(imgName);

        Singleton<baseObj>.Instance.fadePanel.GetComponent<Animator>().Play("fade_in");

        UICamera.ignoreControllerInput = false;

        obj.character.animationSkip = true;
    }

    /// <summary>
    /// 선택시 restoring을 돕기 위해 필요한 정보를 저장시키자.
    /// </summary>
    /// <param name="choice">선택한 값</param>
    void setRestoreStory(int choice)
    {
        // The old record is removed under its own story name, which can differ from nowStoryXml
        // once a queued story has loaded. The new record also becomes restoreInfo.
        if (restoreInfo != null)
        {
            Singleton<DataTable>.Instance.RestoreList.removeItem(restoreInfo.StoryXml);
        }

        Singleton<DataTable>.Instance.RestoreList.addItem(nowStoryXml, restoreInfo = new RestoreChoice(nowStoryXml, choice, dIdx, nowBgm, nowBgImg));
    }

    /// <summary>
    /// 스토리 복원 함수
    /// </summary>
    /// <param name="restore">스토리 선택 복원시 필요한 정보</param>
    void restoreStory(RestoreChoice restore)
    {
        // Restores music and background straight from the record without a fade. It then reapplies
        // the saved choice to the entry at DialogueIdx without showing the options; a record
        // pointing at a non-choice entry is only logged.
        nowBgm = restore.Bgm;
        nowBgImg = restore.BgImg;
        dIdx = restore.DialogueIdx;

        Singleton<baseObj>.Instance.playMusic(nowBgm);
        BgChange(nowBgImg);

        switch (BranchCheck(Dialogue[dIdx]))
        {
            case BranchType.NormalChoice:
                ChoiceNormal(restore.ChoiceNum);
                break;
            case BranchType.PayChoice:
                ChoicePay(restore.ChoiceNum);
                break;
            default:
                Debug.LogError("[lego] DialogueManager restoreStory BranchType error. " + BranchCheck(Dialogue[dIdx]));
                break;
        }
    }

    /// <summary>
    /// skip버튼을 누르면 호출되는 메서드
    /// </summary>
    public void SkipBtnClick()
    {
        Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.e_button);
        // Skipping runs without fades; both exits set isBgFade back to true.
        isBgFade = false;
        string skipBgImg = nowBgImg;
        string skipBgm = nowBgm;

        //현재 dialogue의 다음 dialogue부터 skip 시작
        dIdx++;

        // Scans from the entry after the current one, keeping the last background seen (with '#'
        // removed) and the last music, and stops at the first choice.
        while (!IsEndDialogue)
        {
            if (Dialogue[dIdx].Bg != string.Empty)
            {
                skipBgImg = Dialogue[dIdx].Bg.Replace("#", string.Empty);
            }
            if (Dialogue[dIdx].Bgm != string.Empty)
            {
                skipBgm = Dialogue[dIdx].Bgm;
            }
            if (BranchCheck(Dialogue[dIdx]) == BranchType.NormalChoice || BranchCheck(Dialogue[dIdx]) == BranchType.PayChoice)
            {
                nowBgImg = skipBgImg;
                BgChange(nowBgImg);
                nowBgm = skipBgm;
                Singleton<baseObj>.Instance.playMusic(nowBgm);
                // Steps back two, so the two nextDialogue calls show the entry before the choice
                // with its effects cleared, then the choice itself. A choice at 9 sets dIdx to 7,
                // clears the effects on 8, and shows 8, then 9.
                dIdx -= 2;
                Dialogue[dIdx + 1].Ani_1 = 0;
                Dialogue[dIdx + 1].Ani_2 = 0;
                nextDialogue();
                nextDialogue();
                isBgFade = true;
                return;
            }
            dIdx++;
        }

        nowBgImg = skipBgImg;
        BgChange(nowBgImg);
        nowBgm = skipBgm;
        Singleton<baseObj>.Instance.playMusic(nowBgm);
        // With no choice left, dIdx equals the entry count. With 20 entries dIdx becomes 18, entry
        // 19 is shown without effects, and the second call ends the dialogue.
        dIdx -= 2;
        Dialogue[dIdx + 1].Ani_1 = Dialogue[dIdx + 1].Ani_2 = 0;
        nextDialogue();
        nextDialogue();

        isBgFade = true;
    }

    void unlockMinicut(string minicutName)
    {
        Singleton<DataTable>.Instance.UnlockMinicutList.addItem(minicutName);
    }

    /// <summary>
    /// The names are used as folder names in the story path.
    /// </summary>
    public enum FolderCategory
    {
        normal,
        date,
        sp_date,
        festival,
        ending,
        prologue,
    }

    private enum BranchType
    {
        None,
        NormalChoice,
        PayChoice,
        Minicut,
    }

    /// <summary>
    /// The values match the Ani_1 and Ani_2 numbers in the story data.
    /// </summary>
    public enum DIRECT
    {
        none = 0,
        minicut = 1,
        illustOn = 2,
        illustOff = 3,
        InsertImage = 4,
        fade = 5,
        Shake = 6,
        profile = 7,
        rainStart = 8,
        rainEnd = 9,
        fallingStar = 10,
        fallingStarEnd = 11,
    }

    /// <summary>
    /// One story entry as read by XmlParser. Empty strings mean a field is absent, and md_1 to md_3
    /// hold like points for normal choices but story names for paid ones.
    /// </summary>
    public class dialogue
    {
        public int Ani_1;
        public int Ani_2;
        public int Idx = -1;
        public string Dt_1 = string.Empty;
        public string Dt_2 = string.Empty;
        public string Bg = string.Empty;
        public string Bgm = string.Empty;
        public string Sfx = string.Empty;
        public string name = string.Empty;
        public string ch_1 = string.Empty;
        public int face_1 = 1;
        public string ch_2 = string.Empty;
        public int face_2 = 1;
        public string ch_3 = string.Empty;
        public int face_3 = 1;
        public int fc = -1;
        public string m1 = string.Empty;
        public string m2 = string.Empty;
        public string m3 = string.Empty;
        public string md_1 = string.Empty;
        public string md_2 = string.Empty;
        public string md_3 = string.Empty;
        public int mask = -1;
    }

    /// <summary>
    /// 스토리 선택 복원시 필요한 정보들
    /// </summary>
    public class RestoreChoice
    {
        public string StoryXml = string.Empty;
        public int ChoiceNum = -1;
        public int DialogueIdx = -1;
        public string Bgm = string.Empty;
        public string BgImg = string.Empty;

        public RestoreChoice()
        {
            this.StoryXml = string.Empty;
            this.ChoiceNum = -1;
            this.DialogueIdx = -1;
            this.Bgm = string.Empty;
            this.BgImg = string.Empty;
        }

        public RestoreChoice(string _StoryXml, int _ChoiceNum, int _DialogueIdx, string _Bgm, string _BgImg)
        {
            this.StoryXml = _StoryXml;
            this.ChoiceNum = _ChoiceNum;
            this.DialogueIdx = _DialogueIdx;
            this.Bgm = _Bgm;
            this.BgImg = _BgImg;
        }

        public void test()
        {
            Debug.Log("aaa");
        }
    }
}
