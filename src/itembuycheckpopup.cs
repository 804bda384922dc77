/*
 * Shows a confirmation popup for buying an item. It resolves the item's type, fills the icon,
 * name, price and detail through one common setter, and shows either charisma or heart and
 * character stats. Confirming spends the stored price through GoldManager, and buy runs the
 * caller's callback and closes the popup.
 */
using UnityEngine;

public class itembuycheckpopup : mLayer
{
    [SerializeField]
    public UISprite itemIcon;
    [SerializeField]
    public UILabel itemName;
    [SerializeField]
    public UILabel priceLabel;
    [SerializeField]
    public UILabel detail;
    [SerializeField]
    public UISprite chIcon;
    [SerializeField]
    public GameObject heartObj;
    [SerializeField]
    public GameObject charismaObj;
    [SerializeField]
    public UILabel heartLabel;
    [SerializeField]
    public UILabel charismaLabel;

    /// <summary>
    /// Kept from the last setter call so that buyBtnClick charges the same price that was shown.
    /// </summary>
    int price;

    /// <summary>
    /// Caller's action, run after the gold is spent; it may be null.
    /// </summary>
    EventDelegate.Callback _OnClick;

    public void setItembuycheckpopup(string itemID, EventDelegate.Callback OnClick)
    {

        ShopManager.ItemMetaData itemData = Singleton<ShopManager>.Instance.getItemData(itemID);
        // The stored type number is cast to ITEMTYPE to pick the matching lookup and stat display.
        ShopManager.ITEMTYPE itemType = (ShopManager.ITEMTYPE)itemData.itemType;


        switch (itemType)
        {
            // Basic looks show a charisma bonus and hide the heart and character icon.
            case ShopManager.ITEMTYPE.BasicLook: //일반룩일 경우
                var bItemData = Singleton<ShopManager>.Instance.getBasicLookData(itemID);
                setItembuycheckpopup(bItemData, OnClick);

                heartObj.SetActive(false);
                chIcon.gameObject.SetActive(false);
                charismaObj.SetActive(true);
                charismaLabel.text = "+" + bItemData.field.charisma;
                break;
            case ShopManager.ITEMTYPE.DateLook: //데이트룩일 경우
                var dItemData = Singleton<ShopManager>.Instance.getDateLookData(itemID);
                setItembuycheckpopup(dItemData, OnClick);

                heartObj.SetActive(true);
                chIcon.gameObject.SetActive(true);
                charismaObj.SetActive(false);
                // Date looks show the target character's icon, for example "p06_c_box_2" for
                // targetChIdx 2, and their like points.
                chIcon.spriteName = "p06_c_box_" + dItemData.field.targetChIdx;
                heartLabel.text = "+" + dItemData.field.likePoint;
                break;

            case ShopManager.ITEMTYPE.PresentLook:
                var pItemData = Singleton<ShopManager>.Instance.getPresentLookData(itemID);
                setItembuycheckpopup(pItemData, OnClick);

                heartObj.SetActive(true);
                chIcon.gameObject.SetActive(true);
                charismaObj.SetActive(false);
                // Present looks use the same heart and character display as date looks.
                chIcon.spriteName = "p06_c_box_" + pItemData.field.targetChIdx;
                heartLabel.text = "+" + pItemData.field.likePoint;
                break;

            // Unsupported types only log, so the labels, price and callback stay as they were.
            default:
                Debug.LogError("[dev] setItemBuycheckpopup unsupported type.");
                break;
        }
    }

    /// <summary>
    /// Each typed overload only unpacks its metadata into the common five-argument setter.
    /// </summary>
    private void setItembuycheckpopup(ShopManager.BasicLookMetaData bItemData, EventDelegate.Callback OnClick)
    {
        setItembuycheckpopup(bItemData.field.IconImage, bItemData.item.name, bItemData.item.price, bItemData.item.detail, OnClick);
    }

    private void setItembuycheckpopup(ShopManager.DateLookMetaData dItemData, EventDelegate.Callback OnClick)
    {
        setItembuycheckpopup(dItemData.field.IconImage, dItemData.item.name, dItemData.item.price, dItemData.item.detail, OnClick);
    }

    private void setItembuycheckpopup(ShopManager.PresentLookMetaData pItemData, EventDelegate.Callback OnClick)
    {
        setItembuycheckpopup(pItemData.field.IconImage, pItemData.item.name, pItemData.item.price, pItemData.item.detail, OnClick);
    }

    public void setItembuycheckpopup(string iconName, string name, int price, string detail, EventDelegate.Callback OnClick)
    {
        itemIcon.spriteName = iconName;
        // Resizes the sprite to its native pixel size, so icons of different sizes display
        // correctly.
        itemIcon.MakePixelPerfect();
        itemName.text = name;
        this.price = price;
        priceLabel.text = price.ToString();
        this.detail.text = detail;

        _OnClick = OnClick;
    }

    public void buyBtnClick()
    {
        // buy is handed to loseGold as its callback instead of being called directly here.
        GoldManager.loseGold(price, new EventDelegate.Callback(buy));
        Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.e_button);
    }

    void buy()
    {
        if (_OnClick != null)
        {
            _OnClick.Invoke();
        }
        EndLayer();
    }
}
