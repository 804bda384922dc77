/*
 * A look item with an extra tutorial button: its two click handlers pass the item to whichever
 * equip or unequip delegate the list assigned, if any, and play the button sound either way.
 */
using UnityEngine;

using Framework.Helpers;

public class tutorialLookItem : basicLookItem
{
	//단계가 몇몇이 추가된 버튼
	public ItemButtonManager TutorialBtn;
	public EquipItemManager.BtnEvent OnTutorialEquipClick;
	public EquipItemManager.BtnEvent OnTutorialUnEquipClick;

	public void TutorialEquipBtnClicked(){
		if( OnTutorialEquipClick != null ){
			OnTutorialEquipClick(this);
		}

		//버튼 사운드
		Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.e_button);
	}
		
	public void TutorialUnEquipBtnClicked(){
		if( OnTutorialUnEquipClick != null ){
			OnTutorialUnEquipClick(this);
		}

		//버튼 사운드
		Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.e_button);
	}

	public void setTutorialItemState(EquipItemManager.ItemState state){
		TutorialBtn.setBtnState(state);
	}
}
