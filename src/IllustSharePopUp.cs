/*
 * Shows an illustration full screen with a Twitter share button, and pays gold the first time a
 * post of that illustration succeeds. setIllustSharePopUp loads the share texts from XML once into
 * a static dictionary keyed by image name, and the button posts the matching image and text. If
 * the user is not authenticated, the post is replaced by a login request, and the login callback
 * runs the share again. Closing the pop-up records the illustration in the shared list, so the
 * button and the reward are offered only while that illustration is not yet in the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class IllustSharePopUp : mLayer {
    /// <summary>
    /// Paid once per illustration, and shown on the reward label as "+300".
    /// </summary>
    private const int rewardGold = 300;
    private const string commonDataPath = "xml/data/sns/";

    public GameObject btns;
    public GameObject twitBtn;
    public Illust illust;
    public UILabel shareRewardLabel;

    #region twitter
    //트위터 관련
    static Dictionary<string, IllustShareMent> ShareMentDict;
    string illustName = string.Empty;

    public class IllustShareMent {
        public string imgName;
        public string shareImg;
        public string shareMent;
    }

    /// <summary>
    /// Twitter callbacks are subscribed only while the pop-up is enabled and are removed in
    /// OnDisable, so a disabled pop-up does not react to posts.
    /// </summary>
    void OnEnable() {
        SA_Singleton<SPTwitter>.Instance.OnTwitterInitedAction += OnTwitterInit;
        SA_Singleton<SPTwitter>.Instance.OnAuthCompleteAction += OnTwitterAuth;
        SA_Singleton<SPTwitter>.Instance.OnPostingCompleteAction += OnTwitterPost;
    }

    void OnDisable() {
        SA_Singleton<SPTwitter>.Instance.OnTwitterInitedAction -= OnTwitterInit;
        SA_Singleton<SPTwitter>.Instance.OnAuthCompleteAction -= OnTwitterAuth;
        SA_Singleton<SPTwitter>.Instance.OnPostingCompleteAction -= OnTwitterPost;
    }

    /// <summary>
    /// Records the illustration on every close, whether it was shared or not, so later openings
    /// hide the button and OnShared pays nothing.
    /// </summary>
    protected override void Close() {
        Singleton<DataTable>.Instance.SharedIllust.addItem(illustName);
        base.Close();
    }   

    public void setIllustSharePopUp(string resName, GameObject[] deActives = null, Illust.ResType resType = Illust.ResType.illust) {
        // The XML is parsed only while the static dictionary is still null, and the result is kept
        // for all instances. A duplicate imgName in the XML makes Add throw.
        if (ShareMentDict == null) {
            List<IllustShareMent> list = XmlParser.Read<IllustShareMent>(commonDataPath + "illust_share_ment", false, false);
            ShareMentDict = new Dictionary<string, IllustShareMent>();
            for (int j = 0; j < list.Count; j++) {
                ShareMentDict.Add(list[j].imgName, list[j]);
            }
        }

        illustName = resName;
        illust.setIllustPopUp(resName, OnScreenTouch, resType);
        illust.deActives = deActives;

        if (twitBtn != null && Singleton<DataTable>.Instance.SharedIllust.ContainsItem(illustName)) {
            twitBtn.SetActive(false);
        }

        if (shareRewardLabel != null) {
            shareRewardLabel.text = "+" + rewardGold;
        }
    }

    public void twitBtnClick() {
        ShareTwit();            
        Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.e_button);
    }

    void ShareTwit() {
        Sprite sprite;
        AssetBundle bundle = Singleton<AdvancedBundleManager>.Instance.getAssetBundle(AdvancedBundleManager.BundleName.share.ToString());
        // Both lookups use illustName as the key, so an illustration with no entry in the share
        // XML throws here.
        sprite = bundle.LoadAsset<Sprite>(ShareMentDict[illustName].shareImg + ".png");
        
        TwitterSendImage(ShareMentDict[illustName].shareMent, sprite);
    }

    void OnShared() {
        // A second post of the same illustration pays nothing.
        if (Singleton<DataTable>.Instance.SharedIllust.ContainsItem(illustName)) return;
        GoldManager.gainGold(rewardGold, true);
        Singleton<DataTable>.Instance.SharedIllust.addItem(illustName);
        Singleton<MasterPopUpManager>.Instance.openToastpopup(string.Format("+{0} 골드", rewardGold));
        twitBtn.SetActive(false);
    }
    #endregion
    
    void OnScreenTouch() {
        // Passed to the illustration as its touch callback; each touch shows or hides the button
        // bar.
        bool isActives = btns.activeSelf;
        btns.SetActive(!isActives);
        Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.e_touch);
    }

    #region twitter
    void OnTwitterInit(TWResult res) {
        Debug.Log("OnTwitterInit : " + res.IsSucceeded);
        if (res.IsSucceeded) {
        }
    }

    void OnTwitterAuth(TWResult res) {
        Debug.Log("OnTwitterAuth : " + res.IsSucceeded);
        if (res.IsSucceeded) {
            // A successful login runs the share again, which completes the post that
            // TwitterSendImage replaced with the login.
            ShareTwit();
        }
    }

    void OnTwitterPost(TWResult res) {
        Debug.Log("OnTwitterPost : " + res.IsSucceeded);
        if (res.IsSucceeded) {
            OnShared();
        }
    }
    
    /// <summary>
    /// When the user is not authenticated, this only starts the login and returns; the post is then
    /// made from OnTwitterAuth.
    /// </summary>
    private void TwitterSendImage(string message, Sprite Image) {
        if (!SA_Singleton<SPTwitter>.Instance.IsAuthed) {
            SA_Singleton<SPTwitter>.Instance.AuthenticateUser();
        } else {
            Texture2D tw_image = Image.texture;
            tw_image.Apply();
            SA_Singleton<SPTwitter>.Instance.Post(message, tw_image);
        }
    }
    #endregion
}
