// Gold, the charge popup, in-app purchases, settings and developer mode, through the host.
using System;
using System.Linq;
using Host;
using Xunit;
using Igaworks = IgaworksUnityAOS.IgaworksUnityPluginAOS;

namespace Tests
{
    /// <summary>
    /// Drives the game through the host from the shared Play base and checks everything that moves
    /// gold: the gold bar, the no-gold and charge popups, offer walls, daily-limited videos, SNS
    /// rewards, verified in-app purchases and paid packages. It also checks the settings volumes
    /// and the developer-mode buttons. Each test boots its own game in a fresh data folder, then
    /// either sets saved values on the DataTable singleton before entering a scene or reads them
    /// back after host commands. The small helpers look up live objects on every access, so they
    /// always see the popup or label currently open rather than one cached from an earlier scene.
    /// </summary>
    public class GoldTests : Play
    {
        /// <summary>
        /// Saved game values are read and written directly on this singleton; a write before a
        /// scene change is what the next scene loads.
        /// </summary>
        static DataTable D => DataTable.Instance;
        /// <summary>
        /// Looked up again on each access, so after a close and reopen it returns the charge popup
        /// that is open now.
        /// </summary>
        static goldchargepopup Charge => UnityEngine.Object.FindObjectOfType<goldchargepopup>();
        /// <summary>
        /// Matches by object name alone among the host's visible objects, so any visible object
        /// with that name counts.
        /// </summary>
        static bool Shown(string name) => GameHost.Visible.Any(g => g.name == name);
        /// <summary>
        /// Reads the current text of the named label; number formatting is whatever the game wrote,
        /// e.g. "1,234".
        /// </summary>
        string Label(string name) => host.Find<UILabel>(name).text;
        /// <summary>
        /// Commands run strictly in order and each one's host reply is dropped; use Do directly
        /// when the reply is asserted.
        /// </summary>
        void Run(params string[] commands) { foreach (var c in commands) Do(c); }
        static string Toast
        {
            // Null whenever the toast object is inactive, so a test can assert that no toast is
            // showing once its display time has passed.
            get { var t = MasterPopUpManager.Instance.toastPop; return t.gameObject.activeInHierarchy ? t.messageLabel.text : null; }
        }

        /// <summary>My room (prologue and tutorial done) with that much gold; the gold package offer is open.</summary>
        void ToRoom(int gold)
        {
            ToMain();
            // Both flags set means the start button skips the prologue and tutorial and goes
            // straight to my room.
            D.IsPrologue.data = D.IsTutorial.data = true;
            // Gold is set before entering, so the room's gold bar starts from this value.
            D.Gold.data = gold;
            Do("click startBtn");
            Assert.True(At("myroom"), host.Show());
            // Gives the room's intro time to finish and the package offer to open, which the first
            // test closes with premium2CloseBtn.
            host.Wait(2);
        }

        /// <summary>Closes the daily gold popup of a restart on a new day.</summary>
        void CloseDaily()
        {
            // Waits up to 5 seconds of game time for the daily gold layer and fails the test if it
            // never opens.
            Assert.True(host.RunUntil(() => GameHost.OpenLayers().Contains("goldrewardpopup"), 5));
            Do("click okBtn");
        }

        /// <summary>
        /// Both switches are needed for a purchase to pay: the store must report payment and the
        /// server must accept the verification request.
        /// </summary>
        void StorePaysAndServerAccepts() => AndroidInAppPurchaseManager.Pays = host.Server.AcceptPurchases = true;

