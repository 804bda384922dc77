/*
 * Builds popups from prefabs at the Resources path PopUp/ and drives the shared top bar and toast.
 * Each open method goes through loadPopUp, which instantiates the prefab and picks its parent by
 * layer: the target scene, one of that scene's extra layer panels, or this manager. loadPopUp then
 * resets the popup's local transform. The open method fills the popup through its component's
 * setter and registers its BCLayer with the scene through AddLayer or AddWaitLayer. The target
 * scene is cached in _nowScene by the first load and reused until nowScene is assigned again.
 */
using UnityEngine;

public class MasterPopUpManager : Singleton<MasterPopUpManager>
{
    public const string dataCommonPath = "xml/data/popup/";

    #region TopUI
    /************TopUI*******************/
    public GameObject GoldBar;
    public GameObject FreeCharge;
    public GameObject backBtn;
    public GameObject title;
    public GameObject bg;
    public UILabel titleTxt;

    public toastpopup toastPop;
	#endregion

	#region Variations

	public lookchangesharepopup gLookChangePopUp;

	#endregion

	#region Build PopUp Dialog

	/// <summary>
	/// Once loadPopUp fills this field, the getter stops falling back to BCSceneManager until
	/// another value is assigned; assigning null restores the fallback.
	/// </summary>
	BCScene _nowScene = null;
	/// <summary>
	/// Falls back to the current BCSceneManager scene when nothing has been assigned. loadPopUp
	/// takes that fallback too when no scene has been assigned.
	/// </summary>
	public BCScene nowScene 
	{
		get 
		{
			if (_nowScene != null)
				return _nowScene;
			else
				return BCSceneManager.Instance.CurrentScene().scene.GetComponent<BCScene>();
		}
		set
		{
			_nowScene = value;
		}
	}

    /// <summary>
    /// TOP UI Setting
    /// </summary>
    /// <param name="_GoldBar"> Gold Bar</param>
    /// <param name="_FreeCharge">Free Charge</param>
    /// <param name="_backBtn"> Back Button(Scene Pause) </param>
    /// <param name="_title">Title Text</param>
    /// <param name="_bg">Back Ground IMAGE(Scroll view option)</param>
    public void setTopUI(bool _GoldBar, bool _FreeCharge, bool _backBtn, bool _title, bool _bg)
    {
        // Each flag switches exactly one object, and all five referenced objects must be assigned,
        // or SetActive throws NullReferenceException.
        GoldBar.SetActive(_GoldBar);
        FreeCharge.SetActive(_FreeCharge);
        backBtn.SetActive(_backBtn);
        title.SetActive(_title);
        bg.SetActive(_bg);
    }

    /// <summary>
    /// Title TEXT
    /// </summary>
    /// <param name="name"> Title Text</param>
    public void setTitleTxt(string name)
    {
        // Only the label's own object is activated; the title object controlled by setTopUI is
        // left as it is.
        titleTxt.text = name;
        titleTxt.gameObject.SetActive(true);
    }
	#endregion

	#region Build Popup

	/// <summary>
	/// Picks the popup's parent by the prefab's layer. The layer named scene goes under the scene
	/// itself. Another layer goes under the first of the scene's otherLayerPanels on the same
	/// layer. Anything else goes under this manager, as does any popup when otherLayerPanels is
	/// null. Example: a prefab on the layer of otherLayerPanels[1] but not [0] is placed under
	/// panel 1.
	/// </summary>
	GameObject loadPopUp(string popupName)
	{
		// The fallback scene is stored here, so later popups keep using it even after
		// BCSceneManager moves to another scene, until nowScene is set again.
		if (_nowScene == null) _nowScene = nowScene;
		// If no prefab exists at PopUp/ plus popupName, Resources.Load returns null and
		// Instantiate throws.
		GameObject go = (GameObject)Instantiate(Resources.Load("PopUp/" + popupName));

		string layer = LayerMask.LayerToName(go.layer);

		if (layer == "scene")
		{
			go.transform.parent = _nowScene.gameObject.transform;
		}
		else if (_nowScene.otherLayerPanels != null)
		{
			bool isSet = false;
			for (int i = 0; i < _nowScene.otherLayerPanels.Length; i++)
			{
				if (_nowScene.otherLayerPanels[i].gameObject.layer == go.layer)
				{
					go.transform.parent = _nowScene.otherLayerPanels[i].transform;
					isSet = true;
					break;
				}
			}
			// No panel shares the prefab's layer, so the manager becomes the parent, the same as
			// when the scene has no panel array.
			if (!isSet)
			{
				go.transform.parent = gameObject.transform;
			}
		}
		else
		{
			go.transform.parent = gameObject.transform;
		}
		// Assigning transform.parent keeps the world position, so local scale and position are
		// reset to put the popup at its parent's origin at unit scale.
		go.transform.localScale = new Vector3(1f, 1f, 1f);
		go.transform.localPosition = new Vector3(0, 0, 0);

		return go;
	}

