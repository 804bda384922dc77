/*
 * Single-button message pop-up. Its optional callback runs from Close and is then cleared, so it
 * fires once per setup.
 */
using UnityEngine;

public class OkPopUpManager : mLayer {

    public UILabel messageLabel;
    public UILabel btnLabel;

    EventDelegate.Callback okDel;

    protected override void Close() {
        if (okDel != null) {
            okDel();
            okDel = null;
        }
        base.Close();
    }

    public void setOkPopUp(string mes, EventDelegate.Callback del = null, string btnText = "") {
        if (mes != string.Empty) {
            messageLabel.text = string.Format("[5F3212]{0}[-]", mes);
        }
        // A null del keeps any callback left from an earlier setup instead of clearing it.
        if (del != null) {
            okDel = del;
        }
        // An empty button text resets the label to the default text rather than keeping the
        // previous one.
        if (btnText != string.Empty) {
            btnLabel.text = btnText;    
        } else {
            btnLabel.text = "확인";
        }
        gameObject.SetActive(true);
    } 

    public void OKClick() {
        EndLayer();    
    }
}
