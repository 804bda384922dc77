// Resource download — the bundle tables, the cache check, downloads behind the loading popup or in the
// resource scene, retries, and the images that come from bundles (BundleTest and Manage2DSprite included).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class BundleTests : Play
    {
        static AdvancedBundleManager Abm => AdvancedBundleManager.Instance;
        /// <summary>
        /// Requests counts every WWW request whose URL contains the given fragment.
        /// </summary>
        static int Requests(string part) => WWW.Requests.Count(r => r.Contains(part));
        static T One<T>() where T : Object => Object.FindObjectOfType<T>();

        [Fact]
        public void InitReadsTheTablesAndRetriesThenFails()
        {
            // Without cached bundles, main still leaves the manager at InitComplete with 16 build
            // states. CacheCheck stays false until host.CacheBundles fills the cache.
            ToMain(cached: false);
            Assert.Equal(AdvancedBundleManager.ProcessState.InitComplete, Abm.nowState);
            Assert.Equal(16, Abm.buildStatesCount);
            Assert.False(Abm.CacheCheck());
            host.CacheBundles();
            Assert.True(Abm.CacheCheck());

            // without BM.data a new manager tries four times, then fails and says so
            File.Delete(Path.Combine(Application.streamingAssetsPath, "Android", "BM.data"));
            Object.Destroy(Abm.gameObject);
            // One step after destroying the manager, the test hooks the failure event of the
            // manager now in place. It then counts BM.data requests from that point: four,
            // followed by DataLoadFailed.
            host.Step();
            string failed = null;
            int before = Requests("BM.data");
            Abm.OnBundleLoadFailed += e => failed = e;
            Assert.True(host.RunUntil(() => Abm.nowState == AdvancedBundleManager.ProcessState.DataLoadFailed, 2));
            Assert.NotNull(failed);
            Assert.Equal(4, Requests("BM.data") - before);
            // After the failure, startBtn leaves main on top and opens no layer.
            Do("click startBtn");
            Assert.Equal("main", Top);
            Assert.Empty(GameHost.OpenLayers());
        }

        [Fact]
        public void CachedBundlesLoadBehindTheLoadingPopup()
        {
            ToMain();
            int fetched = Requests("/bundles/");
            host.Click("albumBtn");
            host.Step();
            Assert.Contains("loading", GameHost.OpenLayers());
            // The progress text must show between 1 and 15 of 16 while the popup is up. No
            // /bundles/ request is made, because everything comes from the cache.
            Assert.Matches(@"^추리 중 \(([1-9]|1[0-5]) / 16\)$", One<mainManager>().progress.text);
            Assert.True(At("album"), host.Show());
            Assert.Equal(fetched, Requests("/bundles/"));
            Assert.True(Abm.CacheCheck());

            // all loaded: the next button goes at once
            Do("back");
            Assert.True(At("main"));
            host.Click("puzzleBtn");
            host.Step();
            // Once all bundles are loaded, the next scene opens without the loading popup.
            Assert.DoesNotContain("loading", GameHost.OpenLayers());
            Assert.True(At("xcollection"));
        }

        [Fact]
        public void MissingBundlesDownloadInTheResourceSceneThenTheActionRuns()
        {
            ToMain(cached: false);
            // With nothing cached, couponBtn first asks to download, and okBtn moves to the
            // resource scene.
            Do("click couponBtn");
            Assert.Contains("진행에 필요한 리소스를 받습니다", host.Show());
            Do("click okBtn");
            Assert.True(host.RunUntil(() => Top == "resource"));
            var rs = One<ResourceScene>();
            var labels = new List<string>();
            var messages = new HashSet<string>();
            // The progress label is recorded every step until the scene is left. The 1000-entry
            // cap stops the loop if it never leaves.
            while (Top == "resource" && labels.Count < 1000)
            {
                labels.Add(rs.progressLabel.text);
                messages.Add(rs.message.text);
                host.Step();
            }
            // The pattern pulls the loaded count out of the colored label. The counts must appear
            // more than once and never decrease, and the last label is the applying text.
            var steps = labels.Select(l => Regex.Match(l, @"^\[515151\]\d{1,2}% \(\[C7602E\](\d+)\[-\]/16\)\[-\]$"))
                .Where(m => m.Success).Select(m => int.Parse(m.Groups[1].Value)).ToList();
            Assert.True(steps.Count > 1 && steps.SequenceEqual(steps.OrderBy(k => k)), string.Join(" ", labels));
            Assert.Equal("[515151]적용중...[-]", labels.Last());
            Assert.Contains("이야기를 시작합니다.", messages);
            Assert.Contains(messages, m => m.EndsWith("중") || m.EndsWith("…"));
            // After the download the game returns to main and runs the action that asked for it,
            // the coupon popup.
            Assert.True(host.RunUntil(() => Top == "main" && GameHost.OpenLayers().Contains("couponpopup")), host.Show());
            Assert.True(Abm.CacheCheck());
        }

        [Fact]
        public void BundlesDownloadedInOneRunLoadFromTheCacheInTheNext()
        {
            ToMain(cached: false);
            Do("click albumBtn");
            Do("click okBtn");
            Assert.True(At("album", 30), host.Show());

            // a new run on the same data folder, with a new local server
            host.Stop();
            host.Boot();
            // The second boot reads the same data folder. Opening the album shows the loading
            // popup but requests no bundle, so everything comes from the first run's cache.
            Assert.True(At("main", 30));
            ClearMain();
            int fetched = Requests("/bundles/");
            host.Click("albumBtn");
            host.Step();
            Assert.Contains("loading", GameHost.OpenLayers());
            Assert.True(At("album"), host.Show());
            Assert.Equal(fetched, Requests("/bundles/"));
        }

        [Fact]
        public void AFailedDownloadRetriesThenReportsAndTheNextVisitFetchesOnlyIt()
        {
            ToMain(cached: false);
            // Deleting one served bundle makes its download fail. It is tried four more times, the
            // failure event fires, and CacheCheck stays false.
            var served = Path.Combine(host.DataDir, "bundles", "Android", "1", "illust_ending5.assetbundle");
            var bytes = File.ReadAllBytes(served);
            File.Delete(served);
            string failed = null;
            Abm.OnBundleLoadFailed += e => failed = e;
            int tries = Requests("illust_ending5");
            Do("click albumBtn");
            Do("click okBtn");
            Assert.True(host.RunUntil(() => failed != null), host.Show());
            Assert.Equal(tries + 4, Requests("illust_ending5"));
            Assert.False(Abm.CacheCheck());
            // the player stays in the resource scene, its background changing every 5 s
            var bg = One<ResourceScene>().bg;
            // The background moves from resource_1 to resource_2 after 5.5 s.
            Assert.EndsWith("resource_1", bg.sprite2D.name);
            host.Wait(5.5f);
            Assert.Equal("resource", Top);
            Assert.EndsWith("resource_2", bg.sprite2D.name);

            // With the file restored, the next album visit fetches exactly one bundle, the one
            // that failed, and the cache becomes complete.
            File.WriteAllBytes(served, bytes);
            Do("back");
            Assert.True(At("main"));
            int fetched = Requests("/bundles/");
            Do("click albumBtn");
            Do("click okBtn");
            Assert.True(At("album"), host.Show());
            Assert.Equal(fetched + 1, Requests("/bundles/"));
            Assert.True(Abm.CacheCheck());
        }

        [Fact]
        public void BundleImagesShowInThePuzzleShareStoryAndBoySelect()
        {
            ToMain();
            var d = DataTable.Instance;
            // Prologue, tutorial, name and episode 1 are set so startBtn leads into the first
            // story, and all endings open the whole puzzle.
            d.IsPrologue.data = true; d.IsTutorial.data = true; d.UserName.data = "Mina"; d.Episode.data = 1;
            for (int i = 0; i < DataTable.TargetBoyCount; i++) d.IsEnding[i] = true;

            // the whole puzzle: the illustration prefab from its bundle, the shared image from the share bundle
            Do("click puzzleBtn");
            Assert.True(At("xcollection"));
            Do("click bigPictureBtn");
            var share = One<IllustSharePopUp>();
            // The (Clone) suffix shows the illustration was instantiated from the prefab in its
            // bundle.
            Assert.Equal("illust_puzzle(Clone)", share.illust.center.transform.GetChild(0).name);
            Do("click twitBtn");
            Do("click twitBtn");
            // Posts.Last is checked, so the assertion holds however many posts the two clicks
            // made.
            Assert.Equal("share/share_illust_puzzle", SA_Singleton<SPTwitter>.Instance.Posts.Last().image.name);
            Do("click closeBtn");
            Do("back");
            Assert.True(At("main"));
            // The endings are cleared again before the story run begins.
            for (int i = 0; i < DataTable.TargetBoyCount; i++) d.IsEnding[i] = false;

            // episode 1: backgrounds, the illustration and the minicut, then the boys' pictures
            Do("click startBtn");
            Assert.True(At("myroom"));
            host.Wait(2);
            Do("click premium2CloseBtn");
            Do("click startBtn");
            Assert.True(At("storycover"));
            Do("click touchBox");
            host.Wait(2);
            Do("click touchLetter");
            Assert.True(At("story"));
            host.Wait(2);
            var so = One<StoryObj>();
            Assert.Equal("bg/bg_school", so.bg.sprite2D.name);
            var seen = new HashSet<string>();
            // This is a fixed script of touches with two-second waits, stopping early once the
            // story leaves. It collects background names, placed illustrations and minicut
            // sprites, and the superset check only needs the three named ones to have appeared.
            foreach (var c in new[] { "dialogueTouch", "closeBtn" }.Concat(Enumerable.Repeat("dialogueTouch", 9))
                .Concat(new[] { "illust", "dialogueTouch", "dialogueTouch", "screenTouch" }).Concat(Enumerable.Repeat("dialogueTouch", 6)))
            {
                Do("click " + c);
                host.Wait(2);
                if (Top != "story") break;
                seen.Add(so.bg.sprite2D.name);
                if (so.illust.center.transform.childCount > 0) seen.Add(so.illust.center.transform.GetChild(0).name);
                var mc = One<minicutpopup>();
                if (mc != null) seen.Add(mc.illust.center.GetComponentInChildren<UI2DSprite>(true).sprite2D.name);
            }
            Assert.Superset(new HashSet<string> { "bg/bg_night", "illust_episode1(Clone)", "minicut/minicut_episode1" }, seen);
            Assert.True(At("boyselect"), host.Show());
            // The five boy-select pictures come from the boyselect bundle, the fifth being its
            // lock image.
            Assert.Equal(new[] { "boyselect/p11_c_1", "boyselect/p11_c_2", "boyselect/p11_c_3", "boyselect/p11_c_4", "boyselect/p11_c_5_lock" },
                Object.FindObjectsOfType<boySelectItem>().Select(b => b.picture.sprite2D.name).OrderBy(n => n));
            // No bg/, illust/ or minicut/ path was asked of Resources, so these images came from
            // bundles.
            Assert.DoesNotContain(Resources.Requests, r => r.StartsWith("bg/") || r.StartsWith("illust/") || r.StartsWith("minicut/"));
        }

        [Fact]
        public void Manage2DSpriteAndBundleTestLoadFromTheirBundles()
        {
            Boot();
            bool loaded = false;
            Abm.OnCompleteLoad += () => loaded = true;
            // Only Boot has run, so the bundles are loaded directly and the test waits for
            // OnCompleteLoad.
            Abm.StartCoroutine(Abm.LoadBundles());
            Assert.True(host.RunUntil(() => loaded));

            // The object is created inactive, so bundleName, sprites and names are set before
            // SetActive(true) starts it.
            var go = Ui.Obj("sprites", (Transform)null, false);
            var m2d = go.AddComponent<Manage2DSprite>();
            m2d.bundleName = AdvancedBundleManager.BundleName.bg;
            m2d.sprite2d = new[] { Ui.Sprite2D(go, "a"), Ui.Sprite2D(go, "b") };
            m2d.imageName = new List<string> { "bg_cafe", "" };
            go.SetActive(true);
            host.Step(2);
            // "bg_cafe" in the bg bundle gives the sprite "bg/bg_cafe". An empty name leaves its
            // sprite null.
            Assert.Equal("bg/bg_cafe", m2d.sprite2d[0].sprite2D.name);
            Assert.Null(m2d.sprite2d[1].sprite2D);

            int downloads = 0;
            // Counting OnStartStep shows how many downloads start. The handler is removed in
            // finally, so the static event does not carry into later tests.
            EventDelegate.Callback count = () => downloads++;
            AssetBundleManager.OnStartStep += count;
            try
            {
                BundleTest Make()
                {
                    var t = Ui.Obj("bundleTest", (Transform)null, false);
                    var bt = t.AddComponent<BundleTest>();
                    bt.sampleImg = Ui.Sprite2D(t, "sample");
                    t.SetActive(true);
                    host.Step(3);
                    return bt;
                }
                var first = Make();
                var second = Make();
                // Two BundleTest objects start a single download between them.
                Assert.Equal(1, downloads);
                second.load();
                Assert.Equal("illust/illust_1", second.sampleImg.sprite2D.name);
                second.unload();
                Assert.Null(second.sampleImg.sprite2D);
                // After second.unload, first.load leaves its sprite null.
                first.load();
                Assert.Null(first.sampleImg.sprite2D);
            }
            finally { AssetBundleManager.OnStartStep -= count; }
        }
    }
}
