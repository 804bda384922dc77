// The message popups ("PopUp/<name>"): ok, no-gold, ok/cancel, the lock and select popups of boy select and the date
// map, the date result, rewards, festival notice, settings, profile and the typing announcement.
using UnityEngine;

namespace Host
{
    public class MessagePopups : IBuilders
    {
        /// <summary>OkPopUpManager's message and its ok button (OKClick) with the button label.</summary>
        static void Ok(OkPopUpManager p, string message = "")
        {
            p.messageLabel = Ui.Label(p.gameObject, "message", message);
            var ok = Ui.Button(p.gameObject, "okBtn", p, "OKClick");
            p.btnLabel = Ui.Label(ok.gameObject, "okLabel");
        }

        /// <summary>OkCancelPopUp's message and buttons; their handlers are added by setOkCancelPopUp.</summary>
        static void OkCancel(OkCancelPopUp p)
        {
            p.message = Ui.Label(p.gameObject, "message");
            p.okBtn = Ui.Button(p.gameObject, "okBtn");
            p.okBtnLabel = Ui.Label(p.okBtn.gameObject, "okLabel");
            p.cancelBtn = Ui.Button(p.gameObject, "cancelBtn");
            p.cancelBtnLabel = Ui.Label(p.cancelBtn.gameObject, "cancelLabel");
        }

        /// <summary>The lock popup's picture and message, its close button, and (for the date ones) the speech bubble.</summary>
        static void Lock(boyselectlockpopup p)
        {
            p.picture = Ui.Sprite(p.gameObject, "picture");
            p.message = Ui.Label(p.gameObject, "message");
            if (p is dateselectlockpopup d) d.mentbubble = Ui.Label(p.gameObject, "mentbubble");
            PopupBuilders.End(p);
        }

        /// <summary>A volume slider: dragging it sideways (its collider) moves the value along its fill.</summary>
        static UISlider Slider(GameObject parent, string name)
        {
            var s = Ui.Add<UISlider>(name, parent);
            s.gameObject.AddComponent<BoxCollider2D>();
            s.foregroundWidget = Ui.Sprite(s.gameObject, name + "Fill");
            return s;
        }

        static void Reward(couponrewardpopup p)
        {
            p.itemIcon = Ui.Sprite(p.gameObject, "itemIcon");
            p.itemName = Ui.Label(p.gameObject, "itemName");
            p.detail = Ui.Label(p.gameObject, "detail");
            PopupBuilders.End(p, "okBtn");
        }

        public void Register()
        {
            PopupBuilders.Register<OkPopUpManager>("okpopup", p => Ok(p));
            PopupBuilders.Register<OkPopUpManager>("nogoldpopup", p => Ok(p, "골드가 부족합니다."));
            PopupBuilders.Register<OkCancelPopUp>("okcancelpopup", OkCancel);

            PopupBuilders.Register<boyselectlockpopup>("boyselectlockpopup", Lock);
            PopupBuilders.Register<boyselectlockpopup>("characteropenpopup", Lock);
            PopupBuilders.Register<boyselectlockpopup>("xcollection_unlockpopup", Lock, "scene");   // at an ending's end
            PopupBuilders.Register<dateselectlockpopup>("dateselectlockpopup", Lock);
            // These start a story while open, or show at a story's end: on the scene layer they go with the scene they
            // were opened in.
            PopupBuilders.Register<boyselectpopup>("boyselectpopup", p =>
            {
                Lock(p);
                Ui.Button(p.gameObject, "enterBtn", p, "enterBtnClick");
            }, "scene");
            PopupBuilders.Register<dateselectsppopup>("dateselectsppopup", p =>
            {
                Lock(p);
                p.standSprite = Ui.Sprite2D(p.gameObject, "standSprite");
                p.itemicon = Ui.Sprite(p.gameObject, "itemicon");
                p.itemName = Ui.Label(p.gameObject, "itemName");
                p.price = Ui.Label(p.gameObject, "price");
                p.warningLabel = Ui.Label(p.gameObject, "warningLabel");
                p.okBtn = Ui.Button(p.gameObject, "okBtn", p, "enterBtnClick").gameObject;
                p.buyBtn = Ui.Button(p.gameObject, "buyBtn", p, "buyBtnClick").gameObject;
            }, "scene");
            PopupBuilders.Register<dateselectnmpopup>("dateselectnmpopup", p =>
            {
                OkCancel(p);
                p.chImg = Ui.Sprite2D(p.gameObject, "chImg");
                p.ment = Ui.Label(p.gameObject, "ment");
            });
            PopupBuilders.Register<dateresultpopup>("dateresultpopup", p =>
            {
                Ok(p);
                p.titleLabel = Ui.Label(p.gameObject, "titleLabel");
                p.likePointLabel = Ui.Label(p.gameObject, "likePointLabel");
                p.chImg = Ui.Sprite2D(p.gameObject, "chImg");
                p.ment = Ui.Label(p.gameObject, "ment");
            }, "scene");

            PopupBuilders.Register<couponrewardpopup>("couponrewardpopup", Reward);
            PopupBuilders.Register<goldrewardpopup>("goldrewardpopup", p =>
            {
                p.tagLabel = Ui.Label(p.gameObject, "tagLabel");
                Reward(p);
            });
            PopupBuilders.Register<halloweenpopup>("halloweenpopup", p =>
            {
                p.message = Ui.Label(p.gameObject, "message");
                PopupBuilders.End(p, "okBtn");
            });

            PopupBuilders.Register<settingpopup>("settingpopup", p =>
            {
                p.bgmBar = Slider(p.gameObject, "bgmBar");
                p.sfxBar = Slider(p.gameObject, "sfxBar");
                Ui.Button(p.gameObject, "closeBtn", p, "closeBtnClick");
            });
            PopupBuilders.Register<profilepopup>("profilepopup", p =>
            {
                p.nameLabel = Ui.Label(p.gameObject, "nameLabel");
                p.profileImg = Ui.Sprite2D(p.gameObject, "profileImg");
                Ui.Button(p.gameObject, "closeBtn", p, "closeBtnClick");
            });
            PopupBuilders.Register<announcepopup>("announcepopup", p =>
            {
                var typing = Ui.Label(p.gameObject, "typingLabel");
                p.typingLabel = typing.gameObject.AddComponent<NAsoft_HTE.HTE_forInspector>();
                p.typingLabel.delay = 0.05f;
                Ui.Button(p.gameObject, "screenTouch", p, "screenTouch");
            });
        }
    }
}
