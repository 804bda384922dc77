// The date map: datemapManager on the root with the scene's UICamera, the map, the title, the give-up button (shown on
// the special map) and the five places (buttons; the script adds their onClick, placeClick with the button) with
// their locks.
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    public class DatemapScene : IBuilders
    {
        public void Register() => UnityEngine.SceneManagement.SceneManager.Register("datemap", Build);

        static GameObject Build()
        {
            var root = Ui.Obj("datemap", (Transform)null, true, Ui.SceneLayer);
            var m = root.AddComponent<datemapManager>();
            Ui.Camera(root, "sceneCamera", "scene");
            var map = Ui.Sprite(root, "map").gameObject;
            m.title = Ui.Label(root, "title");
            m.giveUpBtn = Ui.Button(root, "giveUpBtn", m, "giveupClick").gameObject;
            m.placeBtn = new List<UIButton>();
            m.placeLock = new GameObject[DataTable.TargetBoyCount];
            for (int i = 0; i < DataTable.TargetBoyCount; i++)
            {
                var place = Ui.Button(map, "place" + (i + 1) + "Btn");
                m.placeBtn.Add(place);
                m.placeLock[i] = Ui.Obj("place" + (i + 1) + "Lock", place.gameObject, false);
            }
            return root;
        }
    }
}
