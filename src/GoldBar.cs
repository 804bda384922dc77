/*
 * Shows the player's gold with thousands separators, reading the stored value once on enable and
 * then following gold updates until disabled; its button opens the charge popup.
 */
using UnityEngine;

public class GoldBar : MonoBehaviour 
{
	public UILabel GoldLabel;
	
	void OnEnable()
	{
		// 활성화시에 한번은 무조건 들어가게..
		setGoldUI(Singleton<DataTable>.Instance.Gold.data);		
		GoldManager.goldUIset += setGoldUI;
	}
		
	void OnDisable()
	{
		GoldManager.goldUIset -= setGoldUI;
	}
	
	public void setGoldUI(int gold) {
		GoldLabel.text = gold.ToString("N0");
	}
	
	/// <summary>하트충전 버튼 클릭</summary>
	public void chargeBtnClick()
	{
		Singleton<MasterPopUpManager>.Instance.openGoldchargepopup(0);

		Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.e_button);
	}
}
