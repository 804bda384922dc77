/*
 * Places up to three story characters into the Left, Center and Right slots and animates their
 * arrival, their moves between slots, their departure and their focus. setCharacter compares the
 * requested character index for each slot, held in curInfo, with prevInfo, the indices from the
 * previous call. For each changed slot it loads a pooled character into a new ColorObj wrapper,
 * moves an existing wrapper to another slot, or plays Disappear, and then overwrites prevInfo. The
 * characters array mirrors what each slot holds, checkCharacters reconciles it with prevInfo at
 * the start of every call, and focus is applied one frame later by a coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharacterObj : MonoBehaviour
{
    public StoryObj obj;
    public ColorObj cObj;
    /// <summary>
    /// Slot parents indexed 0 to 2 in POS order; each holds the ColorObj wrapper of its character.
    /// </summary>
    public Transform[] positions;
    /// <summary>
    /// One animator per slot, playing the Appear, Disappear and move states such as "LeftToCenter".
    /// </summary>
    public Animator[] anims;
    /// <summary>
    /// When true, the next setCharacter call starts its animations already played out; that call
    /// clears the flag, so it affects one call only.
    /// </summary>
    public bool animationSkip;

    int prevFocus = -1;

    static int disappearHash = Animator.StringToHash("Disappear");
    static int appearHash = Animator.StringToHash("Appear");

    /// <summary>
    /// Character index per slot from the last setCharacter call; -1 marks an empty slot.
    /// </summary>
    public List<int> prevInfo = new List<int>(3) { -1, -1, -1 };
    public List<int> curInfo = new List<int>(3) { -1, -1, -1 };
    public Character[] characters = new Character[3];
    /// <summary>
    /// Set while a slot's character plays Disappear, so setFace and setMask leave it alone; cleared
    /// when a character is loaded or moved into the slot.
    /// </summary>
    private bool[] skipSetFace = new bool[3];
    private bool[] skipSetMask = new bool[3];

    public enum POS
    {
        Left,
        Center,
        Right,
    }

    public void setCharacter(string leftCh, string centerCh, string rightCh, int focus)
    {
        // An empty name gives -1, an empty slot; any other name is looked up in DataTable.
        int l = leftCh != string.Empty ? Singleton<DataTable>.Instance.getChIndexByName(leftCh) : -1;
        int c = centerCh != string.Empty ? Singleton<DataTable>.Instance.getChIndexByName(centerCh) : -1;
        int r = rightCh != string.Empty ? Singleton<DataTable>.Instance.getChIndexByName(rightCh) : -1;
        this.setCharacter(l, c, r, focus);
    }

    public void setCharacter(int lChIdx, int cChIdx, int rChIdx, int focus)
    {
        // Frees any slot whose held character no longer matches prevInfo, such as one that played
        // Disappear last call and whose prevInfo entry is now -1, so it returns to the pool here.
        checkCharacters();

        curInfo[0] = lChIdx;
        curInfo[1] = cChIdx;
        curInfo[2] = rChIdx;

        for (int i = 0; i < prevInfo.Count; i++)
        {
            if (curInfo[i] != prevInfo[i])
            {
                if (curInfo[i] > -1)
                {
                    // The character was not on screen before, so it is loaded. Example: prev
                    // {A,-1,-1} and cur {B,A,-1}: at slot 0, B is new and A's new slot 1 lies
                    // after slot 0, so moveCharacter(0,1) runs and then B loads into slot 0; at
                    // slot 1, characters[1] already holds A and nothing more happens.
                    if (prevInfo.Contains(curInfo[i]) == false)
                    {
                        // The slot's character moving to a later slot moves first, before the load
                        // frees the slot.
                        if (prevInfo[i] > -1 && curInfo.IndexOf(prevInfo[i]) > i)
                        {
                            moveCharacter(i, curInfo.IndexOf(prevInfo[i]));
                        }
                        loadCharacter(i, curInfo[i]);

                        // A newly loaded character skips the focus animation and jumps to the
                        // final focus state. It is the slot's last child: a freed wrapper is
                        // destroyed only at the end of the frame.
                        Transform child = this.positions[i].GetChild(this.positions[i].childCount - 1);
                        if (child != null)
                        {
                            ColorObj target = child.GetComponent<ColorObj>();
                            target.skipFocusAni = true;
                        }
                    }
                    else if (this.characters[i] == null || this.characters[i].chIdx != curInfo[i])
                    {
                        moveCharacter(prevInfo.IndexOf(curInfo[i]), i);
                    }
                }
                else if (prevInfo[i] > -1)
                {
                    if (curInfo.Contains(prevInfo[i]) == false)
                    {
                        removeCharacter(i);
                    }
                }
            }
        }

        // Copied after the loop because every step above still reads last call's prevInfo.
        for (int i = 0; i < prevInfo.Count; i++)
        {
            prevInfo[i] = curInfo[i];
        }

        setFocus(focus);

        if (animationSkip)
        {
            animationSkip = false;
        }
    }

    /// <summary>
    /// Each slot is skipped when it is empty or its character is disappearing.
    /// </summary>
    public void setFace(int left, int center, int right)
    {
        if (this.characters[0] != null && this.skipSetFace[0] == false)
        { this.characters[0].setFace(left); }
        if (this.characters[1] != null && this.skipSetFace[1] == false)
        { this.characters[1].setFace(center); }
        if (this.characters[2] != null && this.skipSetFace[2] == false)
        { this.characters[2].setFace(right); }
    }

    /// <summary>
    /// Only the ONETEN character has a mask; a maskNum of 1 turns it on and any other value turns
    /// it off.
    /// </summary>
    public void setMask(int maskNum = 0)
    {
        for (int i = 0; i < characters.Length; i++)
        {
            if (characters[i] != null)
            {
                if (characters[i].chIdx == (int)DataTable.CHARACTERFLAG.ONETEN)
                {
                    b5character target = characters[i] as b5character;
                    bool mask = maskNum == 1 ? true : false;
                    if (this.skipSetMask[i] == false)
                    {
                        target.setMask(mask);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the slot's old character to the pool, then wraps the pooled character with a new
    /// copy of cObj. The slot object stays inactive while the character is attached and is enabled
    /// again just before Appear plays. The pool lookup by chIdx throws if that index is not pooled.
    /// </summary>
    private void loadCharacter(int pos, int chIdx)
    {
        skipSetFace[pos] = false;
        skipSetMask[pos] = false;

        freeCharacter(pos);
        ColorObj target = Instantiate(this.cObj);
        target.transform.parent = this.positions[pos];
        target.transform.localPosition = new Vector3(0f, 0f, 0f);
        target.transform.localScale = new Vector3(1f, 1f, 1f);
        this.positions[pos].gameObject.SetActive(false);
        Character ch = obj.characterPool.characterPool[chIdx];

        target.setObject(ch);

        // Character index 0 is drawn five percent larger.
        if (chIdx == 0 )
        {
            ch.transform.localScale = new Vector3(1.05f, 1.05f, 1.05f);
        }

        this.characters[pos] = ch;

        ch.gameObject.SetActive(true);
        this.positions[pos].gameObject.SetActive(true);

        if (this.animationSkip)
        {
            // Starts Appear offset by the current state's length, so it shows as already played.
            this.anims[pos].PlayInFixedTime(appearHash, 0, this.anims[pos].GetCurrentAnimatorStateInfo(0).length);
        }
        else
        {
            this.anims[pos].PlayInFixedTime(appearHash);
        }
    }

    /// <summary>
    /// Frees the destination slot, hands the characters entry across, reparents the source slot's
    /// first child and plays the state named after both POS names on the destination animator; from
    /// 2 to 0 gives "RightToLeft".
    /// </summary>
    private void moveCharacter(int from, int to)
    {
        skipSetFace[to] = false;
        skipSetMask[to] = false;

        freeCharacter(to);
        this.characters[to] = this.characters[from];
        this.characters[from] = null;

        Transform target = this.positions[from].GetChild(0);
        target.parent = this.positions[to];

        string fromStr = ((POS)from).ToString();
        string toStr = ((POS)to).ToString();
        string moveAnimationKey = string.Format("{0}To{1}", fromStr, toStr);

        target.localPosition = new Vector3(0f, 0f, 0f);
        target.localScale = new Vector3(1f, 1f, 1f);

        if (this.animationSkip)
        {
            this.anims[to].PlayInFixedTime(moveAnimationKey, 0, this.anims[to].GetCurrentAnimatorStateInfo(0).length);
        }
        else
        {
            this.anims[to].PlayInFixedTime(moveAnimationKey);
        }
    }

    /// <summary>
    /// Only plays Disappear; the wrapper and the characters entry stay in place until
    /// checkCharacters or a later load frees them.
    /// </summary>
    private void removeCharacter(int pos)
    {
        if (this.animationSkip)
        {
            this.anims[pos].PlayInFixedTime(disappearHash, 0, this.anims[pos].GetCurrentAnimatorStateInfo(0).length);
        }
        else
        {
            this.skipSetFace[pos] = true;
            this.skipSetMask[pos] = true;
            this.anims[pos].PlayInFixedTime(disappearHash);
        }
    }

    private void setFocus(int focus)
    {
        StartCoroutine(setFocus_Process(focus));
    }

    /// <summary>
    /// Waits one frame so the wrappers freed this frame are gone and GetChild(0) finds the slot's
    /// current wrapper. A focus of 4 focuses every occupied slot, 1 to 3 focus Left, Center or
    /// Right (focus - 1 == pos), and any other value unfocuses them all.
    /// </summary>
    private IEnumerator setFocus_Process(int focus)
    {
        yield return null;

        if (prevFocus != focus)
        {
            for (int pos = 0; pos < this.positions.Length; pos++)
            {
                if (this.positions[pos].childCount > 0)
                {
                    Transform child = this.positions[pos].GetChild(0);
                    if (child != null)
                    {
                        ColorObj target = child.GetComponent<ColorObj>();

                        if (focus == 4 || focus - 1 == pos)
                        {
                            target.setFocus(true);
                        }
                        else
                        {
                            target.setFocus(false);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sends each wrapper's character back under the pool's poolObj before destroying the wrapper,
    /// so the pooled character survives.
    /// </summary>
    private void freeCharacter(Transform parant)
    {
        int childCount = parant.childCount;
        for (int i = 0; i < childCount; i++)
        {
            ColorObj target = parant.GetChild(i).GetComponent<ColorObj>();
            if (target != null)
            {
                Transform ch = target.ch.transform;
                ch.parent = this.obj.characterPool.poolObj;
            }
            Destroy(target.gameObject);
        }
    }

    private void freeCharacter(int pos)
    {
        freeCharacter(positions[pos]);
        this.characters[pos] = null;
    }

    /// <summary>
    /// Needs prevInfo and positions to have the same length; otherwise it logs an error and frees
    /// nothing.
    /// </summary>
    private void checkCharacters()
    {
        if (prevInfo.Count != positions.Length)
        {
            Debug.LogError("checkCharacters Array length mismatch");
            return;
        }

        for (int i = 0; i < prevInfo.Count; i++)
        {
            if (this.characters[i] != null && this.characters[i].chIdx != prevInfo[i])
            {
                freeCharacter(i);
            }
        }
    }
}
