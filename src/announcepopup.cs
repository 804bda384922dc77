/*
 * Types out a list of messages one at a time. A touch while typing skips to the full text, and a
 * touch after typing shows the next message. After the last message, the optional end callback
 * runs once and the layer closes.
 */
using UnityEngine;
using NAsoft_HTE;

public class announcepopup : mLayer {
    #region inspector
    public HTE_forInspector typingLabel;
    #endregion

    public string[] ments;
    /// <summary>
    /// -1 means no message is shown yet. nextMent increments before indexing, so its first call
    /// shows ments[0].
    /// </summary>
    int step = -1;
    int maxStep {get { return ments.Length-1; } }
    bool isTyping = false;
    float defaultTypDelay = 0.05f;

    EventDelegate.Callback _OnEndLayer;
    
    /// <summary>
    /// ments must be set by setAnnouncepopup before this runs, because nextMent reads it right
    /// away.
    /// </summary>
    public override void StartLayer() {
        typingLabel.OnEndTyping = OnEndTyping;
        defaultTypDelay = typingLabel.delay;
        base.StartLayer();
        nextMent();
	}

	public void setAnnouncepopup(string[] message, EventDelegate.Callback OnEndLayer = null) {
        ments = message;
        _OnEndLayer = OnEndLayer;
    }

    void setMent(string ment) {
        isTyping = true;
        typingLabel.Set_Delay(defaultTypDelay);
        typingLabel.gameObject.SetActive(false);
        typingLabel.originString = ment;
        typingLabel.gameObject.SetActive(true);
    }

    void OnEndTyping() {
        isTyping = false;
    }

    public void screenTouch() {
        if (isTyping) {
            typingLabel.skip();
        } else {
            nextMent();
        }
        Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.e_touch);
    }

    void nextMent() {
        step++;
        // With an empty ments array, maxStep is -1, so the first nextMent ends the layer without
        // showing anything.
        if (step > maxStep) {
            step = maxStep;
            EndSteps();
        } else {
            setMent(ments[step]);
        }
    }

    void EndSteps() {
        step = -1; //밖에서 호출할때 0으로 reset됨.
        isTyping = false;
        if (_OnEndLayer != null) {
            _OnEndLayer();
            _OnEndLayer = null;
        }
        EndLayer();
    }
}