    public void openHalloweenselectpopup(lookchangesharepopup sharePop)
    {
        GameObject go = loadPopUp("halloweenselectpopup");

        halloweenselectpopup go_popup = go.GetComponent<halloweenselectpopup>();

        go_popup.setHalloweenselectpopup(sharePop);

        nowScene.AddLayer(go.GetComponent<BCLayer>());
    }

    public void openBoyselectpopup(string charMent, string imgName, string ment, EventDelegate.Callback OnEnter)
    {
        GameObject go = loadPopUp("boyselectpopup");

        boyselectpopup go_popup = go.GetComponent<boyselectpopup>();

        go_popup.setBoyselectpopup(charMent, imgName, ment, OnEnter);

        nowScene.AddLayer(go.GetComponent<BCLayer>());
    }

    public void openBoyselectlockpopup(string imgName = "", string ment = "")
    {
        GameObject go = loadPopUp("boyselectlockpopup");

        boyselectlockpopup go_popup = go.GetComponent<boyselectlockpopup>();

        go_popup.setBoyselectlockpopup(imgName, ment);

        nowScene.AddLayer(go.GetComponent<BCLayer>());
    }

    /// <summary>
    /// This prefab is filled through the boyselectlockpopup component and setter, the same way as
    /// the lock popup above.
    /// </summary>
    public void openCharacteropenpopup(string imgName = "", string ment = "")
    {
        GameObject go = loadPopUp("characteropenpopup");

        boyselectlockpopup go_popup = go.GetComponent<boyselectlockpopup>();

        go_popup.setBoyselectlockpopup(imgName, ment);

        nowScene.AddLayer(go.GetComponent<BCLayer>());
    }

    /// <summary>
    /// Same setup as the lock popup, but the layer is registered with AddWaitLayer instead of
    /// AddLayer.
    /// </summary>
    public void openXcollection_unlockpopup(string imgName = "", string ment = "")
    {
        GameObject go = loadPopUp("xcollection_unlockpopup");

        boyselectlockpopup go_popup = go.GetComponent<boyselectlockpopup>();

        go_popup.setBoyselectlockpopup(imgName, ment);

        nowScene.AddWaitLayer(go.GetComponent<BCLayer>());
    }

    public void openDateselectlockpopup(string charMent, string imgName = "", string ment = "")
    {
        GameObject go = loadPopUp("dateselectlockpopup");

        dateselectlockpopup go_popup = go.GetComponent<dateselectlockpopup>();

        go_popup.setDateselectlockpopup(charMent, imgName, ment);

        nowScene.AddLayer(go.GetComponent<BCLayer>());
    }

    public void openDateselectsppopup(ShopManager.DateLookMetaData dateItem, lookchangesharepopup sharepopup, string charMent, string imgName, string ment, EventDelegate.Callback OnEnter)
    {
        GameObject go = loadPopUp("dateselectsppopup");

        dateselectsppopup go_popup = go.GetComponent<dateselectsppopup>();

        go_popup.setDateselectsppopup(dateItem, sharepopup, charMent, imgName, ment, OnEnter);

        nowScene.AddLayer(go.GetComponent<BCLayer>());
    }

