/*
 * Shows a multiple-choice panel: setChoice resets the button sprites, fills the labels, stores the
 * correct index and activates the panel. Each button reports its own index through choiceClicked
 * and OnChoice, and markAnswer highlights the correct button and raises OnMarkAnswer. CloseChoice
 * plays the close animation, and OnCloseAniEnd then passes the selected index to OnClose, clears
 * it and hides the panel.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Choice : MonoBehaviour
{
    public string normalBtnSpriteName;
    public string answerBtnSpriteName;
    public string closeAnimationName;
    public UILabel[] ChoiceLabels;
    public List<UIButton> ChoiceBtn;
    public UIButton AnswerBtn;

    public Animator anim;

    public delegate void ChoiceDel(int idx);
    public ChoiceDel OnChoice;
    public EventDelegate.Callback OnAnswerBtnClick;
    public ChoiceDel OnClose;
    public ChoiceDel OnMarkAnswer;

    int Answer = -1;
    int selectIdx = -1;

    void Awake()
    {
        // Each button gets a delegate that passes the button itself to choiceClicked, which then
        // recovers its index with IndexOf.
        for (int i = 0; i < ChoiceBtn.Count; i++)
        {
            EventDelegate del = new EventDelegate(this, "choiceClicked");
            EventDelegate.Parameter param = new EventDelegate.Parameter();
            param.obj = ChoiceBtn[i];
            param.expectedType = typeof(UIButton);
            del.parameters[0] = param;

            ChoiceBtn[i].onClick.Add(del);
        }
    }

    /// <summary>
    /// Restores every button to the normal sprite and shows the answer button again; Unity also
    /// calls a method named Reset in the editor.
    /// </summary>
    void Reset()
    {
        for (int i = 0; i < ChoiceBtn.Count; i++)
        {
            ChoiceBtn[i].GetComponent<UISprite>().spriteName = normalBtnSpriteName;
            ChoiceBtn[i].GetComponent<UIButton>().normalSprite = normalBtnSpriteName;
        }

        if (AnswerBtn != null)
        {
            this.AnswerBtn.gameObject.SetActive(true);
        }
    }

    void setChoice(string[] choiceText)
    {
        // Needs no more texts than there are labels; labels beyond the texts keep their earlier
        // text.
        for (int i = 0; i < choiceText.Length; i++)
        {
            ChoiceLabels[i].text = choiceText[i];
        }

        this.gameObject.SetActive(true);
    }

    public void setChoice(string[] choiceText, int answerIdx)
    {
        Reset();

        this.setChoice(choiceText);
        this.Answer = answerIdx;
    }

    public void markAnswer()
    {
        // Needs setChoice to have stored a valid index first; at the initial -1 this indexing
        // throws.
        ChoiceBtn[this.Answer].GetComponent<UISprite>().spriteName = answerBtnSpriteName;
        ChoiceBtn[this.Answer].GetComponent<UIButton>().normalSprite = answerBtnSpriteName;

        if (AnswerBtn != null)
        {
            this.AnswerBtn.gameObject.SetActive(false);
        }

        if (this.OnMarkAnswer != null)
        {
            this.OnMarkAnswer(this.Answer);
        }
    }

    public void choiceClicked(UIButton from)
    {
        this.selectIdx = this.ChoiceBtn.IndexOf(from);
        if (this.OnChoice != null)
        {
            this.OnChoice(this.selectIdx);
        }
        Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.e_button);
    }

    public void AnswerBtnClicked()
    {
        if (this.OnAnswerBtnClick != null)
        {
            this.OnAnswerBtnClick();
        }
        Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.e_button);
    }

    public void CloseChoice()
    {
        // The animation plays only while the panel is active, so an inactive panel never reaches
        // OnCloseAniEnd.
        if (gameObject.activeSelf)
        {
            int aniHash = Animator.StringToHash(this.closeAnimationName);
            this.anim.Play(aniHash);
        }
    }

    public void OnCloseAniEnd()
    {
        if (this.OnClose != null)
        {
            this.OnClose(this.selectIdx);
        }
        // Cleared after OnClose has received it, so the next showing starts with no selection.
        this.selectIdx = -1;
        this.gameObject.SetActive(false);
    }
}
