// The start (base scene → intro → main), through the host.
using System.Linq;
using Host;
using StandIns;
using Xunit;

namespace Tests
{
    public class StartTests : Play
    {
        [Fact]
        public void StartGoesThroughTheIntroToMain()
        {
            Boot();
            // Right after Boot the scene stack holds only the intro.
            Assert.Equal(new[] { "intro" }, GameHost.SceneStack());
            // Up to 30 seconds for the intro to reach main; on failure the current screen is
            // printed.
            Assert.True(At("main", 30), host.Show());
            Assert.True(PelraRaLibrary.Current.Started);
            Assert.True(SPTwitter.Instance.IsInited);
            Assert.Equal("main", AudioController.GetCurrentMusic().audioID);
            ClearMain();
            var show = host.Execute("show");
            // Each main button must appear in the host's show output.
            foreach (var name in new[] { "startBtn", "albumBtn", "puzzleBtn", "couponBtn", "settingBtn", "eventBtn" })
                Assert.Contains(name, show);
        }

        [Fact]
        public void BackKeyClosesLeavesAndAsksBeforeExit()
        {
            ToMain();
            Assert.Contains("clicked", Do("click albumBtn"));
            Assert.True(At("album"));
            Do("back");
            Assert.True(At("main"));

            var lib = UnityEngine.Object.FindObjectOfType<BC21ADLib>();
            // On main, the first back key opens the ad library's end panel and the second closes
            // it.
            Do("back");
            Assert.True(lib.end[0].activeSelf);
            Do("back");
            Assert.False(lib.end[0].activeSelf);
            Do("click settingBtn");
            Assert.Contains("settingpopup", GameHost.OpenLayers());
            Do("back");
            Assert.DoesNotContain("settingpopup", GameHost.OpenLayers());

            // Once ads are off, the back key asks with an ok-cancel popup instead of the end
            // panel, and ok requests quit.
            PelraRaPlugin.Instance.setAdFree();
            Do("back");
            Assert.Contains("okcancelpopup", GameHost.OpenLayers());
            Assert.False(lib.end[0].activeSelf);
            Do("click okBtn");
            Assert.True(UnityEngine.Application.QuitRequested);
        }
    }
}