        [Fact]
        public void GoldBarFollowsGoldAndTooLittleGoldLeadsToTheChargePopup()
        {
            // 1234 gold shows with a thousands separator.
            ToRoom(1234);
            Assert.Equal("1,234", Label("goldLabel"));
            // Closes the package offer, then buys basic3 through its confirm popup; 1234 - 234 =
            // 1000 is its price.
            Run("click premium2CloseBtn", "click basic3BuyBtn", "click buyBtn");
            Assert.Equal("234", Label("goldLabel"));
            Do("click shareCloseBtn");

            // Basic4 costs more than the 234 left, so buying it opens the no-gold popup instead of
            // charging.
            Run("click basic4BuyBtn", "click buyBtn");
            Assert.Contains("nogoldpopup", GameHost.OpenLayers());
            Assert.Equal(234, D.Gold.data);
            Assert.False(D.ItemBuyList.ContainsItem("110004"));
            Do("click okBtn");
            // Confirming the no-gold popup leads to the charge popup on its first tab.
            Assert.True(Charge.toggle[0].value);
            // One video pays 300 gold: 234 + 300 = 534.
            Run("click videoTab", "click videoBtn");
            Assert.Equal("534", Label("goldLabel"));
            // Two closes leave the charge and no-gold popups; the gold charge button reopens the
            // charge popup on its first tab again.
            Run("click closeBtn", "click closeBtn", "click goldChargeBtn");
            Assert.Contains("goldchargepopup", GameHost.OpenLayers());
            Assert.True(Charge.toggle[0].value);
        }

        [Fact]
        public void OfferWallsOpenInTheLibrarysOrderAndPayEachRewardOnce()
        {
            ToMain();
            // The offer wall placement has to exist before the wall buttons are pressed.
            Assert.NotNull(BecomeOfferwallAds.Instance.offerwallPlacement);
            Do("click eventBtn");
            // The event button opens the same charge popup, but on its second tab.
            Assert.True(Charge.toggle[1].value);
            Run("click freeTab", "click offerwall1Btn");
            // The first wall button opens the Tnk wall, not the Igaworks one, under the current
            // offer wall setting.
            Assert.Equal((1, 0), (TnkAd.Plugin.WallsShown, Igaworks.WallsShown));
            Run("click offerwall2Btn", "click offerwall3Btn", "click offerwall4Btn");
            // Buttons 2 to 4 each open a different wall once, so each count is 1.
            Assert.Equal((1, 1, 1), (TnkAd.Plugin.WallsShown, Igaworks.WallsShown, Nas.Plugin.WallsShown));
            Assert.Equal(new[] { "offerwall_unit" }, TapjoyUnity.TJPlacement.Shown);

            int gold = D.Gold.data;
            // Credits accumulate: from G the gold goes to G+100, G+170, G+210 and G+240, each with
            // its own toast.
            foreach (var (wall, points) in new[] { ("tnk", 100), ("adpopcorn", 70), ("nas", 40), ("tapjoy", 30) })
            {
                Do($"credit {wall} {points}");
                Assert.Equal(gold += points, D.Gold.data);
                Assert.Equal($"+{points} 골드", Toast);
                // Waiting lets each toast close before the next credit, so the toast asserted is
                // always the newest one.
                Do("wait 3");
            }
            // each wall asked again (back in the game, wall closed again) has nothing left to pay
            Run("pause", "resume");
            foreach (var wall in new[] { "tnk", "adpopcorn", "nas", "tapjoy" }) Do($"credit {wall} 0");
            Assert.Equal(gold, D.Gold.data);
            Assert.Null(Toast);

            // With the library's offer wall setting on ADPOPCORN, the first button opens Igaworks:
            // its count goes 1 to 2 while Tnk stays 1.
            StandIns.PelraRaLibrary.Current.settings.offerwall = "ADPOPCORN";
            Do("click offerwall1Btn");
            Assert.Equal((1, 2), (TnkAd.Plugin.WallsShown, Igaworks.WallsShown));
        }

        [Fact]
        public void ClosingTheChargePopupUntouchedOpensTheFirstOfferWall()
        {
            ToMain();
            // Closing the popup without touching anything opens the first offer wall once.
            Run("click eventBtn", "click closeBtn");
            Assert.Equal(1, TnkAd.Plugin.WallsShown);
            // After a video was watched, closing opens no wall, so the count stays at 1.
            Run("click eventBtn", "click videoTab", "click videoBtn", "click closeBtn");
            Assert.Equal(1, TnkAd.Plugin.WallsShown);

            // With the ad library not initialised, the free tab hides the wall button and closing
            // opens nothing.
            PelraRaPlugin.Instance.isInitSuccess = false;   // the ad library did not start
            Run("click eventBtn", "click freeTab");
            Assert.False(Shown("offerwall1Btn"));
            Do("click closeBtn");
            Assert.Equal(1, TnkAd.Plugin.WallsShown);
        }

