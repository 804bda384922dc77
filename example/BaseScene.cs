// The base scene, as its scene file would hold it: baseManager (the start), baseObj, MasterPopUpManager with its top UI,
// the singletons, the offer-wall and video ad handlers, the ad library with its views, and the UI camera.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static class BaseScene
    {
        public static GameObject Build(GameHost host)
        {
            GameObject root;
            root = new GameObject("base");
            root.SetActive(false);
            root.layer = Ui.UI;

            var camera = Ui.Camera(root, "UICamera", "UI");

            // singletons first: their Awake loads the saved data that the others read in theirs
            foreach (var t in new[] { typeof(DataTable), typeof(ShopManager), typeof(TimeManager), typeof(CharacterLookManager),
                typeof(GoldManager), typeof(BecomeVideoAds), typeof(BecomeInappManager), typeof(PelraRaPlugin), typeof(SPTwitter),
                typeof(AdvancedBundleManager), typeof(AssetBundleManager), typeof(BundleManager), typeof(AudioController) })
                Ui.Obj(t.Name, root).AddComponent(t);
            root.GetComponentInChildren<BecomeInappManager>(true).PackageName = Application.bundleIdentifier;
            // baseObj: camera, banner, fade panel
            var bo = Ui.Add<baseObj>("baseObj", root);
            bo.baseUiCamera = camera;
            bo.IsResourceFromBundle = host.Bundles;
            bo.bannerObj = Ui.Obj("banner", root);
            bo.fadePanel = Ui.Obj("fadePanel", root);
            Ui.Anim(bo.fadePanel, ("fade_out", 1f, null, null), ("fade_in", 1f, null, null), ("fade_inout", 2f, null, null));
            var manager = Ui.Add<baseManager>("baseManager", root);
            Ui.Button(root, "backKey", manager, "backBtnClick").gameObject.SetActive(false);

            // MasterPopUpManager: top UI (the gold bar, the free-charge buttons, back), toast, the look-change share popup
            var mp = Ui.Add<MasterPopUpManager>("MasterPopUpManager", root);
            var top = mp.gameObject;
            mp.GoldBar = Ui.Obj("GoldBar", top);
            var goldBar = mp.GoldBar.AddComponent<GoldBar>();
            goldBar.GoldLabel = Ui.Label(mp.GoldBar, "goldLabel");
            Ui.Button(mp.GoldBar, "goldChargeBtn", goldBar, "chargeBtnClick");
            mp.FreeCharge = Ui.Obj("FreeCharge", top);
            bo.freeChargeBtns = new List<UIButton>();
            for (int i = 0; i < 4; i++) bo.freeChargeBtns.Add(Ui.Button(mp.FreeCharge, "freeChargeBtn" + (i + 1)));
            mp.backBtn = Ui.Button(top, "backBtn", manager, "backBtnClick").gameObject;
            mp.title = Ui.Obj("title", top);
            mp.titleTxt = Ui.Label(mp.title, "titleTxt");
            mp.bg = Ui.Obj("topBg", top);
            mp.toastPop = PopupBuilders.Toast(top);
            mp.gLookChangePopUp = PopupBuilders.LookChangeShare(top);

            // the sound bank: every music and sound the scripts and stories name
            root.GetComponentInChildren<AudioController>(true).audioIDs = new List<string> { "main", "home", "00 coin", "01 letter",
                "02 button", "03 look", "04 select", "bgm_prologue", "bgm_daily", "bgm_love", "bgm_date", "bgm_festival", "bgm_ending",
                "sfx_door", "sfx_crash" };
            var offer = Ui.Obj("BecomeOfferwallAds", root);
            offer.AddComponent<BecomeOfferwallAds>();
            foreach (var t in new[] { typeof(AdpopcornHandler), typeof(TapjoyHandler), typeof(TnkHandler), typeof(NasHandler) })
                Ui.Obj(t.Name, root).AddComponent(t);

            // developer mode
            var dev = Ui.Add<DevelopModeManager>("DevelopModeManager", root);
            dev.isDebugMode = host.DebugMode;
            dev.debugObj = Ui.Obj("debug", dev.gameObject);
            var skip = Ui.Button(dev.debugObj, "debugSkipBtn", dev, "enableSkipBtnClick");
            dev.enableSkipLabel = Ui.Label(skip.gameObject, "label");
            var video = Ui.Button(dev.debugObj, "debugVideoBtn", dev, "enableVideoUnlockBtnClick");
            dev.enableVideoUnlockLabel = Ui.Label(video.gameObject, "label");
            Ui.Button(dev.debugObj, "debugAlbumBtn", dev, "UnlockAlbumBtnClick");
            Ui.Button(dev.debugObj, "debugClearBtn", dev, "dataClearBtnClick");
            Ui.Button(dev.debugObj, "debugGoldBtn", dev, "gainGold");

            AdViews.Build(root);

            root.SetActive(true);
            return root;
        }
    }
}
