/*
 * Runs one shop row that sells an answer item. setItem fills the labels and icon from the
 * metadata, picks the button state from the character lock and the purchase list, and wires the
 * buy button. A click charges the price through GoldManager, and Buy, passed as its callback,
 * records the purchase and marks the row equipped.
 */
using UnityEngine;

public class answerItem : MonoBehaviour
{
    ShopManager.AnswerMetaData itemData;
    public UILabel nameLabel;
    public UILabel priceLabel;
    public UISprite iconSprite;
    public ItemButtonManager button;
    public UIButton buyBtn;
    // Item Set
    public void setItem(ShopManager.AnswerMetaData metaData)
    {
        itemData = metaData;
        nameLabel.text = itemData.item.name;
        priceLabel.text = itemData.item.price.ToString();
        // The icon name is 1-based, so character index 0 uses "popup_c_picture1".
        iconSprite.spriteName = "popup_c_picture" + (itemData.field.targetChIdx+1);

        // The lock check comes first, so a locked character's item shows as not for sale even if
        // it was already bought.
        if (Singleton<DataTable>.Instance.IsCharacterLock[itemData.field.targetChIdx])
        {
            button.setBtnState(EquipItemManager.ItemState.NotSale);
        }
        else if (Singleton<DataTable>.Instance.ItemBuyList.ContainsItem(itemData.field.ID))
        {
            button.setBtnState(EquipItemManager.ItemState.Equip);
        }
        else
        {
            button.setBtnState(EquipItemManager.ItemState.Sale);
        }
        // EventDelegate.Add skips a handler already there, so setting the same row twice still
        // makes one click buy once.
        EventDelegate.Add(buyBtn.onClick, buyBtnClick);
    }

    public void buyBtnClick()
    {
        
        int price = itemData.item.price;

        // The purchase is recorded only when loseGold calls Buy back.
        GoldManager.loseGold(price, Buy);
        Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.e_button);
    }

    void Buy()
    {
        Singleton<DataTable>.Instance.ItemBuyList.addItem(itemData.field.ID);
        button.setBtnState(EquipItemManager.ItemState.Equip);
        BecomeOfferwallAds.Instance.sendRetention(itemData.item.name);
    }

}
