// Shared test helpers: every test runs the game through the host, one at a time (the engine is one per process).
using System;
using System.IO;
using System.Linq;
using Host;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public abstract class Play : IDisposable
    {
        protected GameHost host;
        protected readonly string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N").Substring(0, 8));

        /// <summary>cached: every asset bundle is already in the download cache (as after an earlier run), so main's
        /// buttons load them behind the loading popup instead of sending the player to the resource scene.</summary>
        protected GameHost Boot(bool debug = false, bool cached = true)
        {
            host = new GameHost(dir, debug).Boot();
            if (cached) host.CacheBundles();
            return host;
        }

        protected string Do(string command) => host.Execute(command);

        protected static string Top => GameHost.SceneStack().LastOrDefault();

        /// <summary>Waits until the named scene is on top, the change has ended and its first frame has run.</summary>
        protected bool At(string scene, float seconds = 20)
        {
            bool ok = host.RunUntil(() => Top == scene && !BCSceneManager.Instance.IsChanging, seconds);
            host.Step();
            return ok;
        }

        /// <summary>Starts the game and gets to main as a player would: closes the front ad after its timer, the daily
        /// gold popup, and the alert ad that follows.</summary>
        protected GameHost ToMain(bool debug = false, bool cached = true)
        {
            Boot(debug, cached);
            Assert.True(At("main", 30), host.Show());
            return ClearMain();
        }

        /// <summary>At main: closes the front ad after its timer, the daily gold popup and the alert ad that follows.</summary>
        protected GameHost ClearMain()
        {
            host.Wait(3);
            var lib = UnityEngine.Object.FindObjectOfType<BC21ADLib>();
            if (lib.front.activeSelf) { Do("click adFrontClose"); host.Wait(3); }
            if (GameHost.OpenLayers().Contains("goldrewardpopup")) Do("click okBtn");
            host.Wait(2);
            if (lib.alert.activeSelf) Do("click adAlertCancel");
            host.Wait(0.5f);
            return host;
        }

        public virtual void Dispose()
        {
            host?.Stop();
            try { Directory.Delete(dir, true); } catch (Exception) { }
        }
    }
}
