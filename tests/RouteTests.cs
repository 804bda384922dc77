// Boy select, date map, festival and endings, played from my room's start button as a returning player.
using System;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class RouteTests : Play
    {
        static DataTable D => DataTable.Instance;

        bool Shown(string name) => host.Find(name) is GameObject g && g.activeInHierarchy;
        string Text(string name) => host.Find<UILabel>(name).text;
        bool Open(string layer) => GameHost.OpenLayers().Contains(layer);

        /// <summary>Gets to my room on the saved progress that setup sets (as a returning player's data), past its intro.</summary>
        void ToRoom(Action<DataTable> setup)
        {
            // ToMain comes first so the flags below are written to the data that the start button
            // then reads.
            ToMain();
            // Marking the prologue and tutorial done makes the start button lead to my room;
            // without them it leads to the prologue's story cover, as the prologue test shows.
            D.IsPrologue.data = true;
            D.IsTutorial.data = true;
            // setup runs after these defaults, so a test can overwrite any of them, and before the
            // click, so my room opens on the test's progress.
            setup(D);
            Do("click startBtn");
            // host.Show() is the failure message, so a failed arrival prints the current screen.
            Assert.True(At("myroom"), host.Show());
            // Two seconds let my room put up its popups before Dismiss closes them.
            host.Wait(2);
            Dismiss();
        }

        /// <summary>Closes what my room puts up that these tests don't play: the mid ad, the premium and review offers.</summary>
        void Dismiss()
        {
            // At most eight passes, each closing one thing. A pass that finds none of the known
            // popups breaks, so an unknown layer, such as the festival popup, is left open for the
            // test.
            for (int i = 0; i < 8; i++)
            {
                // Only the topmost layer is read, and "" stands for none so every check below
                // fails and the loop breaks. "premiumPop" is ten characters long, so Substring(10)
                // keeps the rest of the name: "premiumPop3" gives "click premium3CloseBtn".
                var l = GameHost.OpenLayers().LastOrDefault() ?? "";
                // The mid ad is tested before the top layer because it is an object of the ad
                // library, not an open layer.
                if (UnityEngine.Object.FindObjectOfType<BC21ADLib>().mid.activeSelf) Do("click adMidClose");
                else if (l.StartsWith("premiumPop")) Do("click premium" + l.Substring(10) + "CloseBtn");
                else if (l == "okcancelpopup") Do("click okBtn");
                else break;
                // Half a second lets the closed popup go before the next layer is read.
                host.Wait(0.5f);
            }
        }

        /// <summary>Reads the story to its last line: taps the dialogue, takes the free or first choice, touches an
        /// illustration away.</summary>
        void ReadStory(string xml)
        {
            Assert.True(At("story"), host.Show());
            // The story's xml name is checked before any tap, so a wrong route fails here rather
            // than mid-story.
            Assert.Equal(xml, DialogueManager.StoryXml);
            var dm = UnityEngine.Object.FindObjectOfType<DialogueManager>();
            // At most 60 taps, stopping as soon as the dialogue manager reports the end; a longer
            // story would leave the loop early and the asserts after it would fail.
            for (int i = 0; i < 60 && !dm.IsEndDialogue; i++)
            {
                // The first name that is shown and can take a click is tapped, in this order: the
                // free paid-choice option (so no gold is spent), the first normal choice, the
                // dialogue, the illustration. If none qualifies, First throws and the test fails.
                Do("click " + new[] { "payChoice2Btn", "choice1Btn", "dialogueTouch", "illust" }.First(n => Shown(n) && UICamera.CanReceive(host.Find(n))));
                host.Wait(0.5f);
            }
            // A last second lets the story's end callbacks run before the caller asserts.
            host.Wait(1);
        }

        void Buy(string button)
        {
            // Gold is read before the clicks so the assert can see that the purchase took some.
            int gold = D.Gold.data;
            Do("click " + button);
            Do("click buyBtn");
            // Both must hold: gold dropped and the share popup for the new look opened.
            Assert.True(D.Gold.data < gold && Open("lookchangesharepopup"));
            Do("click shareCloseBtn");
        }

        [Fact]
        public void NormalDatePlacesLeadToTheDateAndItsResult()
        {
            // Episode 3 with the default flow state gives the normal date map.
            ToRoom(d => d.Episode.data = 3);
            Do("click startBtn");
            Assert.True(At("datemap"));
            Assert.Equal("일반데이트", Text("title"));
            Assert.False(Shown("giveUpBtn"));
            // Place 5 is locked here; the special-date test shows that clearing IsCharacterLock[4]
            // removes this lock.
            Assert.True(Shown("place5Lock"));
            Assert.False(Shown("place2Lock"));

            Do("click place5Btn");
            Assert.True(Open("dateselectlockpopup"));
            // Labels hold key-like text with the place number inside, so each assert also checks
            // which place was chosen.
            Assert.Equal("dateselect_lock 5 ment", Text("mentbubble"));
            Do("click closeBtn");
            Do("click place2Btn");
            Assert.True(Open("dateselectnmpopup"));
            Assert.Equal("dateselect_nm_data 2 ment", Text("ment"));
            Do("click okBtn");
            // Place 2 sets flow state 2 and story select 1; the 30 points later land on
            // BoyLikeScores[1], the same index.
            Assert.Equal((2, 1), (D.FlowState.data, D.StorySelect.data));

            ReadStory("date2");
            Assert.Equal("+ 30", Text("likePointLabel"));
            Assert.True(D.IsDateDone.data);
            // After the date, flow state is back to 0 and story select to -1, and boy 1 holds
            // exactly the 30 that the label showed.
            Assert.Equal((0, -1, 30), (D.FlowState.data, D.StorySelect.data, D.BoyLikeScores[1]));
            Do("click okBtn");
            Assert.True(At("myroom"));
            host.Wait(1);
            Assert.False(Shown("likePointLabel"));
            Assert.Equal("스토리 읽기", Text("startLabel"));
        }

        [Fact]
        public void SpecialDateNeedsItsOutfitThenUnlocksTheAlbum()
        {
            // Episode 6 gives the special date map; 5000 gold covers the outfit.
            ToRoom(d => { d.Episode.data = 6; d.Gold.data = 5000; });
            Do("click startBtn");
            Assert.True(At("datemap"));
            Assert.Equal("스페셜데이트", Text("title"));
            Assert.True(Shown("giveUpBtn"));

            Do("click place1Btn");
            Assert.True(Open("dateselectsppopup"));
            // Place 1 asks for the first date look in the shop data: its name is in the warning
            // and its price in the price label.
            var outfit = ShopManager.Instance.dateLookData[0].item;
            Assert.Contains(outfit.name, Text("warningLabel"));
            Assert.Equal(outfit.price.ToString(), Text("price"));
            // The ok button stays hidden until the outfit is owned.
            Assert.False(Shown("okBtn"));
            // Buy clicks this popup's buyBtn and then the buyBtn it always clicks next to confirm.
            Buy("buyBtn");
            Assert.True(D.ItemBuyList.ContainsItem(outfit.ID));
            Assert.False(Shown("buyBtn"));
            Do("click okBtn");
            // Confirming the date equips the bought outfit in slot 0.
            Assert.Equal(outfit.ID, D.ItemEquipData[0]);

            ReadStory("sp_date1");
            Assert.Equal("+ 40", Text("likePointLabel"));
            Assert.True(D.IsSpDateDone.data);
            Assert.True(D.IsAlbumUnLock[0, 1]);
            // 60 in all: the 40 shown in the label plus 20 more from the story.
            Assert.Equal(40 + 20, D.BoyLikeScores[0]);
            Do("click okBtn");
            Assert.True(Open("illustsharepopup"));
            Do("click closeBtn");
            Assert.True(At("myroom"));
            host.Wait(1);
            Assert.False(Shown("twitBtn"));
        }

        [Fact]
        public void SpecialPlaceFiveTakesNoOutfitAndGivingUpGivesNothing()
        {
            // No gold is given, yet place 5 opens: it takes no outfit. Unlocking character 4 is
            // what removes its lock.
            ToRoom(d => { d.Episode.data = 6; d.IsCharacterLock[4] = false; });
            Do("click startBtn");
            Assert.True(At("datemap"));
            Assert.False(Shown("place5Lock"));
            Do("click place5Btn");
            Assert.True(Open("dateselectnmpopup"));
            Assert.Equal("dateselect_sp_data 5 ment", Text("ment"));
            Do("click cancelBtn");

            Do("click giveUpBtn");
            Do("click cancelBtn");
            // Cancelling the give-up question leaves the date map on top.
            Assert.Equal("datemap", Top);
            Do("click giveUpBtn");
            Do("click okBtn");
            Assert.True(At("myroom"));
            host.Wait(1);
            // Giving up still counts the special date as done, but unlocks no album slot and adds
            // no points.
            Assert.True(D.IsSpDateDone.data);
            Assert.False(D.IsAlbumUnLock[4, 1]);
            Assert.Equal(0, D.BoyLikeScores[4]);
            Assert.Equal("스토리 읽기", Text("startLabel"));
        }

        [Fact]
        public void FestivalPartnerOutfitUnlocksTheEntryAndTheStory()
        {
            ToRoom(d => { d.Episode.data = 5; d.FlowState.data = 1; d.Gold.data = 5000; });
            // ToRoom's Dismiss does not know this popup, so it is still open here; the Dismiss
            // after ok closes what my room puts up behind it.
            Assert.True(Open("halloweenpopup"));
            Do("click okBtn");
            Dismiss();
            Do("click startBtn");
            Assert.True(Open("halloweenselectpopup"));
            Assert.Equal(ShopManager.Instance.presentLookData[0].item.price.ToString(), Text("price1"));
            Assert.Equal("나온", Text("name1"));
            // Boy 1's entry is locked with a buy button, and boy 5's is locked with neither a buy
            // nor an enter button.
            Assert.True(Shown("lock1") && Shown("lock5") && Shown("buyBtn1"));
            Assert.False(Shown("enterBtn1") || Shown("buyBtn5") || Shown("enterBtn5"));

            Buy("buyBtn1");
            Assert.False(Shown("lock1") || Shown("buyBtn1"));
            Do("click enterBtn1");
            // Entering sets flow state 2 and story select 0 for boy 0.
            Assert.Equal((2, 0), (D.FlowState.data, D.StorySelect.data));

            ReadStory("festival1");
            Assert.Equal("+ 30", Text("likePointLabel"));
            Assert.True(D.IsFestivalDone.data);
            // 50 in all: 20 from the story plus the 30 the label showed.
            Assert.Equal(20 + 30, D.BoyLikeScores[0]);
            Do("click okBtn");
            Assert.True(At("myroom"));
            host.Wait(1);
            Assert.Equal(0, D.FlowState.data);
        }

        [Fact]
        public void GivingUpTheFestivalAsksThenRestartsMyRoom()
        {
            ToRoom(d => { d.Episode.data = 5; d.FlowState.data = 1; });
            // This okBtn closes the festival popup that ToRoom left open.
            Do("click okBtn");
            Dismiss();
            Do("click startBtn");
            Do("click giveUpBtn");
            Do("click cancelBtn");
            Assert.True(Open("halloweenselectpopup"));
            Do("click giveUpBtn");
            Do("click okBtn");
            // Three seconds for my room to restart after the give-up.
            host.Wait(3);
            Assert.False(Open("halloweenselectpopup"));
            Assert.True(D.IsFestivalDone.data);
            Assert.Equal(0, D.FlowState.data);
            Assert.Equal("스토리 읽기", Text("startLabel"));
            Dismiss();
            // Do returns text beginning "clicked" when the click went through.
            Assert.StartsWith("clicked", Do("click startBtn"));
            // With the festival done, the start button leads to the next story's cover.
            Assert.True(At("storycover"), host.Show());
        }

        void Drag(int dx, string boy)
        {
            // Each drag is followed by a one-second wait so the scroll settles before the name is
            // read.
            Do("drag scrollArea " + dx);
            host.Wait(1);
            Assert.Equal(boy, Text("boyName"));
        }

        [Fact]
        public void BoySelectScrollsAroundTheBoysAndEntersTheEpisode()
        {
            ToRoom(d => { d.Episode.data = 2; d.FlowState.data = 1; });
            Do("click startBtn");
            Assert.True(At("boyselect"));
            host.Wait(1);
            Assert.Contains("episode2", Text("title"));
            Assert.Equal("나온", Text("boyName"));
            Assert.True(Shown("scrollGuide") && Shown("boy5Lock"));
            Assert.False(Shown("boy1Lock"));
            // A 20-unit drag keeps the same boy, while 40 moves one boy; negative and positive
            // drags go opposite ways.
            Drag(20, "나온");
            Drag(-40, "새안");
            Assert.False(Shown("scrollGuide"));
            // The first real move clears the first-scroll flag, which is what hides the guide.
            Assert.False(D.IsFirstSeletScroll.data);
            Drag(40, "나온");
            // Two moves to the right from 새안 pass 나온 and reach 괴도 X, whose go button opens the
            // lock popup.
            Drag(40, "괴도 X");
            Do("click goBtn");
            Assert.True(Open("boyselectlockpopup"));
            Do("click closeBtn");
            Drag(-40, "나온");
            Do("click goBtn");
            // The bubble's key carries the episode, so it shows which episode the entry opens.
            Assert.Equal("popupdata1 episode2 ment", Text("mentbubble"));
            Do("click enterBtn");
            Assert.Equal((2, 0), (D.FlowState.data, D.StorySelect.data));

            ReadStory("episode2_1");
            Assert.True(At("myroom"));
            // Finishing the episode story moves to episode 3 with flow state 0 and story select
            // -1.
            Assert.Equal((3, 0, -1), (D.Episode.data, D.FlowState.data, D.StorySelect.data));
        }

        /// <summary>Checks the reset an ending ends with: progress from the start, back on main.</summary>
        void AssertReset()
        {
            Assert.True(At("main"));
            // The scene stack holds only main, so nothing from the earlier route is left below it.
            Assert.Equal(new[] { "main" }, GameHost.SceneStack());
            Assert.False(Shown("twitBtn"));
            // All four progress flags are cleared, so a new playthrough starts at the prologue.
            Assert.False(D.IsPrologue.data || D.IsDateDone.data || D.IsSpDateDone.data || D.IsFestivalDone.data);
            Assert.Equal((1, 0, -1, 0), (D.Episode.data, D.FlowState.data, D.StorySelect.data, D.BoyLikeScores[0]));
        }

        [Fact]
        public void EndingOnlyForBoysWithEnoughAffectionThenUnlocksAndResets()
        {
            ToRoom(d =>
            {
                // Boy 0 gets exactly his ending score, the least that lets his ending open; the
                // three events are marked done.
                d.Episode.data = 7; d.FlowState.data = 1; d.BoyLikeScores.addPoint(0, d.boyEndingScore[0]);
                d.IsDateDone.data = d.IsSpDateDone.data = d.IsFestivalDone.data = true;
            });
            Do("click startBtn");
            Assert.True(At("boyselect"));
            host.Wait(1);
            Assert.Contains("ending", Text("title"));
            Assert.True(Shown("boy2Lock"));
            Assert.False(Shown("boy1Lock"));
            // 새안 has no points, so his go button gives the refusal message instead of the entry.
            Drag(-40, "새안");
            Do("click goBtn");
            Assert.Equal("엔딩을 볼 수 없습니다.", Text("message"));
            Do("click closeBtn");
            Drag(40, "나온");
            Do("click goBtn");
            Do("click enterBtn");

            ReadStory("ending1");
            Assert.True(D.IsEnding[0]);
            Assert.True(D.IsAlbumUnLock[0, (int)albumManager.Logic.AlbumType.ending]);
            Assert.True(Open("illustsharepopup"));
            Do("click closeBtn");
            // After the illustration share, the collection unlock popup follows before the reset.
            Assert.True(Open("xcollection_unlockpopup"));
            Do("click closeBtn");
            AssertReset();
        }

        [Fact]
        public void NoBoyWonLeadsToTheSoloEndingWhichResetsToo()
        {
            // Episode 7 with no boy at his ending score: boy select opens a popup that leads to
            // the solo ending.
            ToRoom(d => { d.Episode.data = 7; d.FlowState.data = 1; d.IsDateDone.data = true; });
            Do("click startBtn");
            Assert.True(At("boyselect"));
            host.Wait(1);
            Assert.True(Open("okpopup"));
            Do("click okBtn");
            ReadStory("nm_ending");
            // The solo ending sets no boy's ending flag.
            Assert.False(D.IsEnding[0]);
            AssertReset();
        }
    }
}
