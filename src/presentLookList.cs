/*
 * Shop list of character looks that can be bought, equipped and unequipped. Init fills each item
 * from ShopManager's presentLookData by position, and ItemStateUpdate marks each one as Sale,
 * Equip or UnEquipped. Buying goes through the nested Logic class: after the buy popup is
 * confirmed, it records the purchase, adds like points, raises the static OnBuyItem event and
 * opens the share popup. The list handles that event by equipping the item, using isShare to skip
 * a second look-change popup.
 */
using UnityEngine;
using System;

public class presentLookList : lookList
{
    public lookchangesharepopup lookChangePopup;
    public Transform prevObj;

    private presentLookList.Logic logic;
    private bool isShare = false;

    void Awake()
    {
        // Logic is created here or in Init, whichever runs first.
        if (this.logic == null) { this.logic = new Logic(this.SceneObj, this.sharePopup); }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // OnBuyItem is static, so every enabled list receives each purchase.
        Logic.OnBuyItem += OnItemBuy;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        Logic.OnBuyItem -= OnItemBuy;
    }

    public override void Init()
    {
        for (int i = 0; i < this.items.Count; i++)
        {
            presentLookItem item = (presentLookItem)this.items[i];
            // Needs presentLookData to have at least as many entries as items.
            item.SetItem(Singleton<ShopManager>.Instance.presentLookData[i]);
        }
        if (this.logic == null) { this.logic = new Logic(this.SceneObj, this.sharePopup); }
        base.Init();
    }

    protected override void ItemStateUpdate()
    {
        base.ItemStateUpdate();

        for (int i = 0; i < this.items.Count; i++)
        {
            presentLookItem item = (presentLookItem)this.items[i];
            string itemID = item.ItemInfo.field.ID;
            if (Singleton<DataTable>.Instance.ItemBuyList.ContainsItem(itemID) == true)
            {
                // Bought and currently equipped on its target character shows Equip; bought but
                // not equipped shows UnEquipped; not bought shows Sale.
                if (itemID == Singleton<DataTable>.Instance.ItemEquipData[item.ItemInfo.field.targetChIdx])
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

    public override void OnItemBuyBtnClick(EquipItemManager from)
    {
        base.OnItemBuyBtnClick(from);

        presentLookItem target = from as presentLookItem;

        logic.BuyItem(target.ItemInfo);
    }

    void OnItemBuy(string itemID)
    {
        int targetIdx = -1;
        for (int i = 0; i < this.items.Count; i++)
        {
            // Keeps the last matching index when IDs repeat.
            if (this.items[i].ItemInfo.ID == itemID)
            {
                targetIdx = i;
            }
        }

        if (targetIdx < 0)
        {
            Debug.LogError("[dev] presentLookList OnItemBuy Can't find item. itemID : " + itemID);
            return;
        }

        // Set before equipping so EquipItem skips its own popup, since Logic opens the share popup
        // after raising OnBuyItem.
        this.isShare = true;
        EquipItem(targetIdx, itemID);
    }

    protected override void EquipItem(int itemIdx, string itemID)
    {
        base.EquipItem(itemIdx, itemID);

        presentLookItem target = this.items[itemIdx] as presentLookItem;
        Singleton<CharacterLookManager>.Instance.lookChangeByID(target.ItemInfo.field.targetChIdx, itemID, true);
        this.items[itemIdx].setItemState(EquipItemManager.ItemState.Equip);
        // A direct equip shows the look-change popup; an equip after a purchase only resets
        // isShare.
        if (!this.isShare)
        {
            popLookChange(target.ItemInfo.field.targetChIdx, itemID);
        }
        else
        {
            this.isShare = false;
        }
    }

    public override void OnItemUnEquipBtnClick(EquipItemManager from)
    {
        base.OnItemUnEquipBtnClick(from);

        presentLookItem target = from as presentLookItem;
        int targetIdx = this.items.IndexOf(target);
        // An empty item ID puts the target character back without a look.
        Singleton<CharacterLookManager>.Instance.lookChangeByID(target.ItemInfo.field.targetChIdx, string.Empty, true);
        this.items[targetIdx].setItemState(EquipItemManager.ItemState.UnEquipped);
        if (!this.isShare)
        {
            popLookChange(target.ItemInfo.field.targetChIdx, string.Empty);
        }
        else
        {
            this.isShare = false;
        }
    }
    protected override void setCloth(EquipItemManager from)
    {
        base.setCloth(from);

        // Resets the preview rotation before a new preview character is loaded.
        this.prevObj.localRotation = Quaternion.identity;
        presentLookItem target = from as presentLookItem;
        previewObj.loadCharacter(target.ItemInfo.field.targetChIdx, from.ItemInfo.ID);
    }

    private void popLookChange(int chIdx, string itemID)
    {
        this.lookChangePopup.setLookchangesharepopup(chIdx, itemID, null);
        this.SceneObj.AddLayer(this.lookChangePopup);
    }

    public class Logic
    {
        public BCScene _SceneObj;
        public lookchangesharepopup _sharePopup;

        public delegate void itemBuyDel(string itemID);
        public static event itemBuyDel OnBuyItem;

        public Logic(BCScene targetScene, lookchangesharepopup sharePopup)
        {
            this._SceneObj = targetScene;
            this._sharePopup = sharePopup;
        }

        public void BuyItem(ShopManager.PresentLookMetaData itemData)
        {
            Singleton<MasterPopUpManager>.Instance.openItembuycheckpopup(
                itemData.field.ID,
                delegate()
                {
                    Singleton<DataTable>.Instance.ItemBuyList.addItem(itemData.field.ID);
                    // Like scores are indexed from zero while targetChIdx is not, so character
                    // index 1 adds to score 0.
                    Singleton<DataTable>.Instance.BoyLikeScores.addPoint(itemData.field.targetChIdx - 1, itemData.field.likePoint);
                    if (OnBuyItem != null)
                    {
                        // Raised before the share popup opens, so enabled lists equip the item
                        // first.
                        OnBuyItem(itemData.item.ID);
                    }
                    openSharePopUp(itemData.field.targetChIdx, itemData.item.ID);
                    BecomeOfferwallAds.Instance.sendRetention(itemData.item.name);
                }
            );
        }

        private void openSharePopUp(int chIdx, string itemID)
        {
            this._sharePopup.setLookchangesharepopup(chIdx, itemID, null);
            this._SceneObj.AddLayer(this._sharePopup);
        }
    }
}
