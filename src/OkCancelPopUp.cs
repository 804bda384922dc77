using UnityEngine;

public class OkCancelPopUp : mLayer {
    public UILabel message;
    public UIButton okBtn;
    public UIButton cancelBtn;
    public UILabel okBtnLabel;
    public UILabel cancelBtnLabel;
    /// <summary>
    /// The chosen callback is held in OnClose and run in Close, so it fires after EndLayer starts
    /// closing rather than during the click. Each setup replaces both callbacks.
    /// </summary>
    EventDelegate.Callback OnCancel;
    EventDelegate.Callback OnOk;
    EventDelegate.Callback OnClose;

    public void setOkCancelPopUp(string mes, EventDelegate.Callback okDel, string okText = "확인", string cancelText = "취소", EventDelegate.Callback cancelDel = null) {
        // An empty argument leaves the current label text unchanged.
        if (mes != string.Empty) {
            message.text = string.Format("[5F3212]{0}[-]", mes);
        }
        if (okText != string.Empty) {
            okBtnLabel.text = okText;
        }
        if (cancelBtnLabel != null && cancelText != string.Empty) {
            cancelBtnLabel.text = cancelText;
        }
        OnOk = okDel;
        // Both buttons' listeners are cleared in Close so that setting the pop-up up again does
        // not stack handlers.
        okBtn.onClick.Add(new EventDelegate(Ok));
        OnCancel = cancelDel;
        cancelBtn.onClick.Add(new EventDelegate(Cancel));
        gameObject.SetActive(true);
    }

    protected override void Close() {
        if (OnClose != null) {
            OnClose();
            OnClose = null;
        }
        okBtn.onClick.Clear();
        cancelBtn.onClick.Clear();
        base.Close();
    }

    public void Ok() {
        if (OnOk != null) {
            OnClose = OnOk;
        }
        EndLayer();
    }

    public void Cancel() {
        if (OnCancel != null) {
            OnClose = OnCancel;
        }
        EndLayer();
    }
}
