/*
 * Shows an album illustration and lets the player replay the story it belongs to.
 * setAlbumillustpopup stores the story type and character index. readBtnClick then uses them to
 * start a special date story or an ending story with the album flag set.
 */
using UnityEngine;

public class albumillustpopup : mLayer {
    #region inspector
    public GameObject btns;
    public GameObject readBtn;
    public Illust illust;
    #endregion

    private string illustName = string.Empty;
    /// <summary>
    /// Only SpecialDate and Ending open a story; for any other type, readBtnClick only logs an
    /// error.
    /// </summary>
    public albumManager.AlbumType storyType = albumManager.AlbumType.SpecialDate;
    public int boyIdx = 0;
    
    public void setAlbumillustpopup(string resName, albumManager.AlbumType type, int bIdx, GameObject[] deActives = null) {
        illustName = resName;
        storyType = type;
        boyIdx = bIdx;
        illust.setIllustPopUp(resName, OnScreenTouch, Illust.ResType.illust);
        illust.deActives = deActives;
    }

    public void readBtnClick() {
        switch (storyType) {
        case albumManager.AlbumType.SpecialDate:
            datemapManager.Logic dateLogic = new datemapManager.Logic();
            dateLogic.isAlbum = true;
            dateLogic.goDateStory(datemapManager.DateType.Special, boyIdx);
            break;
        case albumManager.AlbumType.Ending:
            boyselectManager.Logic boyLogic = new boyselectManager.Logic();
            boyLogic.isAlbum = true;
            boyLogic.goEndingStory(boyIdx);
            break;
        default:
            Debug.LogError("[dev] albumillustpopup readBtnClick storyType error. type : " + storyType.ToString());
            break;
        }
        Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.e_button);
    }
    
    /// <summary>
    /// Passed to the illustration as its touch callback, and toggles the button bar.
    /// </summary>
    void OnScreenTouch() {
        bool isActives = btns.activeSelf;
        btns.SetActive(!isActives);
        Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.e_touch);
    }
}
