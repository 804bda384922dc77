// The gold and shop popups ("PopUp/<name>"): gold charge (tabs: offer walls, SNS events, video, gold packs), coupon,
// item purchase check, answer purchase, affection check and the festival partner select.
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Builds the gold and shop popup prefabs; each builder runs inside PopupBuilders.Register, so
    /// it gets a fresh root that already has its UIPanel, blocker and popup component.
    /// </summary>
    public class ShopPopups : IBuilders
    {
        /// <summary>The toggle group of the gold charge tabs (apart from any scene's toggles).</summary>
        const int ChargeTabGroup = 71;

        /// <summary>
        /// Each tab toggle i turns on its page i through UIToggledObjects, and sharing one group
        /// makes the four toggles act as one choice. The page order free, event, video, shop must
        /// match the pages[0..3] indexes used below.
        /// </summary>
        static void GoldCharge(goldchargepopup p)
        {
            var root = p.gameObject;
            string[] tabs = { "free", "event", "video", "shop" };
            var tabBar = Ui.Obj("tabs", root);
            var pages = new GameObject[tabs.Length];
            p.toggle = new UIToggle[tabs.Length];
            for (int i = 0; i < tabs.Length; i++)
            {
                pages[i] = Ui.Obj(tabs[i] + "Page", root);
                var t = Ui.Add<UIToggle>(tabs[i] + "Tab", tabBar);
                t.group = ChargeTabGroup;
                t.gameObject.AddComponent<BoxCollider2D>();
                t.gameObject.AddComponent<UIToggledObjects>().activate.Add(pages[i]);
                p.toggle[i] = t;
            }

            // offer walls (handlers added by setGoldchargepopup)
            p.freeChargeBtn = new List<UIButton>();
            // Makes four buttons, offerwall1Btn to offerwall4Btn, all on the free page.
            for (int i = 0; i < 4; i++) p.freeChargeBtn.Add(Ui.Button(pages[0], "offerwall" + (i + 1) + "Btn"));

            // SNS rewards: share button, or its done mark once claimed
            p.SNSShareBtn = new List<UIButton>();
            // The done marks array is sized like the share buttons, so index i pairs share button
            // i with its mark; each mark starts hidden.
            p.completeBtn = new GameObject[goldchargepopup.shareEventCount];
            for (int i = 0; i < goldchargepopup.shareEventCount; i++)
            {
                p.SNSShareBtn.Add(Ui.Button(pages[1], "sns" + (i + 1) + "Btn"));
                p.completeBtn[i] = Ui.Obj("sns" + (i + 1) + "Done", pages[1], false);
            }

            // rewarded video
            var video = Ui.Button(pages[2], "videoBtn", p, "videoChargeClick");
            // The video labels sit under the video button, so they show and hide with it.
            p.videoLabel = Ui.Label(video.gameObject, "videoLabel");
            p.videoPriceLabel = Ui.Label(video.gameObject, "videoPriceLabel");

            // gold packs
            p.IAPGoldBtn = new List<UIButton>();
            // Both label arrays are fixed at 3 to match the loop, so gold pack i always has its
            // name and price at index i.
            p.IAPitemName = new UILabel[3];
            p.priceLabel = new UILabel[3];
            for (int i = 0; i < 3; i++)
            {
                var b = Ui.Button(pages[3], "gold" + (i + 1) + "Btn");
                p.IAPGoldBtn.Add(b);
                p.IAPitemName[i] = Ui.Label(b.gameObject, "gold" + (i + 1) + "Name");
                p.priceLabel[i] = Ui.Label(b.gameObject, "gold" + (i + 1) + "Price");
            }
            // A plain object, not a button, created hidden.
            p.RemovedAdBtn = Ui.Obj("removedAdBtn", pages[3], false);

            // Adds closeBtn, which calls EndLayer on this popup.
            PopupBuilders.End(p);
        }

        /// <summary>
        /// The collider lets touches reach the input, and its label shows the typed code.
        /// </summary>
        static void Coupon(CouponPopUp p)
        {
            var input = Ui.Add<UIInput>("couponInput", p.gameObject);
            input.gameObject.AddComponent<BoxCollider2D>();
            input.label = Ui.Label(input.gameObject, "couponText");
            var ok = Ui.Button(p.gameObject, "okBtn", p, "okBtnClicked", input);
            // Makes the click delegate's first parameter read the input's value field when
            // clicked, so okBtnClicked gets the typed text rather than the UIInput itself. The
            // parameter comes from the input passed to Ui.Button.
            ok.onClick[0].parameters[0].field = "value";
            PopupBuilders.End(p);
        }

        static void ItemBuyCheck(itembuycheckpopup p)
        {
            var root = p.gameObject;
            p.itemIcon = Ui.Sprite(root, "itemIcon");
            p.itemName = Ui.Label(root, "itemName");
            p.priceLabel = Ui.Label(root, "priceLabel");
            p.detail = Ui.Label(root, "detail");
            p.chIcon = Ui.Sprite(root, "chIcon");
            // Each label is parented to its own group object, so the popup can hide a heart or
            // charisma block, label included, as one unit.
            p.heartObj = Ui.Obj("heart", root);
            p.heartLabel = Ui.Label(p.heartObj, "heartLabel");
            p.charismaObj = Ui.Obj("charisma", root);
            p.charismaLabel = Ui.Label(p.charismaObj, "charismaLabel");
            Ui.Button(root, "buyBtn", p, "buyBtnClick");
            PopupBuilders.End(p);
        }

        static void AnswerBuy(answerbuypopup p)
        {
            // Builds one item per target boy; with i starting at 0, the first one is named
            // answer1, with answer1Name, answer1Price and so on.
            p.items = Ui.Many(DataTable.TargetBoyCount, i =>
            {
                var n = "answer" + (i + 1);
                var item = Ui.Add<answerItem>(n, p.gameObject);
                item.nameLabel = Ui.Label(item.gameObject, n + "Name");
                item.priceLabel = Ui.Label(item.gameObject, n + "Price");
                item.iconSprite = Ui.Sprite(item.gameObject, n + "Icon");
                item.buyBtn = Ui.Button(item.gameObject, n + "BuyBtn");
                item.button = item.gameObject.AddComponent<ItemButtonManager>();
                item.button.buyBtn = item.buyBtn.gameObject;
                // The owned mark fills the UnEquipBtn slot, created hidden, so ItemButtonManager
                // can switch between the buy button and this mark.
                item.button.UnEquipBtn = Ui.Obj(n + "Owned", item.gameObject, false);
                return item;
            });
            PopupBuilders.End(p);
        }

        static void LikeCheck(likecheckpopup p)
        {
            var root = p.gameObject;
            p.userName = Ui.Label(root, "userName");
            p.percentLabel = Ui.Label(root, "percentLabel");
            // Builds one icon per target boy, named man1, man2 and so on.
            p.mIcon = Ui.Many(DataTable.TargetBoyCount, i =>
            {
                var n = "man" + (i + 1);
                var icon = Ui.Add<likecheckManIcon>(n, root);
                icon.tag = Ui.Sprite(icon.gameObject, n + "Tag");
                icon.picture = Ui.Sprite(icon.gameObject, n + "Picture");
                icon.name = Ui.Label(icon.gameObject, n + "Name");
                icon.percent = Ui.Label(icon.gameObject, n + "Percent");
                icon.arrow = Ui.Sprite(icon.gameObject, n + "Arrow");
                icon.arrowMark = Ui.Sprite(icon.gameObject, n + "ArrowMark");
                var anim = Ui.Anim(icon.gameObject, ("arrow", 0.3f, null, null), ("mark", 0.3f, null, null), ("tag", 0.3f, null, null));
                // Each trigger has the same name as the 0.3 s state it plays, so setting "arrow",
                // "mark" or "tag" plays that clip.
                foreach (var t in new[] { "arrow", "mark", "tag" }) anim.AddTrigger(t, t);
                return icon;
            });
            Ui.Button(root, "makeupBtn", p, "makeupBtnClick");
            Ui.Button(root, "answerBtn", p, "answerBtnClick");
            PopupBuilders.End(p);
        }

        /// <summary>
        /// The per-slot arrays are all sized to the boy count, so index i always refers to slot
        /// i+1.
        /// </summary>
        static void HalloweenSelect(halloweenselectpopup p)
        {
            var root = p.gameObject;
            int n = DataTable.TargetBoyCount;
            p.items = new List<ItemButtonManager>();
            p.priceLabels = new UILabel[n];
            p.names = new UILabel[n];
            p.pictures = new UISprite[n];
            p.locks = new GameObject[n];
            for (int i = 0; i < n; i++)
            {
                var s = (i + 1).ToString();
                var slot = Ui.Add<ItemButtonManager>("slot" + s, root);
                // buy (buyBtnClick) and enter (enterBtnClick) are added by setHalloweenselectpopup
                slot.buyBtn = Ui.Button(slot.gameObject, "buyBtn" + s).gameObject;
                // The enter button is stored in the UnEquipBtn field.
                slot.UnEquipBtn = Ui.Button(slot.gameObject, "enterBtn" + s).gameObject;
                p.items.Add(slot);
                // The price label hangs under the buy button, so hiding the buy button hides the
                // price too.
                p.priceLabels[i] = Ui.Label(slot.buyBtn, "price" + s);
                p.names[i] = Ui.Label(slot.gameObject, "name" + s);
                p.pictures[i] = Ui.Sprite(slot.gameObject, "picture" + s);
                p.locks[i] = Ui.Obj("lock" + s, slot.gameObject);
            }
            Ui.Button(root, "giveUpBtn", p, "giveUpBtnClick");
            PopupBuilders.End(p);
        }

        public void Register()
        {
            // Each name becomes the prefab path "PopUp/<name>" on the default UI layer.
            PopupBuilders.Register<goldchargepopup>("goldchargepopup", GoldCharge);
            PopupBuilders.Register<CouponPopUp>("couponpopup", Coupon);
            PopupBuilders.Register<itembuycheckpopup>("itembuycheckpopup", ItemBuyCheck);
            PopupBuilders.Register<answerbuypopup>("answerbuypopup", AnswerBuy);
            PopupBuilders.Register<likecheckpopup>("likecheckpopup", LikeCheck);
            // Its enter button starts the festival story while it is open: on the scene layer it goes with the scene.
            PopupBuilders.Register<halloweenselectpopup>("halloweenselectpopup", HalloweenSelect, "scene");
        }
    }
}
