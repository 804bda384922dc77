/*
 * Adds a character speech-bubble line to the lock pop-up, after setting the base picture and
 * message.
 */
using UnityEngine;

public class dateselectlockpopup : boyselectlockpopup {
    public UILabel mentbubble;

    public void setDateselectlockpopup(string charMent, string imgName, string ment) {
        setBoyselectlockpopup(imgName, ment);
        mentbubble.text = charMent;
    }
}