    /// <summary>
    /// Registered with AddWaitLayer; OnOkClick may be null and is handed to the popup as given.
    /// </summary>
    public void openDateresultpopup(mClass.DateResult metaData, EventDelegate.Callback OnOkClick = null)
    {
        GameObject go = loadPopUp("dateresultpopup");

        dateresultpopup go_popup = go.GetComponent<dateresultpopup>();

        go_popup.setDateresultpopup(metaData, OnOkClick);

        nowScene.AddWaitLayer(go.GetComponent<BCLayer>());
    }

    public void openDateselectnmpopup(int bIdx, string ment, string message, EventDelegate.Callback OnClick)
    {
        GameObject go = loadPopUp("dateselectnmpopup");

        dateselectnmpopup go_popup = go.GetComponent<dateselectnmpopup>();

        go_popup.setDateselectnmpopup(bIdx, ment, message, OnClick);

        nowScene.AddLayer(go.GetComponent<BCLayer>());
    }

    /// <summary>
    /// Returns the created object so the caller can keep a handle on the announcement after it is
    /// shown.
    /// </summary>
    public GameObject openAnnouncepopup(string[] ment, EventDelegate.Callback OnEndLayer = null)
    {
        GameObject go = loadPopUp("announcepopup");

        announcepopup go_popup = go.GetComponent<announcepopup>();

        go_popup.setAnnouncepopup(ment, OnEndLayer);

        nowScene.AddLayer(go.GetComponent<BCLayer>());

        return go;
    }

    public void openLikecheckpopup()
    {
        GameObject go = loadPopUp("likecheckpopup");

        likecheckpopup go_popup = go.GetComponent<likecheckpopup>();

        go_popup.setLikecheckpopup();

        nowScene.AddLayer(go.GetComponent<BCLayer>());
    }

    public void openAnswerbuypopup()
    {
        GameObject go = loadPopUp("answerbuypopup");

        answerbuypopup go_popup = go.GetComponent<answerbuypopup>();

        go_popup.setAnswerbuypopup();

        nowScene.AddLayer(go.GetComponent<BCLayer>());
    }

    public void openItembuycheckpopup(string itemID, EventDelegate.Callback OnClick)
    {
        GameObject go = loadPopUp("itembuycheckpopup");

        itembuycheckpopup go_popup = go.GetComponent<itembuycheckpopup>();

        go_popup.setItembuycheckpopup(itemID, OnClick);

        nowScene.AddLayer(go.GetComponent<BCLayer>());
    }

    /// <summary>
    /// No setter is called, so the popup appears as the prefab defines it.
    /// </summary>
    public void openCouponpopup()
    {
        GameObject go = loadPopUp("couponpopup");

        CouponPopUp go_popup = go.GetComponent<CouponPopUp>();

        nowScene.AddLayer(go.GetComponent<BCLayer>());
    }

    public void openCouponrewardpopup(string iconName, string name, string detail)
    {
        GameObject go = loadPopUp("couponrewardpopup");

        couponrewardpopup go_popup = go.GetComponent<couponrewardpopup>();

        go_popup.setCouponrewardpopup(iconName, name, detail);

        nowScene.AddLayer(go.GetComponent<BCLayer>());
    }

    public void openGoldrewardpopup(string tag, string iconName, string name, string detail)
    {
        GameObject go = loadPopUp("goldrewardpopup");

        goldrewardpopup go_popup = go.GetComponent<goldrewardpopup>();

        go_popup.setGoldrewardpopup(tag, iconName, name, detail);

        nowScene.AddLayer(go.GetComponent<BCLayer>());
    }

    public void openGoldchargepopup(int pageIdx = 0)
    {
        GameObject go = loadPopUp("goldchargepopup");

        goldchargepopup go_popup = go.GetComponent<goldchargepopup>();

        go_popup.setGoldchargepopup(pageIdx);

        nowScene.AddLayer(go.GetComponent<BCLayer>());
    }

    public void openHalloweenpopup(string message)
    {
        GameObject go = loadPopUp("halloweenpopup");

        halloweenpopup go_popup = go.GetComponent<halloweenpopup>();

        go_popup.setHalloweenpopup(message);

        nowScene.AddLayer(go.GetComponent<BCLayer>());
    }

