/*
 * Extends the choice widget for a two-option paid choice. setPayChoice marks option 0 as the
 * answer, records the shop item, and shows and stores the price only while that item is unbought;
 * isSoldOut re-checks the bought list on every read.
 */
using UnityEngine;

public class PayChoice : Choice
{
    public GameObject priceObj;
    public UILabel CostLabel;

    private int _cost;
    public int cost { get { return _cost; } }

    public bool isSoldOut
    {
        get
        {
            return Singleton<DataTable>.Instance.ItemBuyList.ContainsItem(_itemInfo.field.ID);
            }
    }

    ShopManager.PayChoiceMetaData _itemInfo;
    public ShopManager.PayChoiceMetaData itemInfo { get { return _itemInfo; } }

    public void setPayChoice(string[] texts, int cost, ShopManager.PayChoiceMetaData item)
    {
        setChoice(texts, 0);

        _itemInfo = item;

        priceObj.SetActive(!isSoldOut);
        if (!isSoldOut)
        {
            _cost = cost;
            CostLabel.text = cost.ToString();
        }

        markAnswer();
    }
}
