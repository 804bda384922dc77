// The album: albumManager on the root with the scene's UICamera and, for each boy, three slots (buttons sending
// themselves to minicutClick, spDateClick, endingClick) with their locks.
using UnityEngine;

namespace Host
{
    public class AlbumScene : IBuilders
    {
        const int Boys = DataTable.TargetBoyCount;

        /// <summary>
        /// Registers Build as the builder for the scene named "album".
        /// </summary>
        public void Register() => UnityEngine.SceneManagement.SceneManager.Register("album", Build);

        static GameObject Build()
        {
            var root = Ui.Obj("album", (Transform)null, true, Ui.SceneLayer);
            var m = root.AddComponent<albumManager>();
            Ui.Camera(root, "sceneCamera", "scene");
            // All six arrays have one entry per boy; index i belongs to row boy(i+1).
            m.minicutBtns = new UIButton[Boys];
            m.spDateBtns = new UIButton[Boys];
            m.endingBtns = new UIButton[Boys];
            m.minicutLocks = new GameObject[Boys];
            m.spDateLocks = new GameObject[Boys];
            m.endingLocks = new GameObject[Boys];
            for (int i = 0; i < Boys; i++)
            {
                var row = Ui.Obj("boy" + (i + 1), root);
                // The out argument writes the lock straight into the array element, so each button
                // and its lock share index i.
                m.minicutBtns[i] = Slot(row, "boy" + (i + 1) + "MinicutBtn", m, "minicutClick", out m.minicutLocks[i]);
                m.spDateBtns[i] = Slot(row, "boy" + (i + 1) + "SpDateBtn", m, "spDateClick", out m.spDateLocks[i]);
                m.endingBtns[i] = Slot(row, "boy" + (i + 1) + "EndingBtn", m, "endingClick", out m.endingLocks[i]);
            }
            return root;
        }

        /// <summary>
        /// Each button passes itself to the handler on m, so the handler can find which boy and
        /// slot was clicked by matching it against the button arrays.
        /// </summary>
        static UIButton Slot(GameObject row, string name, albumManager m, string method, out GameObject lockObj)
        {
            var b = Ui.Button(row, name);
            Ui.OnClick(b, m, method, b);
            // The lock name comes from the button name, for example boy1MinicutBtn becomes
            // boy1MinicutLock. It is a child of the button and starts hidden.
            lockObj = Ui.Obj(name.Replace("Btn", "Lock"), b.gameObject, false);
            return b;
        }
    }
}
