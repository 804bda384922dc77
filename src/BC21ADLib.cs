/*
 * Serves one app's promotional ads on a Unity UI canvas: a launch popup (front), a live popup
 * (mid), a delayed alert dialog, a lobby icon strip, an in-game icon and an exit popup that lists
 * apps. Each static Req method checks the PelraRaPlugin flags, then starts RequestADInfo.
 * RequestADInfo runs GetADInfo, which picks a code from the plugin's JSON and posts it to the ad
 * server, and then UpdateUI, which caches the images and shows the matching panel. Front, mid,
 * alert and ingame results each have their own ADInfo field, while the icon and exit lists share
 * the adInfo array and fill it twelve entries at a time. Close methods wait on plugin timers, give
 * input back to NGUI cameras and bring back the banners.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class BC21ADLib : MonoBehaviour
{
    #region Variable
    const string url = "http://uniad.adserver.example/adserver/init/excuteGetADList.ctv";
    /// <summary>
    /// Page size for list filling: each UpdateIconADList run adds entries up to the next multiple
    /// of this, so from index 0 it adds indices 0 to 11.
    /// </summary>
    const int addListCnt = 12;

    /// <summary>
    /// One ad entry parsed from the server's "data" array; idx is the entry's position in that
    /// array, and OpenURL looks it up again by that position.
    /// </summary>
    [System.Serializable]
    class ADInfo
    {
        public int idx;
        public ADType type;
        public string code;
        public string pkgName;
        public string urlSchemes;
        public string imageURL;
        public string link;
        public string name;
        public string content;
        public string graphicImageURL;

        public ADInfo()
        {
        }

        public ADInfo(int idx, ADType type, string code, string pkgName, string urlSchemes, string imageURL, string link, string name = null, string content = null, string graphicImageURL = null)
        {
            this.idx = idx;
            this.type = type;
            this.code = code;
            this.pkgName = pkgName;
            this.urlSchemes = urlSchemes;
            this.imageURL = imageURL;
            this.link = link;
            this.name = name;
            // Turns the literal two-character escape text for a line break, as sent in the JSON,
            // into real newlines for the alert body.
            if (content != null)
                this.content = content.Replace("\\r\\n", "\n");
            this.graphicImageURL = graphicImageURL;
        }
    }

    /// <summary>
    /// ToString of each member names the Resources folder under BC21ADLib, so renaming a member
    /// breaks its sprite paths.
    /// </summary>
    public enum Domain
    {
        _21G,
        _7DAY,
        _0BACK,
        _1SEC
    }

    /// <summary>
    /// Cast to int, this indexes every per-orientation array (end, end1sec, endParent,
    /// endParent1sec, endGraphicImage): portrait is 0 and landscape is 1.
    /// </summary>
    public enum Orientation
    {
        portrait,
        landscape
    }

    /// <summary>
    /// Order matters: front, mid and alert cast directly to CPMType, any value from icon onward
    /// maps to AppsCPM, and every value casts to STType for install tracking.
    /// </summary>
    public enum ADType
    {
        front,
        mid,
        alert,
        icon,
        ingame,
        end
    }

    /// <summary>
    /// Member order mirrors ADType, so (STType)ADType.end gives O and (STType)ADType.front gives C.
    /// </summary>
    enum STType
    {
        C,
        L,
        AL,
        M,
        A,
        O
    }

    enum CPMType
    {
        CPM,
        LiveCPM,
        AlertCPM,
        AppsCPM
    }

    public enum AniType
    {
        position,
        scale,
        none
    }

    public delegate void Del();

    public static Domain domain;
    public static Orientation orientation;

    /// <summary>
    /// Set in Awake; every static member reads through it, so none of them may run before the
    /// component has awoken.
    /// </summary>
    static BC21ADLib instance { get; set; }

    /// <summary>
    /// Holds the type of the most recent RequestADInfo start; front and end can run at once, so the
    /// later one wins.
    /// </summary>
    ADType adType;
    /// <summary>
    /// Shared by the front and mid popups; GetADInfo clears it first so a failed request leaves
    /// UpdateUI nothing to show.
    /// </summary>
    ADInfo adInfoFrtMd;
    ADInfo adInfoAlert;
    ADInfo adInfoIngame;
    AniType aniType = AniType.none;
    ADInfo[] adInfo;
    Vector2 ingameADPos;
    /// <summary>
    /// True while UpdateIconADList adds a page, so scroll updates don't start a second page at the
    /// same time.
    /// </summary>
    bool isLodingList;
    /// <summary>
    /// Set by _ReqADAlert before its delay; once true, ReqADFront does nothing for the rest of the
    /// session.
    /// </summary>
    bool isClosedADFront;
    /// <summary>
    /// Index 0 is the main banner flag and index 1 is the in-game banner flag, both set by Init.
    /// </summary>
    bool[] useBanner = new bool[2];
    string cachePath { get { return Application.temporaryCachePath + "/"; } }
    /// <summary>
    /// With domain _7DAY this is "BC21ADLib/_7DAY".
    /// </summary>
    string domainResPath { get { return "BC21ADLib/" + domain.ToString(); } }
    public static ADType AdType { get { return instance.adType; } }
    public static bool IsClosedADFront { get { return instance.isClosedADFront; } }
    public static bool IsActiveADMid { get { return instance.mid.activeSelf; } }
    [System.Obsolete("Use 'PelraRaPlugin.Instance.getAdFree()' instead")]
    public static bool IsADFree { get { return bool.Parse(PlayerPrefs.GetString("ADFree", bool.FalseString)); } }
    Del ADFrontDel;
    public static CanvasScaler Cs { get { return instance.cs; } set { instance.cs = value; } }
    public CanvasScaler cs;
    public GameObject front;
    public GameObject mid;
    public GameObject alert;
    public GameObject alert1sec;
    public GameObject[] icon;
    public GameObject[] end;
    public GameObject[] end1sec;
    public Image[] midImage;
    public Image[] alertImage;
    public Image[] iconImage;
    public Image[] endPortImage;
    public Image[] endLandImage;
    public Text[] textAlert;
    public Text[] textAlert1sec;
    public RawImage[] endGraphicImage;
    public GameObject iconADPrefab;
    public GameObject end1secADPrefab;
    public Transform iconParent;
    public Transform[] endParent;
    public Transform[] endParent1sec;
    #endregion

    void Awake()
    {
        instance = this;
        // Keeps the parent object, and so the whole ad canvas, alive across scene loads; the
        // component must therefore sit under a parent.
        DontDestroyOnLoad(transform.parent);
    }

    public static void Init(Domain domain, Orientation orientation, Vector2 screenResolution, bool useBannerMain = true, bool useBannerIngame = true)
    {
        // Without an awoken instance, Init returns without doing anything and the static domain
        // and orientation keep their defaults.
        if (!instance)
            return;

        BC21ADLib.domain = domain;
        BC21ADLib.orientation = orientation;
        instance.cs.referenceResolution = screenResolution;
        instance.useBanner[0] = useBannerMain;
        instance.useBanner[1] = useBannerIngame;
    }

    /// <summary>
    /// 앱 실행시 광고 요청
    /// </summary>
    public static void ReqADFront(Del closeDelegate, bool reqADEnd = true)
    {
        // 추가--> 광고 제거 했는지 여부 확인
        if (SA_Singleton<PelraRaPlugin>.Instance.getAdFree()) return;
        if (SA_Singleton<PelraRaPlugin>.Instance.isUsePelraRa() == false) return;

        // _ReqADAlert sets this flag, so after the alert path has started the launch ad is not
        // shown again.
        if (IsClosedADFront) return; // Alert 광고가 나간 상태면 return

        // The front and end requests run as parallel coroutines; the end request only loads the
        // shared app list ahead of time.
        instance.StartCoroutine(instance.RequestADInfo(ADType.front));
        // Called from _CloseADFront once the front popup has been dismissed.
        instance.ADFrontDel = closeDelegate;

        if (reqADEnd)
            instance.StartCoroutine(instance.RequestADInfo(ADType.end));
    }

    /// <summary>
    /// 실시간 광고 요청
    /// </summary>
    public static void ReqADMid(AniType type = AniType.none)
    {
        // 추가--> 광고 제거 했는지 여부 확인
        if (SA_Singleton<PelraRaPlugin>.Instance.getAdFree()) return;
        if (SA_Singleton<PelraRaPlugin>.Instance.isUsePelraRa() == false) return;

        instance.StartCoroutine(instance.RequestADInfo(ADType.mid));
        // Read by UpdateUI after the download finishes, then set back to none so the next mid ad
        // plays no animation unless one is asked for.
        instance.aniType = type;
    }

    /// <summary>
    /// 로비 화면 광고 Icon 요청
    /// </summary>
    public static void ReqADIcon(bool serverRequest = true)
    {
        // The _1SEC domain has no lobby icon strip.
        if (domain == Domain._1SEC) return;
        if (SA_Singleton<PelraRaPlugin>.Instance.getAdFree()) return;
        if (SA_Singleton<PelraRaPlugin>.Instance.isUsePelraRa() == false) return;

        // Later calls reuse the loaded list. The request finishes after this method returns, so
        // the lines below show an empty strip at first, and UpdateUI fills it once data comes in.
        if (instance.adInfo == null)
        {
            instance.StartCoroutine(instance.RequestADInfo(ADType.icon));
        }

        instance.SetDomainUI(ADType.icon);
        instance.InitADList(instance.iconParent);
        instance.icon[0].SetActive(true);
        // 광고 배치 수정
        instance.iconImage[0].transform.position = new Vector2(instance.iconImage[0].transform.position.x, SA_Singleton<PelraRaPlugin>.Instance.dpToPixel(50));
    }

    public static void ReqADIngameIcon(Vector2 pos)
    {
        // 추가--> 광고 제거 했는지 여부 확인
        if (SA_Singleton<PelraRaPlugin>.Instance.getAdFree()) return;
        if (SA_Singleton<PelraRaPlugin>.Instance.isUsePelraRa() == false) return;

        // The position is stored now and applied to the icon's child once its image has loaded.
        instance.StartCoroutine(instance.RequestADInfo(ADType.ingame));
        instance.ingameADPos = pos;
    }

    /// <summary>
    /// 종료 팝업 광고 요청
    /// </summary>
    public static void ReqADEnd()
    {
        // 추가--> 광고 제거 했는지 여부 확인
        if (SA_Singleton<PelraRaPlugin>.Instance.getAdFree())
        {
            // An ad-free user gets no exit popup and the app quits at once.
            instance.Quit();
            return;
        }
        if (SA_Singleton<PelraRaPlugin>.Instance.isUsePelraRa() == false) return;

        // Works as a toggle: a second exit request while the popup is showing closes it and does
        // not quit.
        if (instance.end[(int)orientation].activeSelf ||
            instance.end1sec[(int)orientation].activeSelf)
        {
            instance.CloseADEnd();
            return;
        }

        if (instance.adInfo == null)
        {
            instance.StartCoroutine(instance.RequestADInfo(ADType.end));
        }


        // Reskins and fills the popup straight away with whatever list is loaded; a fresh request
        // refills it later through UpdateUI.
        instance.SetDomainUI(ADType.end);

        if (domain != Domain._1SEC)
        {
            instance.InitADList(instance.endParent[(int)orientation]);
        }
        else
        {
            instance.InitADList(instance.endParent1sec[(int)orientation]);
        }

        if (domain != Domain._1SEC)
        {
            instance.end[(int)orientation].SetActive(true);
        }
        else
        {
            instance.end1sec[(int)orientation].SetActive(true);
        }
        // Turns off NGUI touch and mouse so taps don't reach the game behind the popup.
        instance.NGUIUICameraInput(false);
        SA_Singleton<PelraRaPlugin>.Instance.hideBanner();
    }

    public static void HideADIcon()
    {
        // Index 0 is the lobby strip and index 1 is the in-game icon.
        instance.icon[0].SetActive(false);
        instance.icon[1].SetActive(false);
    }

    [System.Obsolete("Use 'PelraRaPlugin.Instance.setAdFree()' instead")]
    public static void SetADFree()
    {
        PlayerPrefs.SetString("ADFree", bool.TrueString);
        HideADIcon();
        SA_Singleton<PelraRaPlugin>.Instance.hideBanner();
    }

    IEnumerator RequestADInfo(ADType type)
    {
        // Nothing is requested until the plugin reports a successful init.
        if (!SA_Singleton<PelraRaPlugin>.Instance.isInitSuccess) yield break;

        adType = type;
        // Waits for GetADInfo to finish fully, so UpdateUI always sees the ADInfo fields it has
        // just written.
        yield return StartCoroutine(GetADInfo(type));
        StartCoroutine(UpdateUI(type));
    }

    /// <summary>
    /// Uses the last path segment of the URL as the cache file name, so two URLs that end the same
    /// way share one cached image.
    /// </summary>
    IEnumerator CachingImg(string url, RawImage ri)
    {
        // Waits a frame, so the caller can finish its own setup before the texture is assigned.
        yield return null;
        var s = url.Split('/');
        var fileName = s[s.Length - 1];
        if (File.Exists(cachePath + fileName))
        {
            ri.texture = GetTexture(fileName);
        }
        else
        {
            WWW www = new WWW(url);
            yield return www;
            if (www.responseHeaders.ContainsKey("STATUS") && !www.responseHeaders["STATUS"].Contains("200"))
            {
                print("STATUS=" + www.responseHeaders["STATUS"]);
            }
            Texture2D tex = www.error == null ? www.texture : null;
            // Only a download with no error and a STATUS header containing 200 reaches the
            // RawImage and the disk cache; on any other result the image keeps its old texture.
            if (tex != null && www.responseHeaders.ContainsKey("STATUS") && www.responseHeaders["STATUS"].Contains("200"))
            {
                ri.texture = tex;
                SaveFile(tex, fileName);
            }

            www.Dispose();
        }
    }

    IEnumerator GetADInfo(ADType type)
    {
        JSONObject json = null;
        string code = null;

        switch (type)
        {
            case ADType.front:
                adInfoFrtMd = null;
                json = new JSONObject(SA_Singleton<PelraRaPlugin>.Instance.getCPMData());
                // With no front data the flow falls straight to the alert ad, and the main banner
                // is shown if it is enabled.
                if (json == null || json.list == null)
                {
                    // 추가--> ad복귀 하지 못하면 기달릴것없이 Alert 광고하자.
                    ReqADAlert();

                    if (useBanner[0])
                        SA_Singleton<PelraRaPlugin>.Instance.showBannerMain(true, false);
                    yield break;
                }
                // GetADCode rotates through the codes so that repeated launches show a different
                // front ad.
                code = GetADCode(type, json);
                break;
            case ADType.mid:
                adInfoFrtMd = null;
                json = new JSONObject(SA_Singleton<PelraRaPlugin>.Instance.getLiveCPMData());
                if (json == null || json.list == null)
                {
                    yield break;
                }
                code = GetADCode(type, json);
                break;
            case ADType.alert:
                json = new JSONObject(SA_Singleton<PelraRaPlugin>.Instance.getAlertData());
                if (json == null || json.list == null)
                {
                    yield break;
                }
                code = GetADCode(type, json);
                break;
            case ADType.ingame:
                adInfoIngame = null;
                json = new JSONObject(SA_Singleton<PelraRaPlugin>.Instance.getAppsData());
                if (json == null || json.list == null)
                {
                    yield break;
                }
                // Picks one app code at random; Range with ints excludes json.Count, so every
                // index is valid.
                code = json[UnityEngine.Random.Range(0, json.Count)].str;
                break;
            case ADType.icon:
            case ADType.end:
                json = new JSONObject(SA_Singleton<PelraRaPlugin>.Instance.getAppsData());
                if (json == null || json.list == null)
                {
                    yield break;
                }
                // The icon and end lists send every code at once, joined by commas.
                code = CreateCodeArray(json);
                break;
        }

        WWWForm form = new WWWForm();
        form.AddField("code", code);
        form.AddField("appCode", SA_Singleton<PelraRaPlugin>.Instance.getAppCode());
        // The type field matches CPMType: front gives CPM, mid gives LiveCPM, alert gives
        // AlertCPM, and icon, ingame and end all give AppsCPM; only alert on _1SEC sends
        // AlertGraphicCPM.
        if (type == ADType.alert && domain == Domain._1SEC)
            form.AddField("type", "AlertGraphicCPM");
        else
            form.AddField("type", type >= ADType.icon ? CPMType.AppsCPM.ToString() : ((CPMType)type).ToString());
        WWW www = new WWW(url, form);
        yield return www;

        if (www.error != null)
        {
            Debug.LogError(www.error);
            // A front ad that can't be had falls back to the alert ad and the banner, as with no data.
            if (type == ADType.front)
            {
                ReqADAlert();
                if (useBanner[0])
                    SA_Singleton<PelraRaPlugin>.Instance.showBannerMain(true, false);
            }
            yield break;
        }

        json = new JSONObject(www.text);

        switch (type)
        {
            case ADType.front:
            case ADType.mid:
                {
                    // Only the first entry is used. When "img" has more than one item, the
                    // orientation index picks it (portrait 0, landscape 1); a single image serves
                    // both orientations.
                    var _json = json["data"][0];
                    adInfoFrtMd = new ADInfo(0, type, _json["code"].str, _json["package"].str, _json["urlSchemes"].str, _json["img"][_json["img"].Count != 1 ? (int)orientation : 0]["Path"].str, _json["url"].str);
                }
                break;
            case ADType.alert:
                {
                    var _json = json["data"][0];
                    adInfoAlert = new ADInfo(0, type, _json["code"].str, _json["package"].str, _json["urlSchemes"].str, _json["img"].str, _json["url"].str, _json["name"].str, _json["content"].str);
                }
                break;
            case ADType.icon:
            case ADType.ingame:
            case ADType.end:
                // List entries take their icon from img[0] and the wider graphic from img[1], so
                // each item is expected to carry two images.
                ADInfo[] list = new ADInfo[json["data"].Count];
                for (int i = 0; i < json["data"].Count; i++)
                {
                    JSONObject item = json["data"][i];

                    list[i] = new ADInfo(
                        i, type,
                        item["code"].str, item["package"].str, item["urlSchemes"].str,
                        item["img"][0]["Path"].str,
                        item["url"].str,
                         item["name"].str,
                         item["content"].str,
                         item["img"][1]["Path"].str
                    );
                }
                // The in-game icon keeps its own entry, so the lobby and exit lists stay whole.
                if (type == ADType.ingame)
                    adInfoIngame = list.Length > 0 ? list[0] : null;
                else
                    adInfo = list;
                break;
        }
    }

    string GetADCode(ADType type, JSONObject json)
    {
        // The preference stores the codes already shown, joined by underscores. Worked example:
        // with nothing stored and codes [A,B,C], the split yields one empty string, A is returned
        // and "_A" is saved; the next call removes A, returns B and saves "_A_B".
        string channel_code = PlayerPrefs.GetString(type.ToString(), string.Empty);
        string[] split = channel_code.Split('_');
        var l = json.list.ConvertAll(obj => obj.str);
        string code = l[0];
        foreach (var str in split)
        {
            l.Remove(str);
        }
        // Once every code has been shown the cycle starts over: with "_A_B_C" stored, the list
        // empties, code stays A, and "A" alone is saved.
        if (l.Count <= 0)
        {
            channel_code = code;
        }
        else
        {
            code = l[0];
            channel_code += "_" + code;
        }
        PlayerPrefs.SetString(type.ToString(), channel_code);
        return code;
    }

    string CreateCodeArray(JSONObject json)
    {
        // Starts as null and adds each code followed by a comma, so [A,B] gives "A,B," and an
        // empty list gives null.
        string str = null;
        foreach (var item in json.list)
        {
            str += item.str + ",";
        }
        print(str);
        return str;
    }

    IEnumerator UpdateUI(ADType type)
    {
        // Loads the domain skin before the panel is shown.
        SetDomainUI(type);
        switch (type)
        {
            case ADType.front:
                if (adInfoFrtMd == null) yield break;
                // The image is cached or downloaded before the popup appears, so it never opens
                // without its picture.
                yield return StartCoroutine(CachingImg(adInfoFrtMd.imageURL, front.transform.GetChild(0).GetComponent<RawImage>()));
                front.SetActive(true);
                front.transform.GetChild(0).GetComponent<RawImage>().color = Color.white;
                SA_Singleton<PelraRaPlugin>.Instance.hideBanner();
                NGUIUICameraInput(false);
                break;
            case ADType.mid:
                if (adInfoFrtMd == null) yield break;
                yield return StartCoroutine(CachingImg(adInfoFrtMd.imageURL, mid.transform.GetChild(0).GetComponent<RawImage>()));
                mid.SetActive(true);
                if (aniType != AniType.none)
                {
                    // Plays a state named "midAnimationStart_position" or
                    // "midAnimationStart_scale" on the Animator of the popup's first child.
                    mid.transform.GetChild(0).GetComponent<Animator>().Play("midAnimationStart_" + aniType);
                    aniType = AniType.none;
                }
                SA_Singleton<PelraRaPlugin>.Instance.hideBanner();
                NGUIUICameraInput(false);
                break;
            case ADType.alert:
                if (adInfoAlert == null) yield break;
                // _1SEC uses its own alert layout, in which the image sits one level deeper and
                // the text goes to textAlert1sec.
                if (domain != Domain._1SEC)
                {
                    yield return StartCoroutine(CachingImg(adInfoAlert.imageURL, alert.transform.GetChild(1).GetChild(0).GetComponent<RawImage>()));
                    alert.SetActive(true);
                    textAlert[0].text = adInfoAlert.name;
                    textAlert[1].text = adInfoAlert.content;
                }
                else
                {
                    yield return StartCoroutine(CachingImg(adInfoAlert.imageURL, alert1sec.transform.GetChild(1).GetChild(0).GetChild(0).GetComponent<RawImage>()));
                    alert1sec.SetActive(true);
                    textAlert1sec[0].text = adInfoAlert.name;
                    textAlert1sec[1].text = adInfoAlert.content;
                }
                NGUIUICameraInput(false);
                break;
            case ADType.icon:
                InitADList(iconParent);
                // Also sets up the exit popup's header graphic from the same shared list, since
                // icon and end both read adInfo.
                UpdateUIEnd();
                break;
            case ADType.ingame:
                if (adInfoIngame == null) yield break;
                yield return StartCoroutine(CachingImg(adInfoIngame.imageURL, icon[1].transform.GetChild(0).GetComponent<RawImage>()));
                icon[1].SetActive(true);
                // Sets local position, so the coordinates given to ReqADIngameIcon are relative to
                // the icon's parent.
                icon[1].transform.GetChild(0).localPosition = ingameADPos;
                break;
            case ADType.end:
                UpdateUIEnd();
                break;
        }
    }

    void UpdateUIEnd()
    {
        if (domain != Domain._1SEC)
        {
            // In the non-_1SEC layout the large graphic shows entry 0's wide image, and tapping it
            // opens entry 0; listeners are cleared first so a repeat call does not add a second
            // one.
            StartCoroutine(CachingImg(adInfo[0].graphicImageURL, endGraphicImage[(int)orientation]));
            endGraphicImage[(int)orientation].GetComponent<Button>().onClick.RemoveAllListeners();
            endGraphicImage[(int)orientation].GetComponent<Button>().onClick.AddListener(() => OpenURL());
            InitADList(endParent[(int)orientation]);
        }
        else
        {
            InitADList(endParent1sec[(int)orientation]);
        }
    }

    void SetDomainUI(ADType type)
    {
        switch (type)
        {
            case ADType.mid:
                midImage[0].sprite = Resources.Load<Sprite>(domainResPath + "/btn_ad_popup_x");
                break;
            case ADType.alert:
                if (domain != Domain._1SEC)
                {
                    alertImage[0].sprite = Resources.Load<Sprite>(domainResPath + "/alert_box");
                    alertImage[1].sprite = Resources.Load<Sprite>(domainResPath + "/btn_endpopup_cancel");
                    alertImage[2].sprite = Resources.Load<Sprite>(domainResPath + "/btn_popup_ok");
                }
                break;
            case ADType.icon:
                iconImage[0].sprite = Resources.Load<Sprite>(domainResPath + "/main_box");
                // The _0BACK skin has no second lobby box, so that image is hidden rather than
                // given a sprite.
                if (domain != Domain._0BACK)
                {
                    iconImage[1].gameObject.SetActive(true);
                    iconImage[1].sprite = Resources.Load<Sprite>(domainResPath + "/main_box2");
                }
                else
                {
                    iconImage[1].gameObject.SetActive(false);
                }
                break;
            case ADType.end:
                if (domain != Domain._1SEC)
                {
                    // Only the popup for the current orientation is reskinned; both share the
                    // cancel and end button sprites.
                    if (orientation == Orientation.portrait)
                    {
                        endPortImage[0].sprite = Resources.Load<Sprite>(domainResPath + "/endpopup_box");
                        endPortImage[1].sprite = Resources.Load<Sprite>(domainResPath + "/btn_endpopup_cancel");
                        endPortImage[2].sprite = Resources.Load<Sprite>(domainResPath + "/btn_endpopup_end");
                    }
                    else
                    {
                        endLandImage[0].sprite = Resources.Load<Sprite>(domainResPath + "/endpopup_box_width");
                        endLandImage[1].sprite = Resources.Load<Sprite>(domainResPath + "/btn_endpopup_cancel");
                        endLandImage[2].sprite = Resources.Load<Sprite>(domainResPath + "/btn_endpopup_end");
                    }
                }
                break;
        }
    }

    void InitADList(Transform parent)
    {
        // Puts the list content back at its origin each time the list is opened.
        parent.localPosition = new Vector2(0, 0);
        // Filling starts only on an empty parent, so reopening a list keeps the entries already
        // created.
        if (parent.childCount != 0) return;

        DestroyChildren(parent);
        StartCoroutine(UpdateIconADList(parent));
    }

    void DestroyChildren(Transform parent)
    {
        while (parent.childCount != 0)
        {
            // Each child is detached before Destroy, which is deferred to the end of the frame;
            // without this, childCount would never drop and the loop would not end.
            var child = parent.GetChild(0);
            child.SetParent(null);
            Destroy(child.gameObject);
        }
    }

    IEnumerator UpdateIconADList(Transform parent)
    {
        // The number of children is the index of the next entry to add, which is how later pages
        // continue where the last one stopped.
        int startIdx = parent.childCount;

        if (adInfo == null || startIdx >= adInfo.Length)
        {
            yield break;
        }

        isLodingList = true;

        // Always adds startIdx, then continues until the index reaches a multiple of addListCnt or
        // the list ends: from 12 it adds 12 to 23, from 5 it adds 5 to 11.
        for (int i = startIdx; i == startIdx || (i % addListCnt != 0); i++)
        {
            if (i >= adInfo.Length)
            {
                break;
            }

            var item = adInfo[i];
            GameObject go;
            // Outside _1SEC the prefab shows the square icon; on _1SEC a different prefab shows
            // the wide graphic and also the content text as a third child.
            if (domain != Domain._1SEC)
            {
                go = Instantiate(iconADPrefab);
            }
            else
            {
                go = Instantiate(end1secADPrefab);
            }
            // The object's name is the entry's index in the list.
            go.name = item.idx.ToString();
            if (domain != Domain._1SEC)
            {
                StartCoroutine(CachingImg(item.imageURL, go.transform.GetChild(0).GetComponent<RawImage>()));
            }
            else
            {
                StartCoroutine(CachingImg(item.graphicImageURL, go.transform.GetChild(0).GetComponent<RawImage>()));
            }
            go.transform.GetChild(1).GetComponent<Text>().text = item.name;
            if (domain == Domain._1SEC)
                go.transform.GetChild(2).GetComponent<Text>().text = item.content;
            go.GetComponent<Button>().onClick.RemoveAllListeners();
            AddListener(go.GetComponent<Button>(), item.idx);
            go.transform.SetParent(parent);
            go.transform.localScale = Vector2.one;
            // Adds one entry per frame to spread the cost of creating them.
            yield return null;
        }

        isLodingList = false;
    }

    void AddListener(Button b, int i)
    {
        // The lambda captures this call's i, so each button opens its own entry.
        b.onClick.AddListener(() => OpenURL(i));
    }

    public void UpdateIconADList(Vector2 v2)
    {
        if (isLodingList) return;
        // Chooses the list from the type of the loaded entries; for a normalized scroll value, x
        // at or past 1 is the right end of the icon strip and y at or below 0 is the bottom of the
        // exit list.
        switch (adInfo[0].type)
        {
            case ADType.icon:
                if (v2.x >= 1)
                {
                    StartCoroutine(UpdateIconADList(iconParent));
                }
                break;
            case ADType.end:
                if (v2.y <= 0)
                {
                    if (domain != Domain._1SEC)
                    {
                        StartCoroutine(UpdateIconADList(endParent[(int)orientation]));
                    }
                    else
                    {
                        StartCoroutine(UpdateIconADList(endParent1sec[(int)orientation]));
                    }
                }
                break;
        }
    }

    Texture2D GetTexture(string fileName)
    {
        // The 2x2 size is only a starting size; LoadImage resizes the texture to the PNG read from
        // cachePath.
        Texture2D tex = new Texture2D(2, 2, TextureFormat.RGBA32, false);
        tex.LoadImage(File.ReadAllBytes(Application.temporaryCachePath + "/" + fileName));
        return tex;
    }

    void SaveFile(Texture2D tex, string fileName)
    {
        // Copies the pixels into a fresh RGBA32 texture before PNG encoding; the copy is destroyed
        // at once, and the bytes are written under the name taken from the URL.
        var result = new Texture2D(tex.width, tex.height, TextureFormat.RGBA32, false);
        result.SetPixels(0, 0, tex.width, tex.height, tex.GetPixels());
        result.Apply();

        var bytes = result.EncodeToPNG();
        Destroy(result);
        File.WriteAllBytes(cachePath + fileName, bytes);
    }

    #region Action
    // Alert Front 팝업에서 예 선택시
    public void OpenURLFrtMd()
    {
        Application.OpenURL(adInfoFrtMd.link);
        // The tracking type string comes from the ADType cast to STType: C for front and L for
        // mid.
        SA_Singleton<PelraRaPlugin>.Instance.appInstallReady(adInfoFrtMd.code, adInfoFrtMd.pkgName, ((STType)adInfoFrtMd.type).ToString());
    }

    // 리얼타임 알림 다이얼놀 예 선택시
    public void OpenURLAlert()
    {
        Application.OpenURL(adInfoAlert.link);
        SA_Singleton<PelraRaPlugin>.Instance.appInstallReady(adInfoAlert.code, adInfoAlert.pkgName, ((STType)adInfoAlert.type).ToString());
    }

    // 인게임 아이콘 선택시
    public void OpenURLIngame()
    {
        Application.OpenURL(adInfoIngame.link);
        SA_Singleton<PelraRaPlugin>.Instance.appInstallReady(adInfoIngame.code, adInfoIngame.pkgName, ((STType)adInfoIngame.type).ToString());
    }

    public void OpenURL(int idx = 0)
    {
        Application.OpenURL(adInfo[idx].link);
        SA_Singleton<PelraRaPlugin>.Instance.appInstallReady(adInfo[idx].code, adInfo[idx].pkgName, ((STType)adInfo[idx].type).ToString());
    }

    public void NGUIUICameraInput(bool on)
    {
        // Input changes are applied a frame later by the coroutine below.
        StartCoroutine(_NGUIUICameraInput(on));
    }

    IEnumerator _NGUIUICameraInput(bool on)
    {
        yield return null;
        // Applies to every active NGUI UICamera, turning mouse and touch input on or off together.
        foreach (var uicam in FindObjectsOfType<UICamera>())
        {
            uicam.useMouse = on;
            uicam.useTouch = on;
        }
    }

    public void CloseADFront()
    {
        StartCoroutine(_CloseADFront());
    }

    IEnumerator _CloseADFront()
    {
        // The popup may only close after the plugin's CPM timer has run out; several close calls
        // during the wait each start a wait, but only the first finds the popup still active.
        yield return new WaitForSeconds(SA_Singleton<PelraRaPlugin>.Instance.getCPMTimer());
        if (!front.activeSelf)
            yield break;
        front.SetActive(false);
        NGUIUICameraInput(true);
        // Closing the front ad starts the alert ad and then runs the delegate passed to
        // ReqADFront.
        ReqADAlert();
        ADFrontCloseDel();
    }

    public void CloseADMid()
    {
        StartCoroutine(_CloseADMid());
    }

    IEnumerator _CloseADMid()
    {
        // Same wait-then-check pattern as the front close, using the live CPM timer.
        yield return new WaitForSeconds(SA_Singleton<PelraRaPlugin>.Instance.getLiveCPMTimer());
        if (!mid.activeSelf)
            yield break;
        mid.SetActive(false);
        NGUIUICameraInput(true);
        // The in-game banner comes back only if Init enabled it.
        if (useBanner[1]) SA_Singleton<PelraRaPlugin>.Instance.showBannerInGame(true, false);
    }

    /// <summary>
    /// Hides the panel for the current domain and orientation and gives input back to the game.
    /// </summary>
    void CloseADEnd()
    {
        if (domain != Domain._1SEC)
        {
            end[(int)orientation].SetActive(false);
            NGUIUICameraInput(true);
            PelraRaPluginShowBannerMain();
        }
        else
        {
            end1sec[(int)orientation].SetActive(false);
            NGUIUICameraInput(true);
            PelraRaPluginShowBannerMain();
        }
    }

    // Admob 호출전 Figure에 대한 Delay가 필요하기 때문에..
    public void ReqADAlert()
    {
        // The alert is requested through a coroutine so the delay below does not block the caller.
        StartCoroutine(_ReqADAlert());
    }

    IEnumerator _ReqADAlert()
    {
        // Set before the wait, so a ReqADFront call during the 1.5 seconds already does nothing.
        isClosedADFront = true;
        yield return new WaitForSeconds(1.5f);
        StartCoroutine(RequestADInfo(ADType.alert));
    }

    public void ADFrontCloseDel()
    {
        // Does nothing when ReqADFront was never called or was given null.
        if (ADFrontDel != null)
        {
            ADFrontDel();
        }
    }

    public void PelraRaPluginShowBannerMain()
    {
        // Passes whether the front ad has closed and whether the mid popup is showing, so the
        // plugin decides how to show the main banner.
        if (useBanner[0]) SA_Singleton<PelraRaPlugin>.Instance.showBannerMain(IsClosedADFront, IsActiveADMid);
    }
    #endregion

    public void Quit()
    {
        // Application.Quit has no effect in the Unity editor.
        Application.Quit();
    }
}