        [Fact]
        public void VideoPaysFiveTimesADayByServerTime()
        {
            // Boots only, without clearing main, so the restart below is the run that is measured.
            Boot();
            // Ad free means no front ad covers main after the restart.
            PelraRaPlugin.Instance.setAdFree();
            // The server clock starts 30 seconds before midnight, so the day changes during the
            // test.
            host.Server.Clock = new DateTime(2030, 3, 1, 23, 59, 30);
            // The restart makes the game read the new server time.
            host.Restart();
            Assert.True(At("main", 30));
            CloseDaily();
            Run("click eventBtn", "click videoTab");
            int gold = D.Gold.data;
            // Five views at 300 each: +1500.
            for (int i = 0; i < 5; i++) Do("click videoBtn");
            Assert.Equal(gold + 1500, D.Gold.data);
            Assert.Equal("즉석충전소 [5/5]", Label("videoLabel"));
            // The sixth view is over the daily limit: no gold, only the limit toast.
            Do("click videoBtn");
            Assert.Equal(gold + 1500, D.Gold.data);
            Assert.Equal("오늘의 참여 가능 횟수가 끝났습니다.", Toast);
            // The saved video time carries the server's day (the 1st), not the local one.
            Assert.Equal(1, DateTime.Parse(D.VideoTime.data).Day);

            // 60 seconds after 23:59:30 the server day is the 2nd; reopening the video tab resets
            // the count to 0 of 5.
            Run("wait 60", "click closeBtn", "click eventBtn", "click videoTab");
            Assert.Equal("즉석충전소 [0/5]", Label("videoLabel"));
            Do("click videoBtn");
            // One more view pays 300: 1500 + 300 = 1800.
            Assert.Equal(gold + 1800, D.Gold.data);
        }

        [Fact]
        public void SnsRewardsPayOnceEachTwitterAfterItsPost()
        {
            ToMain();
            int gold = D.Gold.data;
            // The first SNS button posts through Twitter and pays at once, with a toast and its
            // done marker.
            Run("click eventBtn", "click sns1Btn");
            Assert.Single(SPTwitter.Instance.Posts);
            Assert.Equal(gold += 300, D.Gold.data);
            Assert.Equal("+300 골드", Toast);
            Assert.True(Shown("sns1Done"));
            Do("wait 3");

            // The second button pays gold right away but only opens a URL; its toast waits until
            // the player comes back.
            Do("click sns2Btn");
            Assert.Equal(gold += 300, D.Gold.data);
            Assert.Single(UnityEngine.Application.OpenedUrls);
            Assert.Null(Toast);
            // Pause and resume stand for the return from the browser; that is when the toast and
            // done marker appear.
            Run("pause", "resume");
            Assert.Equal("+300 골드", Toast);
            Assert.True(Shown("sns2Done"));
            // A second return shows no toast, so the reward message is given once.
            Run("wait 3", "pause", "resume");
            Assert.Null(Toast);

            // Reopening the popup shows both as done, the third button still offered, and no gold
            // added.
            Run("click closeBtn", "click eventBtn");
            Assert.False(Shown("sns1Btn") || Shown("sns2Btn"));
            Assert.True(Shown("sns1Done") && Shown("sns2Done") && Shown("sns3Btn"));
            Assert.Equal(gold, D.Gold.data);
        }

