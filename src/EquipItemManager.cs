/*
 * Represents one shop item row. SetItem fills the name and price labels from item metadata, and
 * the button handlers forward clicks to whichever listener is attached. setItemState stores the
 * state and passes it to the button.
 */
using UnityEngine;

public class EquipItemManager : MonoBehaviour
{
	public enum ItemState
	{
		Sale,
		UnEquipped,		//장착하기
		Equip,			//장착완료.
		NotSale			//없음
	}
	
	ShopManager.ItemMetaData itemInfo;
	
	public ShopManager.ItemMetaData ItemInfo { get { return itemInfo; }}
	
	public ItemState State;
	
	public UILabel ItemNameLabel;
	public UILabel ItemPriceLabel;
	public ItemButtonManager Button;
	
	public void SetItem(ShopManager.ItemMetaData item)
	{
		itemInfo = item;
		
		ItemNameLabel.text = itemInfo.name;
		ItemPriceLabel.text =  itemInfo.price.ToString();
	}
	
	public delegate void BtnEvent(EquipItemManager from);
	
	public BtnEvent OnBuyBtnClick;
	public BtnEvent OnEquipBtnClick;
	public BtnEvent OnUnEquipBtnClick;
	public BtnEvent OnPreviewClick;
	
	
	public BtnEvent OnPreviewPress;
	public BtnEvent OnPreviewRelease;
	
	/// <summary>
	/// Each handler passes this row to its delegate, so one listener can serve many rows; a click
	/// with no delegate assigned does nothing.
	/// </summary>
	public void BuyBtnClicked() {
		if (OnBuyBtnClick != null)
			OnBuyBtnClick(this);
	}
	
	public void EquipBtnClicked() {
		if (OnEquipBtnClick != null)
			OnEquipBtnClick(this);
	}
	
	
	public void UnEquipBtnClicked() {
		if (OnUnEquipBtnClick != null)
			OnUnEquipBtnClick(this);
	}
	
	public void previewClick() {
		if (OnPreviewClick != null)
			OnPreviewClick(this);
	}
	
	public void previewPress() {
		if (OnPreviewPress != null)
			OnPreviewPress(this);
	}
	
	public void previewRelease() {
		if (OnPreviewRelease != null)
			OnPreviewRelease(this);
	}
	
	public void setItemState(ItemState state) {
		State = state;
		Button.setBtnState(state);
	}
	
	void OnEnable() {
		// Reapplies the stored state on enable so the button matches it after reactivation.
		setItemState(State);
	}
}
