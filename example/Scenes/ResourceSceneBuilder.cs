// The resource (bundle download) scene: ResourceScene on the root with the scene's UICamera, the cycling background,
// the message, the progress bar and its label. Nothing to click.
using UnityEngine;

namespace Host
{
    public class ResourceSceneBuilder : IBuilders
    {
        public void Register() => UnityEngine.SceneManagement.SceneManager.Register("resource", Build);

        static GameObject Build()
        {
            var root = Ui.Obj("resource", (Transform)null, true, Ui.SceneLayer);
            var m = root.AddComponent<ResourceScene>();
            Ui.Camera(root, "sceneCamera", "scene");
            m.bg = Ui.Sprite2D(root, "bg");
            m.message = Ui.Label(root, "message");
            m.progress = Ui.Add<UIProgressBar>("progress", root);
            m.progressLabel = Ui.Label(root, "progressLabel");
            return root;
        }
    }
}
