/*
 * Shop list of basic looks for character 0. The nested Logic handles a purchase: a confirm popup,
 * then buyProcess records the item, updates charisma, runs the caller's callback and the static
 * OnBuyEvent, and opens a share popup. While enabled, the list subscribes ItemStateUpdate to
 * OnBuyEvent, equips a bought item through the purchase callback, and recomputes each row's state
 * from the purchase list and the look ID equipped in slot 0.
 */
using UnityEngine;
using mClass;

public class basicLookList : lookList {

    public class Logic
    {
        public BCScene _SceneObj;
        public lookchangesharepopup _sharePopup;

        public Logic(BCScene targetScene, lookchangesharepopup sharePopup)
        {
            _SceneObj = targetScene;
            _sharePopup = sharePopup;
        }

        /// <summary>
        /// Static, so every enabled basicLookList refreshes when any Logic instance finishes a
        /// purchase; each list removes its handler in OnDisable.
        /// </summary>
        public static event EventDelegate.Callback OnBuyEvent;


        public void BuyItem(ShopManager.BasicLookMetaData itemData, EventDelegate.Callback OnBuy = null)
        {
            Singleton<MasterPopUpManager>.Instance.openItembuycheckpopup(itemData.field.ID,
            delegate ()
            {
                buyProcess(itemData, OnBuy);
            }
            );
        }

        public void buyProcess(ShopManager.BasicLookMetaData itemData, EventDelegate.Callback OnBuy = null)
        {
            Singleton<DataTable>.Instance.ItemBuyList.addItem(itemData.field.ID);
            Singleton<ShopManager>.Instance.updateCharisma();

            // The per-call callback runs before the shared event, so when the caller equips in its
            // callback, listeners already see the item equipped.
            if (OnBuy != null)
                OnBuy.Invoke();

            if (OnBuyEvent != null)
                OnBuyEvent.Invoke();

            // The share popup always targets character 0, matching the lookChangeByID(0, ...)
            // calls in this list.
            openSharePopUp(0, itemData.item.ID);

            BecomeOfferwallAds.Instance.sendRetention(itemData.item.name); // 오퍼월
        }

        private void openSharePopUp(int chIdx, string itemID)
        {
            _sharePopup.setLookchangesharepopup(chIdx, itemID);
            _SceneObj.AddLayer(_sharePopup);
        }
    }

    protected Logic logic;

    void Awake()
    {
        // Logic may also be created in Init; the null check in both places keeps a single instance
        // whichever runs first.
        if (logic == null)
        {
            logic = new Logic(SceneObj, Singleton<MasterPopUpManager>.Instance.gLookChangePopUp);
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        Logic.OnBuyEvent += ItemStateUpdate;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        Logic.OnBuyEvent -= ItemStateUpdate;
    }

    public override void Init()
    {
        sharePopup = Singleton<MasterPopUpManager>.Instance.gLookChangePopUp;

        // Row i is filled from basicLookData[i], so there can't be more rows than entries; the
        // cast assumes every row is a basicLookItem.
        for (int i = 0; i < items.Count; i++)
        {
            basicLookItem item = items[i] as basicLookItem;
            item.SetItem(Singleton<ShopManager>.Instance.basicLookData[i]);
        }

        if (logic == null)
        {
            logic = new Logic(SceneObj, Singleton<MasterPopUpManager>.Instance.gLookChangePopUp);
        }

        base.Init();
    }

    public override void OnItemBuyBtnClick(EquipItemManager from)
    {
        base.OnItemBuyBtnClick(from);

        var item = from as basicLookItem;
        // The index is captured now because the equip callback runs later, after the confirm
        // popup, and must target this row.
        var idx = items.IndexOf(item);

        logic.BuyItem(item.ItemInfo, delegate ()
        {
            EquipItem(idx, item.ItemInfo.item.ID);
        }
        );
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

        // Unequipping sets character 0 to the default look rather than leaving it without a
        // look.
        Singleton<CharacterLookManager>.Instance.lookChangeByID(0, DataTable.DefaultLookID);
        ItemStateUpdate();
    }

    protected override void ItemStateUpdate()
    {
        base.ItemStateUpdate();

        for (int i = 0; i < items.Count; i++)
        {
            string id = items[i].ItemInfo.ID;
            if (Singleton<DataTable>.Instance.ItemBuyList.ContainsItem(id))
            {
                // ItemEquipData[0] holds character 0's equipped look: an owned item matching it is
                // Equip, other owned items are UnEquipped, and unowned ones are Sale.
                if (id == Singleton<DataTable>.Instance.ItemEquipData[0])
                {
                    items[i].setItemState(EquipItemManager.ItemState.Equip);
                }
                else
                {
                    items[i].setItemState(EquipItemManager.ItemState.UnEquipped);
                }
            }
            else
            {
                items[i].setItemState(EquipItemManager.ItemState.Sale);
            }
        }
    }

    protected override void setCloth(EquipItemManager from)
    {
        base.setCloth(from);

        previewObj.changeG1Look(from.ItemInfo.ID);

    }
}
