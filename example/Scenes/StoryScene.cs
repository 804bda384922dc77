// The story scene: DialogueManager and StoryObj on the root; background, the character pool (one of each
// character), the three stage slots with their move animations, the dialogue box (touch area, name and line
// labels), skip button, heart (its clip ends with heartAniEnd), illustration (appear → AppearEnd, touch →
// ScreenTouch), insert-image popup, normal choice (three buttons, answer button; close → OnCloseAniEnd), paid choice
// (two buttons and price), rain and falling-star effects, and the camera that shakes.
using UnityEngine;

namespace Host
{
    /// <summary>The heart's animation event receiver: passes its end on to the scene's DialogueManager.</summary>
    public class HeartAniRelay : MonoBehaviour
    {
        public DialogueManager target;
        void heartAniEnd() => target.heartAniEnd();
    }

    public class StoryScene : IBuilders
    {
        static readonly string[] slots = { "Left", "Center", "Right" };

        public void Register() => UnityEngine.SceneManagement.SceneManager.Register("story", Build);

        static GameObject Build()
        {
            var root = Ui.Obj("story", (Transform)null, true, Ui.SceneLayer);
            var dm = root.AddComponent<DialogueManager>();
            var so = root.AddComponent<StoryObj>();

            var cam = Ui.Camera(root, "sceneCamera", "scene");
            so.ShakeCamera = cam.gameObject.AddComponent<CameraShake>();
            so.ShakeCamera.enabled = false;
            so.bg = Ui.Sprite2D(root, "bg");

            // the character pool: one of each character, resting inactive until a slot takes it
            so.characterPool = Ui.Add<CharacterPool>("characterPool", root);
            so.characterPool.poolObj = so.characterPool.transform;
            so.characterPool.characters = Ui.Many<Character>(DataTable.chPrefabName.Length, i =>
            {
                var ch = CharacterPrefabs.Build(i);
                ch.transform.SetParent(so.characterPool.transform, false);
                ch.gameObject.layer = root.layer;
                ch.gameObject.SetActive(false);
                return ch;
            });

            // the three stage slots; each slot's animator plays Appear, Disappear and the moves into it
            so.character = Ui.Add<CharacterObj>("characters", root);
            so.character.obj = so;
            so.character.cObj = UnityEngine.Prefabs.MakeAsset(BuildColorObj).GetComponent<ColorObj>();
            so.character.positions = new Transform[3];
            so.character.anims = new Animator[3];
            for (int i = 0; i < 3; i++)
            {
                var slot = Ui.Obj("slot" + slots[i], so.character.gameObject);
                var anim = Ui.Anim(slot, ("Appear", 0.3f, null, null), ("Disappear", 0.3f, null, null));
                foreach (var from in slots) if (from != slots[i]) anim.AddState(from + "To" + slots[i], 0.3f);
                so.character.positions[i] = slot.transform;
                so.character.anims[i] = anim;
            }

            // the dialogue box
            so.dialogueObj = Ui.Obj("dialogue", root);
            so.dialogueObj.AddComponent<UIPanel>();
            Ui.Button(so.dialogueObj, "dialogueTouch", dm, "DialogueClicked");
            so.namelabel = Ui.Label(so.dialogueObj, "nameLabel");
            so.mentlabel = Ui.Label(so.dialogueObj, "mentLabel");
            so.skipBtn = Ui.Button(root, "skipBtn", dm, "SkipBtnClick").gameObject;

            // heart over the character whose affection rises
            so.heartup = Ui.Sprite(root, "heart", false).gameObject;
            Ui.Anim(so.heartup, ("heart", 0.8f, "heartAniEnd", null)).defaultState = "heart";
            so.heartup.AddComponent<HeartAniRelay>().target = dm;
            so.heartLabel = Ui.Label(so.heartup, "heartLabel");

            // illustration: touchable once its appear clip ends
            var illustGo = Ui.Touch(root, "illust", false);
            so.illust = illustGo.AddComponent<Illust>();
            so.illust.center = Ui.Obj("center", illustGo);
            so.illust.deActives = new GameObject[0];
            Ui.OnClick(illustGo.AddComponent<UIButton>(), so.illust, "ScreenTouch");
            Ui.Anim(illustGo, ("appear", 0.5f, "AppearEnd", null)).defaultState = "appear";

            // insert image
            so.minipopup = Ui.Add<miniPopUp>("miniPopUp", root);
            so.minipopup.anim = Ui.Anim(so.minipopup.gameObject, ("mini_popup_open", 1f, null, null));
            so.minipopup.imageSprite = Ui.Sprite(so.minipopup.gameObject, "miniImage");

            // choices
            dm.NormalChoice = BuildChoice<Choice>(root, "normalChoice", "choice", 3);
            dm.NormalChoice.AnswerBtn = Ui.Button(dm.NormalChoice.gameObject, "answerBtn", dm.NormalChoice, "AnswerBtnClicked");
            dm.pChoice = BuildChoice<PayChoice>(root, "payChoice", "payChoice", 2);
            dm.pChoice.priceObj = Ui.Obj("price", dm.pChoice.gameObject);
            dm.pChoice.CostLabel = Ui.Label(dm.pChoice.priceObj, "costLabel");

            // weather effects
            so.rain1 = Particle(root, "rain1");
            so.rain2 = Particle(root, "rain2");
            so.fallingStar = Particle(root, "fallingStar");
            return root;
        }

        static T BuildChoice<T>(GameObject root, string name, string btnPrefix, int count) where T : Choice
        {
            var c = Ui.Add<T>(name, root, false);
            c.normalBtnSpriteName = "btn_choice";
            c.answerBtnSpriteName = "btn_choice_answer";
            c.closeAnimationName = "choice_close";
            c.anim = Ui.Anim(c.gameObject, ("choice_open", 0.3f, null, null), ("choice_close", 0.3f, "OnCloseAniEnd", null));
            c.anim.defaultState = "choice_open";
            c.ChoiceBtn = new System.Collections.Generic.List<UIButton>();
            c.ChoiceLabels = new UILabel[count];
            for (int i = 0; i < count; i++)
            {
                var b = Ui.Button(c.gameObject, btnPrefix + (i + 1) + "Btn");
                b.gameObject.AddComponent<UISprite>();
                Ui.Anim(b.gameObject, ("choice_btn_normal", 0.3f, null, null), ("choice_btn_unselect", 0.3f, null, null)).defaultState = "choice_btn_normal";
                c.ChoiceBtn.Add(b);
                c.ChoiceLabels[i] = Ui.Label(b.gameObject, btnPrefix + (i + 1) + "Label");
            }
            return c;
        }

        static mParticle Particle(GameObject root, string name)
        {
            var p = Ui.Add<mParticle>(name, root, false);
            p.loopParticles = new[] { p.gameObject.AddComponent<ParticleSystem>() };
            return p;
        }

        /// <summary>The slot wrapper a character sits in: focus animations and the tint of its widgets.</summary>
        static GameObject BuildColorObj()
        {
            var go = Ui.Obj("ColorObj", (Transform)null);
            var c = go.AddComponent<ColorObj>();
            c.aColor = go.AddComponent<AnimatedColor>();
            c.obj = Ui.Obj("obj", go).transform;
            Ui.Anim(go, ("FocusOn", 0.3f, null, null), ("FocusOff", 0.3f, null, null), ("Idle", 0.3f, null, null));
            return go;
        }
    }
}
