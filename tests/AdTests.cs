// The in-house ads (BC21ADLib, PelraRaPlugin and the ad library's stand-in, the ad server), through the host.
using System.IO;
using System.Linq;
using Host;
using StandIns;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class AdTests : Play
    {
        static DataTable D => DataTable.Instance;
        static BC21ADLib Lib => Object.FindObjectOfType<BC21ADLib>();
        static PelraRaLibrary Android => PelraRaLibrary.Current;
        /// <summary>
        /// Asked counts the local ad server's requests for one ad type, so tests compare it against
        /// a count taken earlier instead of relying on a total that earlier steps may have raised.
        /// </summary>
        int Asked(string type) => host.Server.AdRequests(type);
        /// <summary>
        /// Fetched counts only WWW requests for exactly this image's URL under the server's
        /// adserver/img path. For example, it shows that CPM001_portrait.png was downloaded once
        /// across three starts.
        /// </summary>
        int Fetched(string file) => WWW.Requests.Count(u => u == host.Server.BaseUrl + "/adserver/img/" + file);

        /// <summary>Boots with the ad library reading these settings instead of its settings file.</summary>
        void BootWith(PelraRaLibrary.Settings settings)
        {
            Boot();
            host.CacheBundles();
            // The library is registered after Boot but before the wait for main, so the
            // PelraRaLibrary the game builds through AndroidJavaObject reads these settings, not
            // the defaults.
            AndroidJavaObject.Register(PelraRaLibrary.ClassName, _ => new PelraRaLibrary(settings));
            // host.Show() is the assertion's message, so a failure reports what is on screen.
            Assert.True(At("main", 30), host.Show());
            // These four seconds give the plugin's init time to make all its attempts before the
            // test checks the result.
            host.Wait(4);
        }

        void ToRoom(int episode)
        {
            // Marking prologue and tutorial as done lets startBtn lead to myroom. The episode
            // decides whether the room asks for the mid ad: 4 asks and 5 does not in the mid-ad
            // test.
            D.IsPrologue.data = D.IsTutorial.data = true;
            D.Episode.data = episode;
            Do("click startBtn");
            Assert.True(At("myroom"), host.Show());
            // Waiting 1.5 s lets the room's entry steps, such as the LiveCPM request, run before
            // the caller asserts.
            host.Wait(1.5f);
        }

        [Fact]
        public void InitConnectsWithRetriesAndWithoutTheLibraryNothingShows()
        {
            // With initResult 2 the library never reports success. The plugin starts it three
            // times and then leaves isInitSuccess false.
            BootWith(new PelraRaLibrary.Settings { initResult = 2, cpm = { "CPM001" }, apps = { "APP001" } });
            Assert.Equal(3, Android.Starts);
            Assert.False(PelraRaPlugin.Instance.isInitSuccess);
            // Without a successful init the free-charge buttons stay off.
            Assert.All(baseObj.Instance.freeChargeBtns, b => Assert.False(b.gameObject.activeSelf));
            Assert.Contains("goldrewardpopup", GameHost.OpenLayers());
            // Closing the gold reward popup and pressing back shows no exit ad. No ad type was
            // ever asked for, and the banner stays "none".
            Do("click okBtn");
            Do("back");
            Assert.False(Lib.front.activeSelf || Lib.alert.activeSelf || Lib.icon[0].activeSelf || Lib.end[0].activeSelf);
            Assert.Equal(0, Asked("CPM") + Asked("AlertCPM") + Asked("AppsCPM"));
            Assert.Equal("none", Android.Banner);
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void FrontAdOnceCachedBlocksInputThenAlertAndBanner()
        {
            // Plain Boot registers no settings, so the library runs with its defaults, and those
            // initialize successfully here.
            Boot();
            host.CacheBundles();
            Assert.True(At("main", 30));
            host.Wait(3);
            Assert.True(PelraRaPlugin.Instance.isInitSuccess && Android.BannerViewReady);
            // the free-charge buttons are up, under the top bar that main hides
            Assert.All(baseObj.Instance.freeChargeBtns, b => Assert.True(b.gameObject.activeSelf && !b.gameObject.activeInHierarchy));
            // The front ad appears only once its image is cached: one CPM request, and the
            // portrait PNG in temporaryCachePath. While it is up the banner stays hidden, and
            // clicks elsewhere come back as "input blocked".
            Assert.True(Lib.front.activeSelf);
            Assert.Equal(1, Asked("CPM"));
            Assert.True(File.Exists(Path.Combine(Application.temporaryCachePath, "CPM001_portrait.png")));
            Assert.Equal("none", Android.Banner);
            Assert.StartsWith("input blocked", Do("click settingBtn"));

            // Clicking the front image opens its market URL and records an install with type "C",
            // the front channel's mark.
            Do("click adFrontImage");
            Assert.Contains("market://details?id=com.example.frontad", Application.OpenedUrls);
            Assert.Contains(("CPM001", "com.example.frontad", "C"), Android.Installs);
            // The close is delayed: the ad is still up 1.5 s after the click and gone by 2.5 s.
            // Only then does the main banner appear.
            Do("click adFrontClose");
            host.Wait(1.5f);
            Assert.True(Lib.front.activeSelf);
            host.Wait(1);
            Assert.False(Lib.front.activeSelf);
            Assert.Equal("main", Android.Banner);
            // The alert ad waits for the gold reward popup. There is no AlertCPM request before
            // okBtn and one 1.5 s after it, and the alert blocks input like the front ad does.
            Assert.Equal(0, Asked("AlertCPM"));
            Do("click okBtn");
            Assert.DoesNotContain("goldrewardpopup", GameHost.OpenLayers());
            host.Wait(1.5f);
            Assert.Equal(1, Asked("AlertCPM"));
            Assert.True(Lib.alert.activeSelf);
            Assert.StartsWith("input blocked", Do("click settingBtn"));
            // After the alert is cancelled, leaving main and coming back does not ask for a second
            // front ad in the same run.
            Do("click adAlertCancel");
            Do("click albumBtn");
            Assert.True(At("album"));
            Do("back");
            Assert.True(At("main"));
            host.Wait(3);
            Assert.Equal(1, Asked("CPM"));

            // the next starts rotate through the channel's codes; an image already on disk is not fetched again
            host.Restart();
            Assert.True(At("main", 30));
            host.Wait(3);
            Do("click adFrontImage");
            Assert.Contains(("CPM002", "com.example.frontad2", "C"), Android.Installs);
            host.Restart();
            Assert.True(At("main", 30));
            host.Wait(3);
            Do("click adFrontImage");
            Assert.Contains(("CPM001", "com.example.frontad", "C"), Android.Installs);
            Assert.Equal(1, Fetched("CPM001_portrait.png"));
        }

        [Fact]
        public void IconListFillsTwelveAtATimeAndHidesUnderLayersAndScenes()
        {
            // Fourteen codes are built, APP001 to APP014. Only APP005 onward are added to the
            // server's ads, while the library's app list names all fourteen.
            var apps = Enumerable.Range(1, 14).Select(i => "APP" + i.ToString("000")).ToList();
            Boot();
            host.CacheBundles();
            foreach (var code in apps.Skip(4))
                host.Server.Ads.Add(new LocalServer.Ad { code = code, type = "AppsCPM", package = "com.example." + code, name = code });
            AndroidJavaObject.Register(PelraRaLibrary.ClassName, _ => new PelraRaLibrary(new PelraRaLibrary.Settings { apps = apps }));
            Assert.True(At("main", 30));
            host.Wait(3);
            Do("click okBtn");
            // The AppsCPM count is saved here, so the end of the test can show that hiding and
            // reshowing the list asks for nothing new.
            int asked = Asked("AppsCPM");
            var list = Lib.iconParent;
            Assert.True(Lib.icon[0].activeSelf);
            // The first page holds twelve items. Scrolling to the end, a normalized position of
            // (1, 0), loads the remaining two, for fourteen.
            Assert.Equal(12, list.childCount);
            Assert.Contains("name: App One", GameHost.Texts());
            Lib.UpdateIconADList(new Vector2(1, 0));   // the list scrolled to its end
            host.Wait(0.5f);
            Assert.Equal(14, list.childCount);
            // Item 13 is the last of the fourteen, APP014. Its install is recorded with type "M",
            // the icon list's mark.
            Do("click adIconItems/13");
            Assert.Contains(("APP014", "com.example.APP014", "M"), Android.Installs);
            Assert.Contains("market://details?id=com.example.APP014", Application.OpenedUrls);

            // An open layer such as settings, or a scene change, hides the icon list. It returns
            // after back, and after one second back on main.
            Do("click settingBtn");
            Assert.False(Lib.icon[0].activeSelf);
            Do("back");
            Assert.True(Lib.icon[0].activeSelf);
            Do("click albumBtn");
            Assert.False(Lib.icon[0].activeSelf);
            Assert.True(At("album"));
            Do("back");
            Assert.True(At("main"));
            host.Wait(1);
            Assert.True(Lib.icon[0].activeSelf);
            Assert.Equal(asked, Asked("AppsCPM"));
        }

        [Fact]
        public void MidAdInMyRoomOnEpisodeFourClosesAfterItsTimer()
        {
            ToMain();
            ToRoom(4);
            // Entering the room on episode 4 asks for the mid ad once. The ad shows with the
            // banner hidden.
            Assert.Equal(1, Asked("LiveCPM"));
            Assert.True(Lib.mid.activeSelf);
            Assert.Equal("none", Android.Banner);
            Do("click adMidImage");
            // Installs from the mid ad carry type "L".
            Assert.Contains(("LIVE001", "com.example.midad", "L"), Android.Installs);
            // The mid ad closes with the same delay as the front ad, and then the in-game banner
            // takes over.
            Do("click adMidClose");
            host.Wait(1.5f);
            Assert.True(Lib.mid.activeSelf);
            host.Wait(1);
            Assert.False(Lib.mid.activeSelf);
            Assert.Equal("ingame", Android.Banner);
            // freeChargeBtn1 opens the TnkAd offerwall exactly once.
            Do("click freeChargeBtn1");
            Assert.Equal(1, TnkAd.Plugin.WallsShown);

            // The loop presses back at most four times, waiting 1.5 s after each, until myroom is
            // no longer on top.
            for (int i = 0; i < 4 && Top == "myroom"; i++) { Do("back"); host.Wait(1.5f); }
            Assert.True(At("main"));
            ToRoom(5);
            // The count stays at 1, so a later room visit on episode 5 asks for no mid ad.
            Assert.Equal(1, Asked("LiveCPM"));
        }

        [Fact]
        public void ExitAdListsTheAppsAndItsQuitButtonQuits()
        {
            ToMain();
            // the in-game icon has its own entry: the lists keep every app
            BC21ADLib.ReqADIngameIcon(Vector2.zero);
            host.Wait(1);
            Assert.True(Lib.icon[1].activeSelf);
            Do("click adIngameImage");
            Assert.Equal("A", Android.Installs.Last().Type);
            // Back on main brings up the exit ad, listing four apps.
            Do("back");
            Assert.True(Lib.end[0].activeSelf);
            Assert.Equal(4, Lib.endParent[0].childCount);
            // Exit list items record installs by code and package, and also open the app's market
            // URL.
            Do("click adEndItems/3");
            Assert.Contains(Android.Installs, i => i.Code == "APP004");
            Do("click adEndItems/1");
            Assert.Contains(Android.Installs, i => i.Code == "APP002" && i.Package == "com.example.app2");
            Assert.Contains("market://details?id=com.example.app2", Application.OpenedUrls);
            // The quit button asks the application to quit.
            Do("click adEndQuit");
            Assert.True(Application.QuitRequested);
        }

        [Fact]
        public void AdRemovalStopsFrontMidAndIconAdsAndBanners()
        {
            ToMain();
            Assert.Equal("main", Android.Banner);
            // removeAd hides the icon list and the banner at once. After that, no icon list
            // returns to main, no LiveCPM is asked in the room, and no banner shows.
            baseManager.removeAd();
            Assert.False(Lib.icon[0].activeSelf);
            Assert.Equal("none", Android.Banner);
            Do("click albumBtn");
            Assert.True(At("album"));
            Do("back");
            Assert.True(At("main"));
            host.Wait(1);
            Assert.False(Lib.icon[0].activeSelf);
            ToRoom(4);
            Assert.False(Lib.mid.activeSelf);
            Assert.Equal(0, Asked("LiveCPM"));
            Assert.Equal("none", Android.Banner);

            int front = Asked("CPM");
            // Removal outlasts a restart: the new run asks for no front ad and shows none.
            host.Restart();
            Assert.True(At("main", 30));
            host.Wait(3);
            Assert.False(Lib.front.activeSelf);
            Assert.Equal(front, Asked("CPM"));
        }

        [Fact]
        public void SampleScreenButtonsCallTheLibrary()
        {
            ToMain();
            // The "sample" command opens the library's sample screen. Each of its buttons logs
            // "aaa : " followed by the library's answer, and the two offerwall buttons answer
            // fixed values.
            Assert.Contains("ad library sample", Do("sample"));
            var answers = new[] { ("getAlertData", Android.getAlertData()), ("getCPMData", Android.getCPMData()), ("getLiveCPMData", Android.getLiveCPMData()),
                ("getAppsData", Android.getAppsData()), ("getOfferwall", "TNK"), ("getOfferwallVersion", "1") };
            foreach (var (label, answer) in answers)
            {
                Assert.StartsWith("pressed", Do("click " + label));
                Assert.Equal("aaa : " + answer, Debug.Lines.Last(l => l.StartsWith("aaa : ")));
            }
            // The banner buttons switch the Android side's banner between "ingame", "none" and
            // "main".
            Do("click showBannerInGame");
            Assert.Equal("ingame", Android.Banner);
            Do("click hideBanner");
            Assert.Equal("none", Android.Banner);
            Do("click showBannerMain");
            Assert.Equal("main", Android.Banner);
            // After seven seconds the log holds the init-complete line reporting True.
            host.Wait(7);
            Assert.Contains("initAdComplete : True", Debug.Lines);
        }
    }
}
