/*
 * Entry pop-up for a date that needs a costume item. It shows the item, its price and the target
 * character's stand image, with the OK button when the item is owned and the buy button otherwise.
 * Buying goes through the date look purchase logic, whose callback applies the look and swaps the
 * buttons.
 */
using UnityEngine;

public class dateselectsppopup : boyselectpopup {
    public UISprite itemicon;
    public UILabel itemName;
    public UILabel price;
    public UILabel warningLabel;
    public UI2DSprite standSprite;
    public GameObject okBtn;
    public GameObject buyBtn;

    lookchangesharepopup _sharepopup;
    ShopManager.DateLookMetaData _dateItem;

    public void setDateselectsppopup(ShopManager.DateLookMetaData dateItem, lookchangesharepopup sharepopup
                                     , string charMent, string imgName, string ment, EventDelegate.Callback OnEnter) {
        setBoyselectpopup(charMent, imgName, ment, OnEnter);
        warningLabel.text = string.Format("* 잠입수사를 위해선 {0}이 필요합니다.", dateItem.item.name);
        _dateItem = dateItem;
        itemicon.spriteName = _dateItem.field.IconImage;
        itemName.text = _dateItem.item.name;
        price.text = _dateItem.item.price.ToString();

        loadStandImg(_dateItem.field.targetChIdx);

        setBuyBtn(Singleton<DataTable>.Instance.ItemBuyList.ContainsItem(_dateItem.item.ID));
        
        _sharepopup = sharepopup;
    }

    /// <summary>
    /// The two buttons are always set opposite each other, so exactly one of them is active.
    /// </summary>
    void setBuyBtn(bool isBuy) {
        okBtn.SetActive(isBuy);
        buyBtn.SetActive(!isBuy);
    }

    /// <summary>
    /// chIdx indexes chStandName directly, without the one-above offset the other pop-ups use.
    /// Entry 6 is loaded by its full path.
    /// </summary>
    void loadStandImg(int chIdx) {
        if (chIdx == 6) {
            standSprite.sprite2D = Resources.Load<Sprite>(DataTable.chStandName[6]);
        } else {
            standSprite.sprite2D = Resources.Load<Sprite>("character/stand/" + DataTable.chStandName[chIdx]);
        }
        standSprite.MakePixelPerfect();
    }

    public void buyBtnClick() {
        dateLookList.Logic logic = new dateLookList.Logic(BCSceneManager.Instance.CurrentScene().scene.GetComponent<BCScene>(), _sharepopup);
        logic.BuyItem(_dateItem, buy);
        Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.e_button);
    }

    /// <summary>
    /// Callback passed to BuyItem: applies the bought look by its ID and switches the pop-up to the
    /// OK button.
    /// </summary>
    void buy() {
        Singleton<CharacterLookManager>.Instance.lookChangeByID(0, _dateItem.item.ID, true);
        setBuyBtn(true);
    }
}
