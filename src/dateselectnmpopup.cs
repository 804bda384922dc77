/*
 * OK/cancel version that shows a character's stand image and line. The image is loaded with the
 * same one-above index rule and entry-6 path rule as the date result pop-up.
 */
using UnityEngine;

public class dateselectnmpopup : OkCancelPopUp {
    public UI2DSprite chImg;
    public UILabel ment;
    private int bIdx;

    public void setDateselectnmpopup(int bIdx, string ment, string message, EventDelegate.Callback OnOkClick = null) {
        // Only OK gets a callback here; the cancel button keeps its default text and runs nothing
        // extra.
        setOkCancelPopUp(message, OnOkClick);
        this.bIdx = bIdx;
        int chIdx = bIdx + 1;
        if (chIdx >= 0 && chIdx < DataTable.chStandName.Length) {
            string temp = DataTable.chStandName[chIdx];
            string path;
            if (chIdx == 6) { //커스텀
                path = temp;
            } else {
                path = "character/stand/" + temp;
            }
            chImg.sprite2D = Resources.Load<Sprite>(path);
            chImg.MakePixelPerfect();
        }
        if (ment != string.Empty) {
            this.ment.text = ment;
        }
    }
}
