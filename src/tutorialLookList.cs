/*
 * Look list for the tutorial, where items can be tried on without being bought. nowEquipItemID
 * records the look shown on slot 0, and every equip and unequip path, tutorial or normal, updates
 * it. Init routes each item's tutorial clicks here and seeds the ID from the saved slot-0 equip
 * data.
 */
using UnityEngine;

public class tutorialLookList : basicLookList {

	//to pull data out
	public string nowEquipItemID;	//현재 장착중인 아이템의 아이디
	public Charisma charismaObj;
	public override void Init ()
	{
		for( int i = items.Count - 1; i > -1; i-- ){
			tutorialLookItem temp = items[i] as tutorialLookItem;
			temp.OnTutorialEquipClick = OnTutorialEquipClick;
			temp.OnTutorialUnEquipClick = OnTutorialUnEquipClick;
		}
		nowEquipItemID = Singleton<DataTable>.Instance.ItemEquipData[0];
		base.Init ();
	}

	public void OnTutorialEquipClick(EquipItemManager from){
		Singleton<CharacterLookManager>.Instance.lookChangeByID(0, from.ItemInfo.ID);
		nowEquipItemID = from.ItemInfo.ID;
		ItemStateUpdate();

		tutorialLookItem fromTutorial = from as tutorialLookItem;	//타입캐스팅
		// Shows owned charisma plus the tried item's, e.g. 40 owned and an item worth 5 displays
		// 45, whether or not the item is bought.
		charismaObj.setCharisma(Singleton<ShopManager>.Instance.getTotalCharisma() + fromTutorial.ItemInfo.field.charisma);

		if( particle != null ){
			particle.SetActive(false);
			particle.SetActive(true);	//opacity가 0이라 가능
			AudioController.Play("03 look");
		}
		//버튼 사운드
		Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.e_button);
	}

	public void OnTutorialUnEquipClick(EquipItemManager from){
		// The default look is the one used when unequipped, here and in OnItemUnEquipBtnClick.
		Singleton<CharacterLookManager>.Instance.lookChangeByID(0, DataTable.DefaultLookID, true);
		nowEquipItemID = DataTable.DefaultLookID;
		ItemStateUpdate();
		//버튼 사운드
		Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.e_button);
	}


	protected override void EquipItem (int itemIdx, string itemID)
	{
		nowEquipItemID = itemID;
		base.EquipItem (itemIdx, itemID);
	}

	public override void OnItemUnEquipBtnClick (EquipItemManager from)
	{
		nowEquipItemID = DataTable.DefaultLookID;
		base.OnItemUnEquipBtnClick (from);
	}

	/// <summary>
	/// Owned items get the normal Equip or UnEquipped state; unowned ones stay on Sale, but their
	/// tutorial button still shows whether they are the tried-on look.
	/// </summary>
	protected override void ItemStateUpdate ()
	{
		for(int i = items.Count - 1; i > -1; i--)
		{
			string temp_itemID = items[i].ItemInfo.ID;

			//손에 넣었으면...
			if( Singleton<DataTable>.Instance.ItemBuyList.ContainsItem(temp_itemID) )
			{
				if(temp_itemID == nowEquipItemID){
					items[i].setItemState(EquipItemManager.ItemState.Equip);
				}else{
					items[i].setItemState(EquipItemManager.ItemState.UnEquipped);
				}
			}
			else	//아직 안 샀으면 판매중이라는 말이됌
			{
				items[i].setItemState(EquipItemManager.ItemState.Sale);
				tutorialLookItem fromTutorial = items[i] as tutorialLookItem;	//타입캐스팅

				if(temp_itemID == nowEquipItemID){
					fromTutorial.setTutorialItemState(EquipItemManager.ItemState.Equip);
				}else{
					fromTutorial.setTutorialItemState(EquipItemManager.ItemState.UnEquipped);
				}
			}
		}

		//보유 매력업뎃하자
		Singleton<ShopManager>.Instance.updateCharisma();
	}

}
