// Job 1 (start: base scene → intro → main), through the host.
using System.Linq;
using Host;
using StandIns;
using Xunit;

namespace Tests
{
    public class StartTests : Play
    {
        bool AtMain() => GameHost.SceneStack().LastOrDefault() == "main" && !BCSceneManager.Instance.IsChanging;

        [Fact]
        public void StartGoesThroughTheIntroToMain()
        {
            Boot();
            Assert.Equal(new[] { "intro" }, GameHost.SceneStack());
            Assert.True(host.RunUntil(AtMain, 30), host.Show());
            Assert.True(PelraRaLibrary.Current.Started);
            Assert.True(SPTwitter.Instance.IsInited);
            Assert.Equal("main", AudioController.GetCurrentMusic().audioID);
            var show = host.Execute("show");
            foreach (var name in new[] { "startBtn", "albumBtn", "puzzleBtn", "couponBtn", "settingBtn", "eventBtn" })
                Assert.Contains(name, show);
        }
    }
}
