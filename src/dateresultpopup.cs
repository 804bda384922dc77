/*
 * Date result version of the OK pop-up that adds a character stand image, a title, a line and like
 * points. The OK callback still runs on close through the base class.
 */
using UnityEngine;

public class dateresultpopup : OkPopUpManager {

    int _bIdx;
    public UILabel titleLabel;
    public UILabel likePointLabel;
    public UI2DSprite chImg;
    public UILabel ment;

    public void setDateresultpopup(int bIdx, string ment, string message, string title, int likePoint, EventDelegate.Callback OnOkClick = null) {
        setOkPopUp(message, OnOkClick);
        _bIdx = bIdx;
        // Stand images sit one index above the character index, so bIdx 0 uses chStandName[1]. An
        // index outside the table leaves the image unchanged.
        int chIdx = bIdx + 1;
        if (chIdx >= 0 && chIdx < DataTable.chStandName.Length) {
            string temp = DataTable.chStandName[chIdx];
            string path;
            // Entry 6 is loaded as a full resource path, without the character/stand/ prefix.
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
        titleLabel.text = title;
        likePointLabel.text = "+ " + likePoint;
    }

    public void setDateresultpopup(mClass.DateResult metaData, EventDelegate.Callback OnOkClick = null) {
        setDateresultpopup(metaData.bIdx, metaData.ment, metaData.message, metaData.title, metaData.likePoint, OnOkClick);
    }
}
