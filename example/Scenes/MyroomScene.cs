// My room: myroomManager on the root with the scene's UICamera (myroomManager.camera, off until the intro ends); the
// scene panel with the intro animator (its end sends endIntroAni, passed on to myroomManager), the heroine, the
// previews, the tip, the charisma bar, the start / like-check / premium buttons, the preview guide, the three tabs
// (UIToggle + UIToggledObjects) with their tags and look lists (basic: the six basic_look_data rows, whose two package
// looks open the dress premium popup instead of buying with gold; date: four; present: five), and the four premium popups.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Host
{
    /// <summary>The intro's animation event receiver on the scene panel (whose animator replays each time myroomManager.Init
    /// turns the panel off and on): passes its end on to the scene's myroomManager.</summary>
    public class IntroAniRelay : MonoBehaviour
    {
        public myroomManager target;
        void endIntroAni() => target.endIntroAni();
    }

    public class MyroomScene : IBuilders
    {
        public void Register() => UnityEngine.SceneManagement.SceneManager.Register("myroom", Build);

        static GameObject Build()
        {
            var root = Ui.Obj("myroom", (Transform)null, true, Ui.SceneLayer);
            var m = root.AddComponent<myroomManager>();
            m.camera = Ui.Camera(root, "sceneCamera", "scene");

            var panel = Ui.Obj("scenePanel", root);
            m.scenePanel = panel;
            Ui.Anim(panel, ("intro", 1f, "endIntroAni", null)).defaultState = "intro";
            panel.AddComponent<IntroAniRelay>().target = m;
            Ui.Sprite(panel, "roomBg");
            var heroine = LookParts.Character(panel, "character", 0, false);
            var girl = LookParts.Preview(panel, "girlPreview", true, out var girlAnim);
            var boy = LookParts.Preview(panel, "boyPreview", false, out var boyAnim);
            m.tip = LookParts.Tip(panel);
            LookParts.CharismaBar(panel);

            var start = Ui.Button(panel, "startBtn", m, "startBtnClick");
            m.startBtnLabel = Ui.Label(start.gameObject, "startLabel");
            m.goBtnParticlePos = Ui.Obj("startParticlePos", start.gameObject).transform;
            Ui.Button(panel, "likeCheckBtn", m, "likeCheckClick");
            Ui.Button(panel, "premiumBtn", m, "PreminumBtnClick");
            m.preview_guide = Ui.Obj("previewGuide", panel, false);

            var share = Singleton<MasterPopUpManager>.Instance.gLookChangePopUp;

            // look lists (shown by their tabs)
            m.basicLooks = List<basicLookList>(panel, "basicList", m, girl, girlAnim, heroine);
            var basicData = Singleton<ShopManager>.Instance.basicLookData;
            for (int i = 0; i < basicData.Count; i++)
            {
                bool package = Singleton<ShopManager>.Instance.getPremiumPackageData(basicData[i].field.ID) != null;
                m.basicLooks.items.Add(LookParts.Basic<basicLookItem>(m.basicLooks.gameObject, "basic" + (i + 1),
                    package ? m : null, package ? "PremiumDressBtnClick" : null));
            }

            m.dateLooks = List<dateLookList>(panel, "dateList", m, girl, girlAnim, heroine);
            for (int i = 0; i < Singleton<ShopManager>.Instance.dateLookData.Count; i++)
            {
                var item = LookParts.Item<dateLookItem>(m.dateLooks.gameObject, "date" + (i + 1));
                item.targetCh = Ui.Sprite(item.gameObject, "date" + (i + 1) + "Target");
                item.itemIcon = Ui.Sprite(item.gameObject, "date" + (i + 1) + "Icon");
                m.dateLooks.items.Add(item);
            }

            m.presentLooks = List<presentLookList>(panel, "presentList", m, boy, boyAnim, heroine);
            m.presentLooks.sharePopup = share;
            m.presentLooks.lookChangePopup = share;
            m.presentLooks.prevObj = boy.obj;
            for (int i = 0; i < Singleton<ShopManager>.Instance.presentLookData.Count; i++)
            {
                var item = LookParts.Item<presentLookItem>(m.presentLooks.gameObject, "present" + (i + 1));
                item.itemIcon = Ui.Sprite(item.gameObject, "present" + (i + 1) + "Icon");
                m.presentLooks.items.Add(item);
            }

            // tabs: toggle i shows list i; tags[0] (date) and tags[1] (festival) sit on the date and present tabs
            var lists = new lookList[] { m.basicLooks, m.dateLooks, m.presentLooks };
            var tabNames = new[] { "basicTab", "dateTab", "presentTab" };
            m.toggles = new UIToggle[3];
            for (int i = 0; i < 3; i++)
            {
                var tab = Ui.Touch(panel, tabNames[i]);
                m.toggles[i] = tab.AddComponent<UIToggle>();
                m.toggles[i].group = 1;
                tab.AddComponent<UIToggledObjects>().activate.Add(lists[i].gameObject);
            }
            m.tags = new[] { Ui.Obj("dateTag", m.toggles[1].gameObject, false), Ui.Obj("festivalTag", m.toggles[2].gameObject, false) };

            // premium popups: 1 the premium button (all packages), 2 opened after the intro (gold), 3 the dress button
            // and the package looks (dress, look), 4 opened with the date list (dress)
            m.premiumPop1 = Premium(root, 1, "160001", "160002", "160003");
            m.premiumPop2 = Premium(root, 2, "160002");
            m.premiumPop3 = Premium(root, 3, "160001", "160003");
            m.premiumPop4 = Premium(root, 4, "160001");
            m.premiumPop2.boxToggle = Ui.Touch(m.premiumPop2.gameObject, "premium2Box").AddComponent<UIToggle>();
            m.premiumPop4.boxToggle = Ui.Touch(m.premiumPop4.gameObject, "premium4Box").AddComponent<UIToggle>();
            return root;
        }

        static T List<T>(GameObject parent, string name, BCScene scene, previewManager preview, Animator anim, EquipCharacter heroine) where T : lookList
        {
            var list = Ui.Add<T>(name, parent, false);
            list.SceneObj = scene;
            list.previewObj = preview;
            list.charAnim = anim;
            list.previewDeActive = heroine.gameObject;
            list.particle = Ui.Obj(name + "Particle", list.gameObject, false);
            list.scrollview = list.gameObject.AddComponent<UIScrollView>();
            list.items = new List<EquipItemManager>();
            return list;
        }

        static readonly Dictionary<string, string> packageNames = new Dictionary<string, string>
        { { "160001", "Dress" }, { "160002", "Gold" }, { "160003", "Look" } };

        static premiumPopUp Premium(GameObject root, int n, params string[] packageIDs)
        {
            var name = "premium" + n;
            var pop = Ui.Add<premiumPopUp>("premiumPop" + n, root, false);
            Ui.Blocker(pop.gameObject);
            pop.boxKey = name;
            pop.items = packageIDs.Select(id =>
            {
                var pn = name + packageNames[id];
                var item = Ui.Add<packageItem>(pn, pop.gameObject);
                item.packageID = id;
                item.packageImg = Ui.Sprite(item.gameObject, pn + "Img");
                item.priceLabel = Ui.Label(item.gameObject, pn + "Price");
                item.origPriceLabel = Ui.Label(item.gameObject, pn + "OrigPrice");
                item.buyBtn = Ui.Button(item.gameObject, pn + "BuyBtn", item, "buyBtnClick").gameObject;
                item.soldOut = Ui.Obj(pn + "SoldOut", item.gameObject, false);
                return item;
            }).ToArray();
            Ui.Button(pop.gameObject, name + "CloseBtn", pop, "closeBtnClick");
            return pop;
        }
    }
}
