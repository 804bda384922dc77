/*
 * Shop entry for a basic look: keeps the look metadata for the list to read, passes its shared
 * item part to the base SetItem and shows the charisma and icon.
 */
using UnityEngine;

public class basicLookItem : EquipItemManager {

    ShopManager.BasicLookMetaData itemInfo;
    public ShopManager.BasicLookMetaData ItemInfo
    {
        get { return itemInfo;  }
    }

    public UILabel charismaLabel;
    public UISprite Icon;

    // Item Set
    public void SetItem(ShopManager.BasicLookMetaData item)
    {
        itemInfo = item;
        SetItem(item.item);

        charismaLabel.text = "매력+" + item.field.charisma;
        Icon.spriteName = item.field.IconImage;
    }
}
