/*
 * Extends the coupon reward popup: it sets a tag label, then fills the rest through the base
 * method.
 */
using UnityEngine;

public class goldrewardpopup : couponrewardpopup {
    [SerializeField]
    public UILabel tagLabel;
    public void setGoldrewardpopup(string tag, string iconName, string itemName, string ment)
    {
        tagLabel.text = tag;
        setCouponrewardpopup(iconName, itemName, ment);
    }
}
