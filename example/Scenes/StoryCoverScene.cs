// The story cover (letter) scene: storycoverManager on the root with the letter's animator (letter_Shake, then
// letter, whose end event is OnEndLetterAni), the name input (its onSubmit passes the input's value to
// OnSubmitName), the veil touch box and the letter touch box.
using UnityEngine;

namespace Host
{
    public class StoryCoverScene : IBuilders
    {
        public void Register() => UnityEngine.SceneManagement.SceneManager.Register("storycover", Build);

        static GameObject Build()
        {
            var root = Ui.Obj("storycover", (Transform)null, true, Ui.SceneLayer);
            var cover = root.AddComponent<storycoverManager>();
            Ui.Camera(root, "sceneCamera", "scene");
            Ui.Sprite(root, "coverBg");

            var anim = Ui.Anim(root, ("letter", 0.8f, "OnEndLetterAni", null));
            anim.AddState("letter_Shake", 0.6f, loop: true);
            cover.letterAnim = anim;

            cover.requestName = Ui.Obj("requestName", root);
            var inputGo = Ui.Touch(cover.requestName, "nameInput");
            var input = inputGo.AddComponent<UIInput>();
            cover.userNameLabel = input.label = Ui.Label(inputGo, "userNameLabel");
            var submit = new EventDelegate(cover, "OnSubmitName");
            submit.parameters[0].obj = input;
            submit.parameters[0].field = "value";
            input.onSubmit.Add(submit);
            cover.InputBox = inputGo.GetComponent<BoxCollider2D>();

            cover.touchBox = Ui.Button(root, "touchBox", cover, "OnBoxTouch").GetComponent<BoxCollider2D>();
            var letter = Ui.Obj("letter", root);
            cover.letterTextLabel = Ui.Label(letter, "letterText");
            cover.touchLetter = Ui.Button(letter, "touchLetter", cover, "OnTouchLetter").GetComponent<BoxCollider2D>();
            return root;
        }
    }
}
