// The ad library's views (uGUI under its canvas), as its prefab would hold them: front, mid, alert, icon list,
// in-game icon and exit ads, wired to BC21ADLib's fields and its button handlers.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Every view hangs under one ADCanvas that also holds BC21ADLib. Each view starts hidden, and
    /// the buttons call back into that one lib instance.
    /// </summary>
    public static class AdViews
    {
        /// <summary>
        /// Adds an Image before the Button so the button has a graphic. Callers later read that
        /// Image back through GetComponent&lt;Image&gt;() to fill the lib's image arrays.
        /// </summary>
        static Button UButton(GameObject parent, string name, UnityEngine.Events.UnityAction action, bool active = true)
        {
            var go = Ui.Obj(name, parent, active);
            go.AddComponent<Image>();
            var b = go.AddComponent<Button>();
            b.onClick.AddListener(action);
            return b;
        }

        static RawImage Raw(GameObject parent, string name) => Ui.Add<RawImage>(name, parent);
        static Text Txt(GameObject parent, string name) => Ui.Add<Text>(name, parent);

        /// <summary>One entry of the icon and exit ad lists: image, name, content; the root is the button.</summary>
        static GameObject ListItem()
        {
            // The item is assembled while inactive and switched on only at the end, so it is
            // returned active. Its root Button gets no listener here.
            var go = new GameObject("adItem");
            go.SetActive(false);
            Raw(go, "image");
            Txt(go, "name");
            Txt(go, "content");
            go.AddComponent<Button>();
            go.SetActive(true);
            return go;
        }

        public static void Build(GameObject baseRoot)
        {
            // The lib sits on a child of the canvas, while its CanvasScaler is on the canvas
            // itself.
            var canvas = Ui.Obj("ADCanvas", baseRoot);
            var lib = Ui.Add<BC21ADLib>("BC21ADLib", canvas);
            lib.cs = canvas.AddComponent<CanvasScaler>();

            // Passing false as the third argument creates the view inactive. Clicking the front
            // image opens the front/mid URL.
            lib.front = Ui.Obj("adFront", canvas, false);
            Raw(lib.front, "adFrontImage").gameObject.AddComponent<Button>().onClick.AddListener(() => lib.OpenURLFrtMd());
            UButton(lib.front, "adFrontClose", () => lib.CloseADFront());

            lib.mid = Ui.Obj("adMid", canvas, false);
            Raw(lib.mid, "adMidImage").gameObject.AddComponent<Button>().onClick.AddListener(() => lib.OpenURLFrtMd());
            // This is a one-element array that holds only the close button's Image.
            lib.midImage = new[] { UButton(lib.mid, "adMidClose", () => lib.CloseADMid()).GetComponent<Image>() };

            lib.alert = Ui.Obj("adAlert", canvas, false);
            var alertBox = Ui.Add<Image>("adAlertBox", lib.alert);
            var alertImg = Ui.Obj("adAlertImage", lib.alert);
            Raw(alertImg, "image");
            // The OK button opens the alert URL before hiding the alert, then turns UI camera
            // input back on. Cancel does the same without the URL.
            var alertOk = UButton(lib.alert, "adAlertOk", () => { lib.OpenURLAlert(); lib.alert.SetActive(false); lib.NGUIUICameraInput(true); });
            var alertCancel = UButton(lib.alert, "adAlertCancel", () => { lib.alert.SetActive(false); lib.NGUIUICameraInput(true); });
            // The order is box, cancel, OK, which is the index order BC21ADLib receives.
            lib.alertImage = new[] { alertBox, alertCancel.GetComponent<Image>(), alertOk.GetComponent<Image>() };
            // Index 0 is the name text and index 1 is the content text.
            lib.textAlert = new[] { Txt(lib.alert, "adAlertName"), Txt(lib.alert, "adAlertContent") };

            // This mirrors the alert, but its image sits one level deeper
            // (adAlert1secImage/frame/image), and only its texts are handed to the lib.
            lib.alert1sec = Ui.Obj("adAlert1sec", canvas, false);
            Ui.Obj("box", lib.alert1sec);
            var a1 = Ui.Obj("adAlert1secImage", lib.alert1sec);
            Raw(Ui.Obj("frame", a1), "image");
            UButton(lib.alert1sec, "adAlert1secOk", () => { lib.OpenURLAlert(); lib.alert1sec.SetActive(false); lib.NGUIUICameraInput(true); });
            UButton(lib.alert1sec, "adAlert1secCancel", () => { lib.alert1sec.SetActive(false); lib.NGUIUICameraInput(true); });
            lib.textAlert1sec = new[] { Txt(lib.alert1sec, "adAlert1secName"), Txt(lib.alert1sec, "adAlert1secContent") };

            // lib.icon takes the list at index 0 and the in-game icon at index 1. The list's items
            // go under adIconItems, which is iconParent.
            var iconList = Ui.Obj("adIconList", canvas, false);
            var iconBox = Ui.Add<Image>("adIconBox", iconList);
            var iconBox2 = Ui.Add<Image>("adIconBox2", iconList);
            lib.iconParent = Ui.Obj("adIconItems", iconList).transform;
            var ingame = Ui.Obj("adIngameIcon", canvas, false);
            Raw(ingame, "adIngameImage").gameObject.AddComponent<Button>().onClick.AddListener(() => lib.OpenURLIngame());
            lib.icon = new[] { iconList, ingame };
            lib.iconImage = new[] { iconBox, iconBox2 };

            lib.end = new GameObject[2];
            lib.endParent = new Transform[2];
            lib.endGraphicImage = new RawImage[2];
            var endImages = new Image[2][];
            // Index 0 builds the portrait exit view (adEnd) and index 1 the landscape one
            // (adEndLand). Every per-orientation array is indexed by o.
            for (int o = 0; o < 2; o++)
            {
                var end = Ui.Obj(o == 0 ? "adEnd" : "adEndLand", canvas, false);
                var box = Ui.Add<Image>("adEndBox", end);
                var cancel = UButton(end, "adEndCancel", () => BC21ADLib.ReqADEnd());
                var quit = UButton(end, "adEndQuit", () => lib.Quit());
                lib.endParent[o] = Ui.Obj("adEndItems", end).transform;
                lib.endGraphicImage[o] = Raw(end, "adEndGraphic");
                // The graphic gets a Button with no listener wired here.
                lib.endGraphicImage[o].gameObject.AddComponent<Button>();
                lib.end[o] = end;
                endImages[o] = new[] { box, cancel.GetComponent<Image>(), quit.GetComponent<Image>() };
            }
            // Each array keeps the box, cancel, quit order.
            lib.endPortImage = endImages[0];
            lib.endLandImage = endImages[1];

            lib.end1sec = new GameObject[2];
            lib.endParent1sec = new Transform[2];
            // These are the same portrait and landscape pair for the 1-second exit views, with no
            // image arrays or graphic.
            for (int o = 0; o < 2; o++)
            {
                var end = Ui.Obj(o == 0 ? "adEnd1sec" : "adEnd1secLand", canvas, false);
                UButton(end, "adEnd1secCancel", () => BC21ADLib.ReqADEnd());
                UButton(end, "adEnd1secQuit", () => lib.Quit());
                lib.endParent1sec[o] = Ui.Obj("adEnd1secItems", end).transform;
                lib.end1sec[o] = end;
            }

            // Both list prefabs are built from the same ListItem layout.
            lib.iconADPrefab = UnityEngine.Prefabs.MakeAsset(ListItem);
            lib.end1secADPrefab = UnityEngine.Prefabs.MakeAsset(ListItem);
        }
    }
}
