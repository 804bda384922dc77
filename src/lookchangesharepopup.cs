using UnityEngine;

/// <summary>
/// Shows a character wearing a look after it is bought or changed; the close callback runs after
/// the popup has closed, so it may show the popup again for the next look.
/// </summary>
public class lookchangesharepopup : mLayer {
	public previewManager preview;

	/// <summary>
	/// Raised by callers while a chain of these popups is open.
	/// </summary>
	public int groupId = 0;

	int chIdx = 0;
	string itemID = string.Empty;
	EventDelegate.Callback OnClose;

	public void setLookchangesharepopup(int chIdx, string itemID, EventDelegate.Callback onClose = null) {
		this.chIdx = chIdx;
		this.itemID = itemID;
		OnClose = onClose;
		preview.loadCharacter(chIdx, itemID);
	}

	protected override void Close() {
		EventDelegate.Callback del = OnClose;
		OnClose = null;
		base.Close();
		if (del != null) {
			del();
		}
	}

	public void closeBtnClick() {
		EndLayer();
	}

	public void shareBtnClick() {
		Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.e_button);
		// Sign-in comes first; the player shares again once signed in.
		if (!SPTwitter.Instance.IsAuthed) {
			SPTwitter.Instance.AuthenticateUser();
			return;
		}
		string itemName = itemID != string.Empty ? Singleton<ShopManager>.Instance.getItemData(itemID).name : Singleton<DataTable>.Instance.getChName(chIdx);
		SPTwitter.Instance.Post(string.Format("{0} ▶{1}", itemName, baseManager.Shared_URL));
	}
}
