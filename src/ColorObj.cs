/*
 * Wraps one Character under obj and drives its FocusOn and FocusOff animator states. setObject
 * reparents the character and collects all of its UIWidgets, inactive ones too, into aColor.
 * setFocus plays a state only when the focus value changes, and skipFocusAni makes that state
 * start already played. freeCharacter drops both references.
 */
using UnityEngine;

public class ColorObj : MonoBehaviour
{
    public AnimatedColor aColor;
    public Transform obj;
    /// <summary>
    /// Starts true, so a first setFocus(true) plays nothing.
    /// </summary>
    public bool focus = true;
    public bool skipFocusAni = false;

    public Character ch;
    int focusOnHash = Animator.StringToHash("FocusOn");
    int focusOffHash = Animator.StringToHash("FocusOff");
    int idleHash = Animator.StringToHash("Idle");

    public void setObject(Character target)
    {
        this.ch = target;
        target.transform.parent = this.obj;
        target.transform.localPosition = new Vector3(0f, 0f, 0f);
        target.transform.localScale = new Vector3(1f, 1f, 1f);
        this.aColor.childs = target.GetComponentsInChildren<UIWidget>(true);
    }

    public void setFocus(bool isFocus)
    {
        if (this.focus != isFocus)
        {
            this.focus = isFocus;
            Animator anim = gameObject.GetComponent<Animator>();

            if (this.focus)
            {
                if (this.skipFocusAni)
                {
                    anim.PlayInFixedTime(this.focusOnHash, 0, anim.GetCurrentAnimatorStateInfo(0).length);
                }
                else
                {
                    anim.PlayInFixedTime(this.focusOnHash);
                }
            }
            else
            {
                if (this.skipFocusAni)
                {
                    anim.PlayInFixedTime(this.focusOffHash, 0, anim.GetCurrentAnimatorStateInfo(0).length);
                }
                else
                {
                    anim.PlayInFixedTime(this.focusOffHash);    
                }
            }
        }
        // Cleared on every call, even when focus did not change, so the skip applies only to the
        // first setFocus after it is set.
        this.skipFocusAni = false;
    }

    public void freeCharacter()
    {
        aColor.childs = null;
        ch = null;
    }
}
