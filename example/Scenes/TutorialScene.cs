// The tutorial scene: tutorialManager on the root with its own UICamera (the "scene" layer; the guide swaps it and the
// base camera to the "tutorial" layer), the heroine, the preview, the tip, the charisma bar, the try-on look list
// (the four basic looks), the mark, the guide's start button (likeCheckBtn) and the start button to my room.
// The guided steps: try on looks 2, 3 and 4, then equip look 1 again.
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    public class TutorialScene : IBuilders
    {
        const int Looks = 4;

        public void Register() => UnityEngine.SceneManagement.SceneManager.Register("tutorial", Build);

        static GameObject Build()
        {
            var root = Ui.Obj("tutorial", (Transform)null, true, Ui.SceneLayer);
            var m = root.AddComponent<tutorialManager>();
            m.sceneCamera = Ui.Camera(root, "sceneCamera", "scene");
            Ui.Sprite(root, "roomBg");

            var heroine = LookParts.Character(root, "character", 0, false);
            var preview = LookParts.Preview(root, "preview", true, out var anim);
            m.tip = LookParts.Tip(root);

            var list = Ui.Add<tutorialLookList>("lookList", root);
            m.lookList = list;
            list.SceneObj = m;
            list.previewObj = preview;
            list.charAnim = anim;
            list.previewDeActive = heroine.gameObject;
            list.particle = Ui.Obj("lookParticle", root, false);
            list.charismaObj = LookParts.CharismaBar(root);
            list.scrollview = Ui.Add<UIScrollView>("lookScroll", list.gameObject);
            list.items = new List<EquipItemManager>();
            var items = new tutorialLookItem[Looks];
            for (int i = 0; i < Looks; i++)
            {
                var name = "look" + (i + 1);
                var item = (tutorialLookItem)LookParts.Basic<tutorialLookItem>(list.scrollview.gameObject, name);
                item.TutorialBtn = LookParts.Buttons(item.gameObject, name + "Try", item, null, "TutorialEquipBtnClicked", "TutorialUnEquipBtnClicked");
                item.TutorialBtn.setBtnState(EquipItemManager.ItemState.NotSale);
                items[i] = item;
                list.items.Add(item);
            }

            m.tutorialBtns = new List<UIButton>
            {
                items[1].TutorialBtn.EquipBtn.GetComponent<UIButton>(),
                items[2].TutorialBtn.EquipBtn.GetComponent<UIButton>(),
                items[3].TutorialBtn.EquipBtn.GetComponent<UIButton>(),
                items[0].Button.EquipBtn.GetComponent<UIButton>(),
            };
            m.markObj = Ui.Obj("mark", root, false).transform;

            Ui.Button(root, "likeCheckBtn", m, "likeCheckClick");
            Ui.Button(root, "startBtn", m, "StartBtnClick");
            return root;
        }
    }
}