        [Fact]
        public void GoldPacksNeedAPaidAndVerifiedPurchase()
        {
            ToMain();
            // The store lists six products.
            Assert.Equal(6, BecomeInappManager.Instance.ProductList.Count);
            int gold = D.Gold.data;
            Run("click eventBtn", "click shopTab");
            Assert.Equal("30,000 골드", Label("gold1Name"));
            // Without store payment nothing is paid and no verification request reaches the
            // server.
            Run("click gold1Btn", "wait 3");
            Assert.Equal(gold, D.Gold.data);
            Assert.Equal(0, host.Server.VerificationRequests);

            StorePaysAndServerAccepts();
            // A paid and verified pack adds 30000 and is consumed, leaving no purchase in the
            // inventory.
            Run("click gold1Btn", "wait 1");
            Assert.Equal(gold += 30000, D.Gold.data);
            Assert.Equal("+30000 골드", Toast);
            Assert.Empty(AndroidInAppPurchaseManager.Instance.Inventory.Purchases);

            // the third pack (phantom_10000): its gold and, as GoldManager grants for it, no more ads
            Assert.False(PelraRaPlugin.Instance.getAdFree());
            // The third pack adds 100000 gold and also turns on ad free.
            Run("click gold3Btn", "wait 1");
            Assert.Equal(gold += 100000, D.Gold.data);
            Assert.True(PelraRaPlugin.Instance.getAdFree());
            // Five more seconds add nothing; two verifications were sent, one per pack.
            Do("wait 5");
            Assert.Equal(gold, D.Gold.data);
            Assert.Equal(2, host.Server.VerificationRequests);

            // With the server refusing, the second pack pays nothing; the requests go from 2 to 5
            // within those 5 seconds.
            host.Server.AcceptPurchases = false;
            Run("click gold2Btn", "wait 5");
            Assert.Equal(gold, D.Gold.data);
            Assert.Equal(5, host.Server.VerificationRequests);
            // An unverified purchase stays in the inventory instead of being consumed.
            Assert.Single(AndroidInAppPurchaseManager.Instance.Inventory.Purchases);
        }

        [Fact]
        public void PaidPackagesGrantTheirContentsOnce()
        {
            // Starts with 0 gold, so any gold afterwards comes from the package.
            ToRoom(0);
            StorePaysAndServerAccepts();
            // The premium2 gold package pays 30000 and adds item 160002.
            Run("click premium2GoldBuyBtn", "wait 1");
            Assert.Equal(30000, D.Gold.data);
            Assert.True(D.ItemBuyList.ContainsItem("160002"));
            // After that purchase, premium1's gold package shows as sold out instead of offering
            // its buy button.
            Run("click premium2CloseBtn", "click premiumBtn");
            Assert.False(Shown("premium1GoldBuyBtn"));
            Assert.True(Shown("premium1GoldSoldOut"));
            // The dress and look packages add their items but no gold; the total stays at 30000.
            Run("click premium1DressBuyBtn", "wait 1", "click premium1LookBuyBtn", "wait 1");
            Assert.True(D.ItemBuyList.ContainsItem("160001") && D.ItemBuyList.ContainsItem("160003"));
            Assert.Equal(30000, D.Gold.data);
            Assert.Empty(AndroidInAppPurchaseManager.Instance.Inventory.Purchases);
        }

        [Fact]
        public void SettingsShowApplyAndSaveTheVolumes()
        {
            ToMain();
            // The BGM category starts at 0.5.
            Assert.Equal(0.5f, AudioController.GetCategoryVolume(settingpopup.BGMCategory));
            Do("click settingBtn");
            var popup = UnityEngine.Object.FindObjectOfType<settingpopup>();
            Assert.Equal((0.5f, 0.5f), (popup.bgmBar.value, popup.sfxBar.value));
            // The bars end at 0.5 - 0.30 = 0.2 and 0.5 + 0.25 = 0.75, and the audio categories
            // follow at once.
            Run("drag bgmBar -30", "drag sfxBar 25");
            Assert.Equal(0.2f, AudioController.GetCategoryVolume(settingpopup.BGMCategory), 3);
            Assert.Equal(0.75f, AudioController.GetCategoryVolume(settingpopup.SFXCategory), 3);
            Do("click closeBtn");

            // After a restart the saved volumes are applied to the audio categories before main is
            // reached.
            host.Restart();
            Assert.Equal(0.2f, AudioController.GetCategoryVolume(settingpopup.BGMCategory), 3);
            Assert.Equal(0.75f, AudioController.GetCategoryVolume(settingpopup.SFXCategory), 3);
            PelraRaPlugin.Instance.setAdFree();
            Assert.True(At("main", 30));
            Do("click settingBtn");
            // Looked up again because the restart made a new popup, whose bars must start from the
            // saved values.
            popup = UnityEngine.Object.FindObjectOfType<settingpopup>();
            Assert.Equal(0.2f, popup.bgmBar.value, 3);
            Assert.Equal(0.75f, popup.sfxBar.value, 3);
        }