    public void openSettingpopup()
    {
        GameObject go = loadPopUp("settingpopup");

        settingpopup go_popup = go.GetComponent<settingpopup>();

        go_popup.setSettingpopup();

        nowScene.AddLayer(go.GetComponent<BCLayer>());
    }

    public void openOkPopup(string mes, EventDelegate.Callback del = null, string btnText = "")
    {
        GameObject go = loadPopUp("okpopup");

        OkPopUpManager go_popup = go.GetComponent<OkPopUpManager>();
        go_popup.setOkPopUp(mes, del, btnText);

        nowScene.AddLayer(go.GetComponent<BCLayer>());
    }

    /// <summary>
    /// Uses the ok-popup component with an empty message, so only the button callback and the
    /// button label come from the caller.
    /// </summary>
    public void openNoGoldpopup(EventDelegate.Callback del = null, string btnText = "")
    {
        GameObject go = loadPopUp("nogoldpopup");

        OkPopUpManager go_popup = go.GetComponent<OkPopUpManager>();
        go_popup.setOkPopUp(string.Empty, del, btnText);

        nowScene.AddLayer(go.GetComponent<BCLayer>());
    }

    public void openOkCancelPopUp(string mes, EventDelegate.Callback okDel, string okText = "확인", string cancelText = "취소", EventDelegate.Callback cancelDel = null)
    {
        GameObject go = loadPopUp("okcancelpopup");

        OkCancelPopUp go_popup = go.GetComponent<OkCancelPopUp>();
        go_popup.setOkCancelPopUp(mes, okDel, okText, cancelText, cancelDel);

        nowScene.AddLayer(go.GetComponent<BCLayer>());
    }

    /// <summary>
    /// Registered with AddWaitLayer; deActives and resType are passed straight to the popup's
    /// setter.
    /// </summary>
    public void openIllustSharePopUp(string resName, GameObject[] deActives = null, Illust.ResType resType = Illust.ResType.illust)
    {
        GameObject go = loadPopUp("illustsharepopup");

        IllustSharePopUp go_popup = go.GetComponent<IllustSharePopUp>();
        go_popup.setIllustSharePopUp(resName, deActives, resType);

        nowScene.AddWaitLayer(go.GetComponent<BCLayer>());
    }

    public void openAlbumillustpopup(string resName, albumManager.AlbumType type, int bIdx, GameObject[] deActives = null)
    {
        GameObject go = loadPopUp("albumillustpopup");

        albumillustpopup go_popup = go.GetComponent<albumillustpopup>();

        go_popup.setAlbumillustpopup(resName, type, bIdx, deActives);

        nowScene.AddLayer(go.GetComponent<BCLayer>());
    }

    /// <summary>
    /// Registered with AddWaitLayer, like the illustration share popup, and returned so the caller
    /// can reach the created cut.
    /// </summary>
    public GameObject openMinicutpopup(string imgName, EventDelegate.Callback OnClose = null)
    {
        GameObject go = loadPopUp("minicutpopup");

        minicutpopup go_popup = go.GetComponent<minicutpopup>();

        go_popup.setMinicutpopup(imgName, OnClose);

        nowScene.AddWaitLayer(go.GetComponent<BCLayer>());

        return go;
    }

    public void openProfilepopup(int chIdx)
    {
        GameObject go = loadPopUp("profilepopup");

        profilepopup go_popup = go.GetComponent<profilepopup>();

        go_popup.setProfilePopUp(chIdx);

        nowScene.AddLayer(go.GetComponent<BCLayer>());
    }
    #endregion

    /// <summary>
    /// The toast is reused from toastPop rather than instantiated like the other popups. Switching
    /// it off before setting the message and on again makes Unity run its disable and enable
    /// callbacks each time. As a result, its enable-time code runs again with the new text even
    /// when a toast is already showing.
    /// </summary>
    public void openToastpopup(string message)
    {
        toastPop.gameObject.SetActive(false);
        toastPop.setToast(message);
        toastPop.gameObject.SetActive(true);
    }
}
