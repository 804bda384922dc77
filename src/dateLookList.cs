/// <summary>
/// Shop list for date looks. Init fills each cell from ShopManager's date-look data in order. The
/// nested Logic runs purchases through a confirm popup, records the item and like points, and opens
/// share popups. After a single purchase, the bought look is equipped on character slot 0, and
/// every cell's state is recomputed from the saved buy list and equipped ID. Logic's static buy
/// event is shared by all Logic instances, and each enabled list subscribes its ItemStateUpdate to
/// it.
/// </summary>
public class dateLookList : lookList
{
    Logic logic;

    /// <summary>
    /// Whichever of Awake or Init runs first creates the Logic; the null check in both keeps one
    /// instance per list.
    /// </summary>
    void Awake()
    {
        if (this.logic == null)
        {
            this.logic = new Logic(this.SceneObj, Singleton<MasterPopUpManager>.Instance.gLookChangePopUp);
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Subscribed only while enabled, so purchases made elsewhere refresh this list's cells;
        // OnDisable removes it again.
        Logic.OnBuyEvent += ItemStateUpdate;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        Logic.OnBuyEvent -= ItemStateUpdate;
    }

    public override void Init()
    {
        this.sharePopup = Singleton<MasterPopUpManager>.Instance.gLookChangePopUp;

        // Cell i takes dateLookData[i], so the data needs at least as many entries as items, and
        // every cell must be a dateLookItem or the cast throws.
        for (int i = 0; i < this.items.Count; i++)
        {
            ((dateLookItem)this.items[i]).SetItem(Singleton<ShopManager>.Instance.dateLookData[i]);
        }

        if (this.logic == null)
        {
            this.logic = new Logic(this.SceneObj, Singleton<MasterPopUpManager>.Instance.gLookChangePopUp);
        }

        base.Init();
    }

    public override void OnItemBuyBtnClick(EquipItemManager from)
    {
        base.OnItemBuyBtnClick(from);

        dateLookItem item = from as dateLookItem;
        int idx = this.items.IndexOf(item);
        // The equip callback runs after the purchase is recorded and before the static buy event,
        // so the look is applied first and a second state refresh follows.
        this.logic.BuyItem(item.ItemInfo, () =>
        {
            EquipItem(idx, item.ItemInfo.item.ID);
        });
    }

    protected override void EquipItem(int itemIdx, string itemID)
    {
        base.EquipItem(itemIdx, itemID);
        Singleton<CharacterLookManager>.Instance.lookChangeByID(0, itemID);
        ItemStateUpdate();
    }

    public override void OnItemUnEquipBtnClick(EquipItemManager from)
    {
        base.OnItemUnEquipBtnClick(from);

        // Unequipping falls back to the default look instead of clearing the slot.
        Singleton<CharacterLookManager>.Instance.lookChangeByID(0, DataTable.DefaultLookID);
        ItemStateUpdate();
    }

    protected override void ItemStateUpdate()
    {
        base.ItemStateUpdate();
        for (int i = 0; i < this.items.Count; i++)
        {
            string itemID = this.items[i].ItemInfo.ID;
            // There are three outcomes: an ID not in the buy list shows Sale, a bought ID matching
            // ItemEquipData[0] shows Equip, and any other bought ID shows UnEquipped.
            if (Singleton<DataTable>.Instance.ItemBuyList.ContainsItem(itemID))
            {
                if (itemID == Singleton<DataTable>.Instance.ItemEquipData[0])
                {
                    this.items[i].setItemState(EquipItemManager.ItemState.Equip);
                }
                else
                {
                    this.items[i].setItemState(EquipItemManager.ItemState.UnEquipped);
                }
            }
            else
            {
                this.items[i].setItemState(EquipItemManager.ItemState.Sale);
            }
        }
    }

    protected override void setCloth(EquipItemManager from)
    {
        base.setCloth(from);
        this.previewObj.changeG1Look(from.ItemInfo.ID);
    }

    public class Logic
    {
        public BCScene _SceneObj;
        public lookchangesharepopup _sharePopup;

        public Logic(BCScene targetScene,
            lookchangesharepopup sharePopup)
        {
            this._SceneObj = targetScene;
            this._sharePopup = sharePopup;
        }
        
        /// <summary>
        /// Static, so it is shared by every Logic instance; OnBuyEvent exposes only add and remove,
        /// and only this class raises it.
        /// </summary>
        static event EventDelegate.Callback buyEvent;

        public static event EventDelegate.Callback OnBuyEvent
        {
            add { buyEvent += value; }
            remove { buyEvent -= value; }
        }

        public void BuyItem(ShopManager.DateLookMetaData itemData, EventDelegate.Callback OnBuy = null)
        {
            // All purchase steps run inside the callback given to the buy-check popup, not when
            // BuyItem is called.
            Singleton<MasterPopUpManager>.Instance.openItembuycheckpopup(itemData.field.ID, () =>
            {
                Singleton<DataTable>.Instance.ItemBuyList.addItem(itemData.field.ID);
                // Like points go to index targetChIdx - 1, so a targetChIdx of 2 credits score
                // slot 1.
                Singleton<DataTable>.Instance.BoyLikeScores.addPoint(itemData.field.targetChIdx - 1, itemData.field.likePoint);

                if (OnBuy != null) OnBuy();
                if (buyEvent != null) buyEvent();

                openSharePopUp(0, itemData.item.ID);
                BecomeOfferwallAds.Instance.sendRetention(itemData.item.name);
            });
        }

        /// <summary>
        /// Records several looks at once with no confirm popup, looking each ID up through
        /// getDateLookData, then fires the callback and the buy event once for the whole batch.
        /// </summary>
        public void BuyItems(string[] itemIDs, EventDelegate.Callback OnBuy = null)
        {
            for (int i =0; i < itemIDs.Length; i++)
            {
                ShopManager.DateLookMetaData itemData = Singleton<ShopManager>.Instance.getDateLookData(itemIDs[i]);
                Singleton<DataTable>.Instance.ItemBuyList.addItem(itemData.item.ID);
                Singleton<DataTable>.Instance.BoyLikeScores.addPoint(itemData.field.targetChIdx - 1, itemData.field.likePoint);
                BecomeOfferwallAds.Instance.sendRetention(itemData.item.name);
            }
            
            if (OnBuy != null) OnBuy();
            if (buyEvent != null) buyEvent();
            
            openSharePopUpList(0, itemIDs);
        }

        void openSharePopUp(int chIdx, string itemID)
        {
            this._sharePopup.setLookchangesharepopup(chIdx, itemID);
            this._SceneObj.AddLayer(this._sharePopup);
        }

        void openSharePopUpList(int chIdx, string[] itemIDs)
        {
            // groupId stays raised while the chained popups run and is lowered by the end callback
            // after the last one.
            this._sharePopup.groupId++;
            this.openWaitSharePopUp(chIdx, itemIDs, () =>
            {
                this._sharePopup.groupId--;
            });
        }

        /// <summary>
        /// Shows one share popup per ID in sequence, switching the look to each item first; each
        /// popup's callback recurses with idx + 1, and reaching the array length runs EndProcess.
        /// For 3 IDs this shows popups 0, 1 and 2 and then ends; an empty array ends at once.
        /// </summary>
        void openWaitSharePopUp(int chIdx, string[] itemIDs, EventDelegate.Callback EndProcess = null, int idx = 0)
        {
            if (idx >= itemIDs.Length)
            {
                if (EndProcess != null) EndProcess();
            }
            else
            {
                Singleton<CharacterLookManager>.Instance.lookChangeByID(chIdx, itemIDs[idx]);

                this._sharePopup.setLookchangesharepopup(chIdx, itemIDs[idx], () =>
                {
                    this.openWaitSharePopUp(chIdx, itemIDs, EndProcess, idx + 1);
                });
                this._SceneObj.AddWaitLayer(this._sharePopup);
            }
        }
    }
}
