// The intro scene, as its scene file would hold it: introManager on the root, the company logo (its clip, played by
// the root's animator, ends with the event companyLogoEnd) and the game logo.
using UnityEngine;

namespace Host
{
    public class IntroScene : IBuilders
    {
        public void Register() => UnityEngine.SceneManagement.SceneManager.Register("intro", Build);

        static GameObject Build()
        {
            var root = Ui.Obj("intro", (Transform)null, true, Ui.SceneLayer);
            var intro = root.AddComponent<introManager>();
            Ui.Camera(root, "sceneCamera", "scene");
            intro.companyLogo = Ui.Sprite(root, "companyLogo").gameObject;
            intro.gameLogo = Ui.Sprite(root, "gameLogo", false).gameObject;
            // The logo clip animates the company logo; its end event reaches introManager on this object.
            Ui.Anim(root, ("logo", 1f, "companyLogoEnd", null)).defaultState = "logo";
            return root;
        }
    }
}
