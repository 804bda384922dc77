// The main (title) scene: mainManager on the root, its buttons (start, album, puzzle collection, coupon, setting,
// event/charge) and the bundle loading layer with its progress label.
using UnityEngine;

namespace Host
{
    public class MainScene : IBuilders
    {
        public void Register() => UnityEngine.SceneManagement.SceneManager.Register("main", Build);

        static GameObject Build()
        {
            var root = Ui.Obj("main", (Transform)null, true, Ui.SceneLayer);
            var main = root.AddComponent<mainManager>();
            Ui.Camera(root, "sceneCamera", "scene");
            Ui.Sprite(root, "mainBg");
            Ui.Button(root, "startBtn", main, "startClick");
            Ui.Button(root, "albumBtn", main, "albumClick");
            Ui.Button(root, "puzzleBtn", main, "puzzleClick");
            main.couponObj = Ui.Button(root, "couponBtn", main, "couponClick").gameObject;
            Ui.Button(root, "settingBtn", main, "settingClick");
            Ui.Button(root, "eventBtn", main, "eventClick");

            var loading = Ui.Add<LoadingPopUp>("loading", root, false);
            main.loadingObj = loading.gameObject;
            Ui.Blocker(loading.gameObject);
            main.progress = Ui.Label(loading.gameObject, "progressLabel");
            return root;
        }
    }
}
