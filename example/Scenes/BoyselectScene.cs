// Boy select: boyselectManager on the root with the scene's UICamera, the title and name labels, the drag area
// (selectscroll with its animator: scrollLeft ends with ScrollEnd(1), the previous boy; scrollRight with ScrollEnd(-1),
// the next), the five boys (boySelectItem: picture and lock) in a row, their marks, the first-time guide and goBtn.
using UnityEngine;

namespace Host
{
    public class BoyselectScene : IBuilders
    {
        const int Boys = DataTable.TargetBoyCount;

        public void Register() => UnityEngine.SceneManagement.SceneManager.Register("boyselect", Build);

        /// <summary>Goes back to the idle state one frame after the clip ended (its event has been sent by then), as the
        /// controller's exit transition does, so the same scroll can play again.</summary>
        class BackToIdle : StateMachineBehaviour
        {
            bool ended;
            public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) => ended = false;
            public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
            {
                if (stateInfo.normalizedTime < 1f) return;
                if (ended) animator.Play("idle");
                ended = true;
            }
        }

        static GameObject Build()
        {
            var root = Ui.Obj("boyselect", (Transform)null, true, Ui.SceneLayer);
            var m = root.AddComponent<boyselectManager>();
            Ui.Camera(root, "sceneCamera", "scene");
            m.titleLabel = Ui.Label(root, "title");
            m.namelabel = Ui.Label(root, "boyName");

            var area = Ui.Touch(root, "scrollArea");
            var scroll = area.AddComponent<selectscroll>();
            scroll.anim = area.AddComponent<Animator>();
            scroll.anim.AddState("idle", 1f);
            scroll.anim.AddState("scrollLeft", 0.4f, "ScrollEnd", 1).behaviours.Add(new BackToIdle());
            scroll.anim.AddState("scrollRight", 0.4f, "ScrollEnd", -1).behaviours.Add(new BackToIdle());
            scroll.anim.defaultState = "idle";
            scroll.itemCount = Boys;
            scroll.itemObj = Ui.Obj("boys", area).transform;
            scroll.items = new Transform[Boys];
            scroll.marks = new UISprite[Boys];
            m.selectItems = new boySelectItem[Boys];
            for (int i = 0; i < Boys; i++)
            {
                var boy = Ui.Add<boySelectItem>("boy" + (i + 1), scroll.itemObj);
                boy.transform.localPosition = new Vector3(scroll.cellWidth * i, 0, 0);
                boy.picture = Ui.Sprite2D(boy.gameObject, "boy" + (i + 1) + "Picture");
                boy.lockObj = Ui.Obj("boy" + (i + 1) + "Lock", boy.gameObject, false);
                m.selectItems[i] = boy;
                scroll.items[i] = boy.transform;
                scroll.marks[i] = Ui.Sprite(root, "mark" + (i + 1));
            }
            scroll.guide = Ui.Obj("scrollGuide", root, false);
            m.scroll = scroll;

            Ui.Button(root, "goBtn", m, "goBtnClick");
            return root;
        }
    }
}
