using UnityEngine;

/// <summary>
/// Shows the one button of an item for its state: Sale buy, UnEquipped equip, Equip unequip,
/// NotSale none.
/// </summary>
public class ItemButtonManager : MonoBehaviour {

	public GameObject buyBtn;
	public GameObject EquipBtn;
	public GameObject UnEquipBtn;

	public void setBtnState(EquipItemManager.ItemState state) {
		setActive(buyBtn, state == EquipItemManager.ItemState.Sale);
		setActive(EquipBtn, state == EquipItemManager.ItemState.UnEquipped);
		setActive(UnEquipBtn, state == EquipItemManager.ItemState.Equip);
	}

	// An item may have no button for a state (the tutorial button has no buy button).
	void setActive(GameObject btn, bool active) {
		if(btn != null) {
			btn.SetActive(active);
		}
	}
}
