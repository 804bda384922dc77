/*
 * Fills each answer item slot from the shop's answer data at the same index, so answerData must
 * hold at least as many entries as there are items.
 */
using UnityEngine;

public class answerbuypopup : mLayer {
    #region inspector
    public answerItem[] items;
    #endregion

	public void setAnswerbuypopup() {
        Init();
	}

    void Init() {
        for (int i = 0; i < items.Length; i++) {
            items[i].setItem(Singleton<ShopManager>.Instance.answerData[i]);
        }
    }
}
