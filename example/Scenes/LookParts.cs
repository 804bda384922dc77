// Parts shared by the tutorial and my room scenes, as their scene files hold them: the characters (instances of the
// character/prefab/char_N prefab), the press-and-hold preview with its animator, the random tip, the charisma bar and
// the look items of the shop lists; plus PressEvents, standing in for NGUI's UIEventTrigger (onPress / onRelease).
using System;
using System.Collections.Generic;
using NAsoft_HTE;
using UnityEngine;

namespace Host
{
    /// <summary>Stands in for NGUI's UIEventTrigger: runs onPress when pressed and onRelease when let go.</summary>
    public class PressEvents : MonoBehaviour
    {
        public List<EventDelegate> onPress = new List<EventDelegate>();
        public List<EventDelegate> onRelease = new List<EventDelegate>();

        void OnPress(bool pressed)
        {
            if (enabled) EventDelegate.Execute(pressed ? onPress : onRelease);
        }
    }

    /// <summary>Shows or hides an object when its animator state starts (what the preview clips animate).</summary>
    public class ShowOnState : StateMachineBehaviour
    {
        public GameObject target;
        public bool show;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (target) target.SetActive(show);
        }
    }

    public static class LookParts
    {
        /// <summary>An instance of the character prefab; a preview one neither registers nor wears the saved look.</summary>
        public static EquipCharacter Character(GameObject parent, string name, int chIdx, bool preview)
        {
            var asset = Resources.Load<GameObject>(DataTable.chPrefabCommonPath + DataTable.chPrefabName[chIdx]);
            var go = UnityEngine.Object.Instantiate(asset);
            go.name = name;
            go.transform.SetParent(parent.transform, false);
            method.ChangeLayersRecursively(go.transform, LayerMask.LayerToName(parent.layer));
            var ch = go.GetComponent<EquipCharacter>();
            ch.isPreview = preview;
            return ch;
        }

        /// <summary>The preview a look list shows while an item is held: previewOn shows obj, the "Off" trigger or
        /// previewOff hides it. With a heroine, obj holds a preview g1 (prevChar); else loadCharacter fills obj.</summary>
        public static previewManager Preview(GameObject parent, string name, bool heroine, out Animator anim)
        {
            var holder = Ui.Obj(name, parent);
            anim = holder.AddComponent<Animator>();
            anim.AddTrigger("Off", "previewOff");
            var pm = Ui.Add<previewManager>(name + "Manager", holder);
            var obj = Ui.Obj(name + "Obj", pm.gameObject, false);
            pm.obj = obj.transform;
            if (heroine) pm.prevChar = Character(obj, name + "Girl", 0, true);
            var on = new ShowOnState { target = obj, show = true };
            var off = new ShowOnState { target = obj, show = false };
            anim.AddState("previewOn", 0.5f).behaviours.Add(on);
            anim.AddState("previewOff", 0.3f).behaviours.Add(off);
            return pm;
        }

        public static RandomTip Tip(GameObject parent)
        {
            var tip = Ui.Add<RandomTip>("tip", parent);
            tip.Tips = new string[0];
            tip.tipGObj = Ui.Obj("tipBox", tip.gameObject);
            tip.typingLabel = Ui.Label(tip.tipGObj, "tipLabel").gameObject.AddComponent<HTE_forInspector>();
            return tip;
        }

        public static Charisma CharismaBar(GameObject parent)
        {
            var c = Ui.Add<Charisma>("charisma", parent);
            c.progress = Ui.Add<UIProgressBar>("charismaBar", c.gameObject);
            c.percent = Ui.Label(c.gameObject, "charismaPercent");
            return c;
        }

        /// <summary>A look item: name and price labels, its buy / equip / unequip buttons (ItemButtonManager) and the
        /// preview button (press shows the preview, release hides it). buyTarget/buyMethod replace the buy handler.</summary>
        public static T Item<T>(GameObject parent, string name, MonoBehaviour buyTarget = null, string buyMethod = null) where T : EquipItemManager
        {
            var item = Ui.Add<T>(name, parent);
            var go = item.gameObject;
            item.ItemNameLabel = Ui.Label(go, name + "Name");
            item.ItemPriceLabel = Ui.Label(go, name + "Price");
            item.Button = Buttons(go, name, item, "BuyBtnClicked", "EquipBtnClicked", "UnEquipBtnClicked", buyTarget, buyMethod);
            var prev = Ui.Button(go, name + "PreviewBtn", item, "previewClick");
            var press = prev.gameObject.AddComponent<PressEvents>();
            press.onPress.Add(new EventDelegate(item, "previewPress"));
            press.onRelease.Add(new EventDelegate(item, "previewRelease"));
            return item;
        }

        /// <summary>An item's state buttons (name+"BuyBtn", "EquipBtn", "UnequipBtn"); a null buy method: no buy button.</summary>
        public static ItemButtonManager Buttons(GameObject parent, string name, MonoBehaviour target, string buy, string equip, string unequip,
            MonoBehaviour buyTarget = null, string buyMethod = null)
        {
            var bm = Ui.Add<ItemButtonManager>(name + "Btns", parent);
            var g = bm.gameObject;
            if (buy != null) bm.buyBtn = Ui.Button(g, name + "BuyBtn", buyTarget ?? target, buyMethod ?? buy).gameObject;
            bm.EquipBtn = Ui.Button(g, name + "EquipBtn", target, equip).gameObject;
            bm.UnEquipBtn = Ui.Button(g, name + "UnequipBtn", target, unequip).gameObject;
            return bm;
        }

        public static basicLookItem Basic<T>(GameObject parent, string name, MonoBehaviour buyTarget = null, string buyMethod = null) where T : basicLookItem
        {
            var item = Item<T>(parent, name, buyTarget, buyMethod);
            item.charismaLabel = Ui.Label(item.gameObject, name + "Charisma");
            item.Icon = Ui.Sprite(item.gameObject, name + "Icon");
            return item;
        }
    }
}
