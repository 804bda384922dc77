using UnityEngine;

/// <summary>
/// Shows a minicut; a touch on it closes the popup and then runs the close callback.
/// </summary>
public class minicutpopup : mLayer {
	public Illust illust;

	EventDelegate.Callback OnClose;

	public void setMinicutpopup(string imgName, EventDelegate.Callback onClose = null) {
		OnClose = onClose;
		illust.setIllustPopUp(imgName, OnScreenTouch, Illust.ResType.minicut);
	}

	void OnScreenTouch() {
		EndLayer();
	}

	protected override void Close() {
		EventDelegate.Callback del = OnClose;
		OnClose = null;
		base.Close();
		if (del != null) {
			del();
		}
	}
}
