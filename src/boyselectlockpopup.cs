/*
 * Shows a locked-selection notice with a picture and a message. An empty image name or message
 * leaves the current content in place.
 */
using UnityEngine;

public class boyselectlockpopup : mLayer {
    public UISprite picture;
    public UILabel message;

    public void setBoyselectlockpopup(string imgName, string ment) {
        if (imgName != string.Empty) {
            picture.spriteName = imgName;
            picture.MakePixelPerfect();
        }
        if (ment != string.Empty) {
            message.text = ment;
        }
    }
}
