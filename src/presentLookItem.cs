/// <summary>
/// Binds one present-look shop entry to its cell: it keeps the metadata, hands its item to the base
/// SetItem and sets the icon sprite.
/// </summary>
public class presentLookItem : EquipItemManager
{
    ShopManager.PresentLookMetaData itemInfo;
    
    public ShopManager.PresentLookMetaData ItemInfo
    {
        get
        {
            return this.itemInfo;
        }
    }

    public UISprite itemIcon;

    public void SetItem(ShopManager.PresentLookMetaData item)
    {
        this.itemInfo = item;
        SetItem(item.item);
        this.itemIcon.spriteName = item.field.IconImage;
    }
}
