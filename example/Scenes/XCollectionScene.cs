// The puzzle collection (scene xcollection): xcollection on the root with the scene's UICamera, five pieces (buttons
// whose onClick the script adds, each with its unlock animator, off until the script enables it) under their veils,
// the whole-picture button, the piece info popup (PuzzleInfoPopup: a touch anywhere closes it) and an instance of the
// illustration share popup (PopUp/illustsharepopup) for the whole picture.
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    public class XCollectionScene : IBuilders
    {
        const int Pieces = DataTable.TargetBoyCount;

        public void Register() => UnityEngine.SceneManagement.SceneManager.Register("xcollection", Build);

        static GameObject Build()
        {
            var root = Ui.Obj("xcollection", (Transform)null, true, Ui.SceneLayer);
            var m = root.AddComponent<xcollection>();
            Ui.Camera(root, "sceneCamera", "scene");
            Ui.Sprite(root, "puzzleBg");
            m.puzzles = new List<UIButton>();
            m.veils = new GameObject[Pieces];
            m.puzzleItemAnims = new Animator[Pieces];
            for (int i = 0; i < Pieces; i++)
            {
                var piece = Ui.Button(root, "piece" + (i + 1) + "Btn");
                var anim = Ui.Anim(piece.gameObject, ("unlock", 1f, null, null));
                anim.defaultState = "unlock";
                anim.enabled = false;
                m.puzzles.Add(piece);
                m.puzzleItemAnims[i] = anim;
                m.veils[i] = Ui.Sprite(root, "veil" + (i + 1)).gameObject;
            }
            m.bigPictureBtn = Ui.Button(root, "bigPictureBtn", m, "bigPictureBtnClick").gameObject;

            m.PuzzlePopup = Ui.Add<PuzzleInfoPopup>("puzzleInfoPopup", root, false);
            m.PuzzlePopup.textLabel = Ui.Label(m.PuzzlePopup.gameObject, "puzzleInfoText");
            // its touch area covers the screen, as the popup's background does
            var touch = Ui.Button(m.PuzzlePopup.gameObject, "puzzleInfoTouch", m.PuzzlePopup, "touchScreen").gameObject.AddComponent<UIWidget>();
            touch.width = Screen.width;
            touch.height = Screen.height;

            var illust = Resources.Load<GameObject>("PopUp/illustsharepopup");
            if (illust != null)
            {
                var go = Object.Instantiate(illust);
                go.name = "illustSharePopup";
                go.transform.SetParent(root.transform, false);
                method.ChangeLayersRecursively(go.transform, "scene");
                go.SetActive(false);
                m.IllustPop = go.GetComponent<IllustSharePopUp>();
            }
            return root;
        }
    }
}
