/*
 * Adds an enter button to the date lock pop-up that runs the callback given at setup. Entering
 * does not close the pop-up itself.
 */
using UnityEngine;

public class boyselectpopup : dateselectlockpopup {

    EventDelegate.Callback _OnEnter;

    public void setBoyselectpopup(string charMent, string imgName, string ment, EventDelegate.Callback OnEnter) {
        _OnEnter = OnEnter;
        setDateselectlockpopup(charMent, imgName, ment);
    }

    public void enterBtnClick() {
        if (_OnEnter != null) {
            _OnEnter();
        }
        Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.e_button);
    }
}