        [Fact]
        public void DeveloperModeTogglesUnlocksClearsAndGivesGold()
        {
            // Debug mode shows the developer buttons on main.
            ToMain(debug: true);
            Do("click debugGoldBtn");
            Assert.Equal(10300, D.Gold.data);
            // Video unlock on lifts the daily limit of five views.
            Do("click debugVideoBtn");
            Assert.Equal("video\nunlock\nOn", Label("debugVideoBtn/label"));
            Run("click eventBtn", "click videoTab");
            // Six views pay 6 × 300 = 1800: 10300 + 1800 = 12100.
            for (int i = 0; i < 6; i++) Do("click videoBtn");
            Assert.Equal(12100, D.Gold.data);
            Do("click closeBtn");

            // Album unlock opens all 15 boy buttons with no lock markers.
            Run("click debugAlbumBtn", "click albumBtn");
            Assert.True(At("album"));
            Assert.Equal(15, GameHost.Visible.Count(g => g.name.StartsWith("boy") && g.name.EndsWith("Btn")));
            Assert.DoesNotContain(GameHost.Visible, g => g.name.EndsWith("Lock"));
            Do("back");
            Assert.True(At("main"));

            // Volume and user name are changed first so the clear is seen resetting them.
            Run("click settingBtn", "drag bgmBar -30", "click closeBtn");
            D.UserName.data = "Alice";
            // Clear resets gold, name, volume, video count and album unlocks, and the restart
            // shows the reset was saved.
            Do("click debugClearBtn");
            Assert.Equal((0, "", 0.5f, 0), (D.Gold.data, D.UserName.data, D.BGMVolume.data, D.VideoCount.data));
            Assert.False(D.IsAlbumUnLock[4, 2]);
            host.Restart();
            Assert.Equal((0, "", 0.5f, false), (D.Gold.data, D.UserName.data, D.BGMVolume.data, D.IsAlbumUnLock[4, 2]));

            // skip on: the skip button shows in a story not read yet (the prologue)
            PelraRaPlugin.Instance.setAdFree();
            Assert.True(At("main", 30));
            CloseDaily();
            Do("click debugSkipBtn");
            Assert.Equal("Skip\nOn", Label("debugSkipBtn/label"));
            // The clear also reset the prologue flag, so start leads into the prologue's story
            // cover.
            Do("click startBtn");
            Assert.True(At("storycover"));
            Run("type nameInput Alice", "wait 3", "click touchBox", "wait 3", "click touchLetter");
            Assert.True(At("story"));
            // With skip on, the skip button appears in a story not read yet.
            Assert.True(Shown("skipBtn"));
        }

        [Fact]
        public void WithoutDebugModeTheDeveloperTogglesStayOff()
        {
            ToMain();
            // Without debug mode the developer buttons are hidden.
            Assert.False(Shown("debugSkipBtn"));
            var dev = UnityEngine.Object.FindObjectOfType<DevelopModeManager>();
            // Calling the handlers directly still leaves both static flags off.
            dev.enableSkipBtnClick();
            dev.enableVideoUnlockBtnClick();
            Assert.False(DevelopModeManager.UseSkipDebug || DevelopModeManager.UnlockVideoLimit);
        }
    }
}
