/*
 * Displays a reward icon, name and detail text. The detail is wrapped in a color tag, and an empty
 * icon name keeps the current sprite.
 */
using UnityEngine;

public class couponrewardpopup : mLayer {
    public UISprite itemIcon;
    public UILabel itemName;
    public UILabel detail;

    public void setCouponrewardpopup(string iconName, string name, string detail)
    {
        if (iconName != string.Empty)
        {
            itemIcon.spriteName = iconName;
            itemIcon.MakePixelPerfect();
        }
        itemName.text = name;
        this.detail.text = string.Format("[5F3212]{0}[-]", detail);
    }
}
