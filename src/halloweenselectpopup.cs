/*
 * Drives the festival popup where the player picks one character. For each slot it sets the name
 * and picture, wires buy and enter buttons, and chooses the button state from the saved character
 * lock and purchase data. A purchase goes through presentLookList.Logic, and its static OnBuyItem
 * event reports back to OnItemBuy, which unlocks the bought slot. Entering saves the flow state
 * and story choice, then the nested Logic dresses the character and pushes the story scene. A hook
 * at the end of the dialogue adds like points and shows the result. Giving up marks the festival
 * done after a confirmation.
 */
using System.Collections.Generic;
using UnityEngine;

public class halloweenselectpopup : mLayer
{
    [SerializeField]
    public lookchangesharepopup sharePopup;

    [SerializeField]
    public List<ItemButtonManager> items;

    [SerializeField]
    public UILabel[] priceLabels;

    [SerializeField]
    public UILabel[] names;

    [SerializeField]
    public UISprite[] pictures;

    [SerializeField]
    public GameObject[] locks;

    /// <summary>
    /// Sized to the full present-look list but filled only for unlocked slots 0 to 3, so locked
    /// slots and slot 4 stay null.
    /// </summary>
    ShopManager.PresentLookMetaData[] itemInfos;

    private Logic logic;

    /// <summary>
    /// The buy event is static, so it is subscribed only while this popup is enabled.
    /// </summary>
    void OnEnable()
    {
        presentLookList.Logic.OnBuyItem += OnItemBuy;
    }

    void OnDisable()
    {
        presentLookList.Logic.OnBuyItem -= OnItemBuy;
    }

    public void setHalloweenselectpopup(lookchangesharepopup sharePop)
    {
        sharePopup = sharePop;
        Init();
    }

    private void Init()
    {
        logic = new Logic();
        method method = new method();

        // Slot i uses presentLookData[i], so items cannot outnumber the present-look entries that
        // are read.
        itemInfos = new ShopManager.PresentLookMetaData[Singleton<ShopManager>.Instance.presentLookData.Count];

        for (var i = 0; i < items.Count; i++)
        {
            // Slot i shows character ID i + 1, for example slot 0 with picture "popup_c_picture1".
            int charID = i + 1;
            names[i].text = Singleton<DataTable>.Instance.getChName(charID);
            pictures[i].spriteName = "popup_c_picture" + charID;
            UIButton buyButton = items[i].buyBtn.GetComponent<UIButton>();
            method.setBtnEvent(buyButton, this, "buyBtnClick", items[i], typeof(ItemButtonManager));

            UIButton enterButton = items[i].UnEquipBtn.GetComponent<UIButton>();
            // The unequip button is reused as the enter button and receives the ItemButtonManager,
            // not the UIButton.
            method.setBtnEvent(enterButton, this, "enterBtnClick", items[i], typeof(ItemButtonManager));



            //캐릭터 룩 해금여부
            if (DataTable.Instance.IsCharacterLock[i])
            {
                // A locked character cannot be bought or entered and keeps its lock overlay.
                items[i].setBtnState(EquipItemManager.ItemState.NotSale);
                locks[i].SetActive(true);
            }
            else if (i == 4)
            {
                // Slot 4 needs no festival look and is always enterable.
                items[i].setBtnState(EquipItemManager.ItemState.Equip);
                locks[i].SetActive(false);
            }


            else//캐릭터(이벤트룩) 해금
            {
                //룩 정보
                var lookMeta = Singleton<ShopManager>.Instance.presentLookData[i];
                itemInfos[i] = lookMeta;

                priceLabels[i].text = lookMeta.item.price.ToString();

                //구매한걸 확인
                bool isBought = DataTable.Instance.ItemBuyList.ContainsItem(lookMeta.field.ID);

                // A look already in the purchase list lets the player enter; otherwise it is shown
                // for sale and stays locked.
                if (isBought)
                {
                    items[i].setBtnState(EquipItemManager.ItemState.Equip);
                    locks[i].SetActive(false);
                }
                else
                {
                    items[i].setBtnState(EquipItemManager.ItemState.Sale);
                    locks[i].SetActive(true);
                }
            }
        }
    }

