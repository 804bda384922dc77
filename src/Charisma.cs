/*
 * Shows heroine charisma as a bar and a rounded percentage capped at 100%, refreshing on enable
 * and on each change event while enabled.
 */
using UnityEngine;

public class Charisma : MonoBehaviour 
{
	public UIProgressBar progress;
	public UILabel percent;
	
	public void setCharisma(int charisma) {
		float r = charisma/100f;
		if(progress != null) {
			progress.value = r;
		}
		
		percent.text = Mathf.Min (100f, Mathf.Round(r*100)) + "%";
	}
	
	void OnEnable() {
		ShopManager.OnHeroineCharismaChange += setCharisma;
		Singleton<ShopManager>.Instance.updateCharisma();
	}
	
	void OnDisable() {
		ShopManager.OnHeroineCharismaChange -= setCharisma;
	}
}
