/*
 * Base for the look shop lists. Init wires each item cell's buy, equip, unequip and preview
 * callbacks to virtual handlers and marks the list ready. Subclasses fill in EquipItem,
 * ItemStateUpdate and setCloth, which are empty here. Holding a preview button dresses previewObj
 * and plays the "previewOn" animation; releasing it, or disabling the list mid-press, closes the
 * preview again.
 */
using System.Collections.Generic;
using UnityEngine;

public class lookList : MonoBehaviour
{
    public BCScene SceneObj;
    public lookchangesharepopup sharePopup;
    public previewManager previewObj;
    public GameObject previewDeActive;
    public Animator charAnim;
    public GameObject particle;
    public List<EquipItemManager> items;
    public UIScrollView scrollview;
    /// <summary>
    /// Invoked on every OnEnable when set; myroomManager assigns it for the date list after Init.
    /// </summary>
    public EventDelegate.Callback OnActive;
    
    bool isPress;
    bool isInit;
    
    protected virtual void OnEnable()
    {
        if (this.scrollview != null)
        {
            this.scrollview.ResetPosition();
        }

        // Before Init has run the cells are not wired yet, so this refresh waits until Init has
        // made its own call.
        if (this.isInit)
        {
            this.ItemStateUpdate();
        }

        if(this.OnActive != null)
        {
            this.OnActive();
        }
    }

    protected virtual void OnDisable()
    {
        // A press still held when the list is disabled never gets its release, so the preview is
        // closed here instead.
        if (this.isPress)
        {
            this.isPress = false;
            this.ClosePreview();
        }
    }

    public virtual void Init()
    {
        for (int i = 0; i < this.items.Count; i++)
        {
            this.items[i].OnBuyBtnClick = OnItemBuyBtnClick;
            this.items[i].OnEquipBtnClick = OnItemEquipBtnClick;
            this.items[i].OnUnEquipBtnClick = OnItemUnEquipBtnClick;
            this.items[i].OnPreviewClick = OnItemPreviewClick;
            this.items[i].OnPreviewPress = OnItemPreviewPress;
            this.items[i].OnPreviewRelease = OnItemPreviewRelease;
        }
        // isInit is set only after the first state update, which lets OnEnable refresh from then
        // on.
        this.ItemStateUpdate();
        this.isInit = true;
    }

    public virtual void OnItemBuyBtnClick(EquipItemManager from)
    {
        Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.e_button);
    }

    public virtual void OnItemEquipBtnClick(EquipItemManager from)
    {
        int itemIdx = this.items.IndexOf(from);
        EquipItem(itemIdx, from.ItemInfo.ID);

        if (this.particle != null)
        {
            // Turning the particle off and on restarts it on every equip; the sound plays only
            // when a particle is assigned.
            this.particle.SetActive(false);
            this.particle.SetActive(true);

            AudioController.Play("03 look");
        }
    }

    /// <summary>
    /// Empty hooks that subclasses override to apply the look and recompute cell states.
    /// </summary>
    protected virtual void EquipItem(int itemIdx, string itemID)
    { }

    public virtual void OnItemUnEquipBtnClick(EquipItemManager from)
    {
        Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.e_button);
    }

    protected virtual void ItemStateUpdate()
    { }

    public virtual void OnItemPreviewClick(EquipItemManager from)
    {
        Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.e_button);
    }

    public void OnItemPreviewPress(EquipItemManager from)
    {
        this.isPress = true;
        Debug.Log(this.previewObj.obj.gameObject.activeInHierarchy);

        // The outfit and animation change only while the preview object is inactive, so a press
        // while it is already shown only plays the sound.
        if (this.previewObj.obj.gameObject.activeInHierarchy == false)
        {
            setCloth(from);

            this.charAnim.PlayInFixedTime("previewOn");
            if (this.previewDeActive != null)
            {
                this.previewDeActive.SetActive(false);
            }
        }

        Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.e_button);
    }

    protected virtual void setCloth(EquipItemManager from)
    { }

    public void OnItemPreviewRelease(EquipItemManager from)
    {
        this.isPress = false;

        ClosePreview();
    }

    /// <summary>
    /// Acts only while in "previewOn". While its clip still plays (normalizedTime below 1), it fires
    /// the "Off" trigger; otherwise it jumps straight to "previewOff".
    /// </summary>
    void ClosePreview()
    {
        AnimatorStateInfo info = this.charAnim.GetCurrentAnimatorStateInfo(0);
        if (info.IsName("previewOn"))
        {
            if (this.charAnim.GetCurrentAnimatorStateInfo(0).normalizedTime < 1)
            {
                this.charAnim.SetTrigger("Off");
            }
            else
            {
                this.charAnim.Play("previewOff");
            }

            // previewDeActive is restored only when a preview was open, undoing the hide in
            // OnItemPreviewPress.
            if (this.previewDeActive != null)
            {
                this.previewDeActive.SetActive(true);
            }
        }
    }

    protected void openSharePopUp(int chIdx, string itemID)
    {
        this.sharePopup.setLookchangesharepopup(chIdx, itemID);
        this.SceneObj.AddLayer(this.sharePopup);
    }
}