    public void buyBtnClick(ItemButtonManager from)
    {
        int idx = items.IndexOf(from);
        // The look is chosen by slot index, matching the entry Init read for the same slot.
        var lookMeta = Singleton<ShopManager>.Instance.presentLookData[idx];

        // Purchase handling belongs to presentLookList.Logic; the result arrives later through
        // OnItemBuy.
        presentLookList.Logic useLogic = new presentLookList.Logic(BCSceneManager.Instance.CurrentScene().scene.GetComponent<BCScene>(), sharePopup);
        useLogic.BuyItem(lookMeta);

        Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.e_button);
    }

    void OnItemBuy(string itemID)
    {
        int idx = -1;
        // This searches the filled entries of itemInfos, and the last match wins.
        for (int i = 0; i < itemInfos.Length; i++)
        {
            if (itemInfos[i] != null && itemInfos[i].item.ID == itemID)
            {
                idx = i;
            }
        }

        if (idx < 0)
        {
            Debug.LogError("[dev] presentLookList OnItemBuy Can't find item. itemID : " + itemID);
            return;
        }
        // The bought slot switches to enterable and loses its lock, without a full Init.
        items[idx].setBtnState(EquipItemManager.ItemState.Equip);
        locks[idx].SetActive(false);
    }

    public void enterBtnClick(ItemButtonManager from)
    {
        int idx = items.IndexOf(from);
        enter(idx);
        Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.e_button);
    }

    private void enter(int idx)
    {
        Debug.Log("enter : " + idx);

        // The festival flow and the chosen slot are saved before the story starts; both are
        // deleted again when the dialogue ends or the player gives up.
        DataTable.Instance.FlowState.data = (int)DataTable.FLOW_STATE.HALLOWEEN;
        DataTable.Instance.StorySelect.data = idx;

        logic.goHalloweenStory(idx);
    }

    public void giveUpBtnClick()
    {
        Debug.Log("giveUp");
        // giveUp is passed as the popup's callback, so nothing changes until it runs.
        MasterPopUpManager.Instance.openOkCancelPopUp(
            "\n탐정님, \n축제에 가지 않으실건가요?\n\n호감도와 특별한 스토리를 \n받을 수 없는데 괜찮아요?",
            new EventDelegate.Callback(giveUp),
            "응...",
            "참가할래",
            null);
        Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.e_button);
    }

    void giveUp()
    {
        // The state changes run inside the fade callback, then the current scene is told to Init
        // and the popup closes.
        Singleton<baseObj>.Instance.fadeInOut(
            new EventDelegate.Callback(() =>
            {
                DataTable.Instance.IsFestivalDone.data = true;
                DataTable.Instance.FlowState.delete();
                DataTable.Instance.StorySelect.delete();
                BCSceneManager.Instance.CurrentScene().scene.SendMessage("Init");
                EndLayer();
            })
            );
    }

    public class Logic
    {
        const string commonDataPath = "xml/data/festival/";

        List<mClass.DateResult> festivalResultData;

        public Logic()
        {
            // Loads the festival result rows once; they are indexed by character slot when the
            // dialogue ends.
            festivalResultData = XmlParser.Read<mClass.DateResult>(commonDataPath + "festival_result", false, false);
        }

        public void goHalloweenStory(int idx)
        {
            //축제 복장을 안입고 참가를 누를 경우
            if (idx != 4)
            {
                ShopManager.PresentLookMetaData lookMeta = ShopManager.Instance.presentLookData[idx];
                CharacterLookManager.Instance.lookChangeByID(lookMeta.field.targetChIdx, lookMeta.field.ID, true);
            }

            //이벤트 끝나면 실행할것
            DialogueManager.category = DialogueManager.FolderCategory.festival;
            // Slot index 0 loads the story file "festival1", and slot 3 loads "festival4".
            DialogueManager.StoryXml = "festival" + (idx + 1);
            //"festival" + (idx+1) : stroyxml의 파일명
            DialogueManager.OnEndDialogue += () =>
            {
                DataTable.Instance.IsFestivalDone.data = true;
                DataTable.Instance.FlowState.delete();
                DataTable.Instance.StorySelect.delete();
                // idx is captured by the lambda, so slot 2 adds festivalResultData[2].likePoint to
                // character 2's score.
                DataTable.Instance.BoyLikeScores.addPoint(idx, festivalResultData[idx].likePoint);
                MasterPopUpManager.Instance.openDateresultpopup(festivalResultData[idx]);
            };
            // The story scene is pushed, and the handler above runs when its dialogue ends.
            BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_PUSH, SceneList.story.ToString());
        }
    }
}
