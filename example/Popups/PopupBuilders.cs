// The popups of the base scene (toast, look-change share popup) and the shared parts of the popup prefabs
// ("PopUp/<name>"): the prefab root, a close button, the illustration viewer.
using System;
using UnityEngine;

namespace Host
{
    public static class PopupBuilders
    {
        /// <summary>The toast under MasterPopUpManager: hidden until openToastpopup.</summary>
        public static toastpopup Toast(GameObject parent)
        {
            var t = Ui.Add<toastpopup>("toastpopup", parent, false);
            t.messageLabel = Ui.Label(t.gameObject, "toastLabel");
            return t;
        }

        /// <summary>The look-change share popup under MasterPopUpManager: hidden until a look list shows it as a layer.</summary>
        public static lookchangesharepopup LookChangeShare(GameObject parent)
        {
            var p = Ui.Add<lookchangesharepopup>("lookchangesharepopup", parent, false);
            Ui.Blocker(p.gameObject);
            p.preview = Ui.Add<previewManager>("preview", p.gameObject);
            p.preview.obj = Ui.Obj("previewObj", p.preview.gameObject).transform;
            Ui.Button(p.gameObject, "shareBtn", p, "shareBtnClick");
            Ui.Button(p.gameObject, "shareCloseBtn", p, "closeBtnClick");
            return p;
        }

        // ---- shared by the prefab builders ----

        /// <summary>Registers "PopUp/name": a root on the given layer with a UIPanel and the popup's component, wired by wire.</summary>
        internal static void Register<T>(string name, Action<T> wire, string layer = "UI") where T : Component
        {
            UnityEngine.Prefabs.Register("PopUp/" + name, () =>
            {
                var go = Ui.Obj(name, (Transform)null, true, LayerMask.NameToLayer(layer));
                go.AddComponent<UIPanel>();
                Ui.Blocker(go);
                var c = go.AddComponent<T>();
                wire(c);
                return go;
            });
        }

        /// <summary>A button that ends the layer (the popup's close / ok button).</summary>
        internal static UIButton End(BCLayer layer, string name = "closeBtn", GameObject parent = null) =>
            Ui.Button(parent ?? layer.gameObject, name, layer, "EndLayer");

        /// <summary>The illustration viewer: its appear animation ends in AppearEnd; a touch on screenTouch goes to ScreenTouch.</summary>
        internal static Illust Illust(GameObject parent)
        {
            var il = Ui.Add<Illust>("illust", parent);
            il.center = Ui.Obj("center", il.gameObject);
            Ui.Anim(il.gameObject, ("appear", 0.5f, "AppearEnd", null)).defaultState = "appear";
            Ui.Button(parent, "screenTouch", il, "ScreenTouch");
            return il;
        }
    }
}
