/*
 * Builds the character preview shown in the look shop. loadCharacter replaces whatever is under
 * obj with a fresh copy of the character's prefab, marks it as a preview, equips the given look
 * and removes its eyelid object. changeG1Look changes the look of the current preview, and
 * getCurItemID returns the last look applied.
 */
using UnityEngine;

public class previewManager : MonoBehaviour
{
    public Transform obj;
    public EquipCharacter prevChar;
    string curItemID = string.Empty;

    public string getCurItemID()
    {
        return this.curItemID;
    }

    public void changeG1Look(string itemID)
    {
        this.curItemID = itemID;
        this.prevChar.EquipLook(itemID);
    }

    public void loadCharacter(int chidx, string itemID)
    {
        NGUITools.DestroyChildren(this.obj);
        EquipCharacter target = null;
        EquipCharacter charPrefab = Resources.Load<EquipCharacter>("character/prefab/" + DataTable.chPrefabName[chidx]);
        // The prefab is disabled only while it is copied, so the copy starts inactive and is set
        // up before it is enabled at the end.
        charPrefab.gameObject.SetActive(false);
        target = Instantiate(charPrefab);
        charPrefab.gameObject.SetActive(true);
        target.isPreview = true;
        this.prevChar = target;
        this.curItemID = itemID;
        target.transform.parent = this.obj;
        target.transform.localPosition = new Vector3(0, 0, 0);
        target.transform.localScale = new Vector3(1, 1, 1);
        target.EquipLook(itemID);
        Destroy(target.eyelid);
        target.gameObject.SetActive(true);
    }
}
