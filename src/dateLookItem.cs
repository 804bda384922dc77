/// <summary>
/// Binds one date-look shop entry to its list cell: it stores the metadata, passes its item to the
/// base SetItem, and sets the character-box and icon sprites.
/// </summary>
public class dateLookItem : EquipItemManager
{
    ShopManager.DateLookMetaData itemInfo;

    public ShopManager.DateLookMetaData ItemInfo
    {
        get
        {
            return this.itemInfo;
        }
    }

    public UISprite targetCh;
    public UISprite itemIcon;

    public void SetItem(ShopManager.DateLookMetaData item)
    {
        this.itemInfo = item;
        SetItem(item.item);
        int targetChIdx = item.field.targetChIdx;
        this.targetCh.spriteName = "p06_c_box_" + targetChIdx;
        this.itemIcon.spriteName = item.field.IconImage;
    }

}
