// The tutorial, my room, look shop and affection check, through the host.
using System;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;
using static myroomManager.GameState;

namespace Tests
{
    /// <summary>
    /// Covers the tutorial, my room's state and start flow, the look shop and the affection check,
    /// all driven through the host. EnterRoom saves a returning player's progress on the DataTable
    /// before pressing start, so each case decides which room state, tabs and popups appear.
    /// CloseAll clears whatever opened over the room, choosing each close button from the name of
    /// the top layer, so the tests can press the room's own buttons afterwards. Shop data from
    /// ShopManager gives the prices, charisma and like points that the assertions compute with,
    /// instead of fixed numbers.
    /// </summary>
    public class RoomTests : Play
    {
        static DataTable D => DataTable.Instance;
        static ShopManager Shop => ShopManager.Instance;
        static myroomManager Room => UnityEngine.Object.FindObjectOfType<myroomManager>();
        static bool Open(string layer) => GameHost.OpenLayers().Contains(layer);
        /// <summary>
        /// True when the host finds an object with this name; unlike the gold tests, this does not
        /// look at visibility.
        /// </summary>
        bool Shown(string name) => host.Find(name) != null;
        string Text(string name) => host.Find<UILabel>(name).text;
        /// <summary>
        /// The heroine is the first g1character that is not a preview.
        /// </summary>
        static EquipCharacter Heroine => UnityEngine.Object.FindObjectsOfType<g1character>().First(c => !c.isPreview);
        /// <summary>
        /// The character under previewObj, where a bought or equipped look is shown.
        /// </summary>
        EquipCharacter Shared => host.Find("previewObj").GetComponentInChildren<EquipCharacter>();
        /// <summary>The sprite on a character's set part.</summary>
        static string Set(EquipCharacter c) => c.parts[c.chIdx == 0 ? (int)g1character.PartsType.set : (int)EquipCharacter.LookParts.set].sprite2D?.name ?? "";

        /// <summary>From main, with a returning player's saved progress (setup), into my room past its intro.</summary>
        void EnterRoom(Action<DataTable> setup = null)
        {
            // Prologue and tutorial done, so start leads to my room; setup runs after this and can
            // change any saved value.
            D.IsPrologue.data = D.IsTutorial.data = true;
            setup?.Invoke(D);
            Do("click startBtn");
            Assert.True(At("myroom"), host.Show());
            // Waits out the room's intro, which blocks input for a short while.
            host.Wait(1.5f);
        }

        void Revisit(Action<DataTable> setup = null)
        {
            // Back to main, then in again with new saved values, so the room is built afresh.
            Do("back");
            Assert.True(At("main"));
            EnterRoom(setup);
        }

        /// <summary>Closes what opened over the room (mid ad of episodes 4 and 6 after its timer, popups).</summary>
        void CloseAll()
        {
            // Only episodes 4 and 6 show the mid ad; it is waited for up to 5 seconds, closed,
            // then waited on until gone.
            if (D.Episode.data is 4 or 6 && host.RunUntil(() => BC21ADLib.IsActiveADMid, 5))
            {
                Do("click adMidClose");
                host.RunUntil(() => !BC21ADLib.IsActiveADMid, 10);
            }
            // At most six layers are closed, top first; e.g. "premiumPop2" is closed with
            // premium2CloseBtn.
            for (int i = 0; i < 6 && GameHost.OpenLayers().Any(); i++)
            {
                var top = GameHost.OpenLayers().Last();
                Do("click " + (top.StartsWith("premiumPop") ? "premium" + top.Last() + "CloseBtn" : top is "okcancelpopup" or "halloweenpopup" ? "okBtn"
                    : top == "lookchangesharepopup" ? "shareCloseBtn" : "closeBtn"));
            }
        }

        void ToTutorial(bool read = false)
        {
            ToMain();
            D.IsPrologue.data = true;
            Do("click startBtn");
            Assert.True(At("tutorial"), host.Show());
            // With read set, the announcement is clicked through before returning.
            if (read) ReadAnnouncement();
        }

        void ReadAnnouncement()
        {
            // At most ten touches, 2 seconds apart, leaving the typing time to finish.
            for (int i = 0; i < 10 && Open("announcepopup"); i++) { host.Wait(2); Do("click screenTouch"); }
            Assert.False(Open("announcepopup"));
        }

        [Fact]
        public void TutorialAnnouncesThenGuidesOneButtonAtATimeAndEndsInTheFirstLook()
        {
            ToTutorial();
            var ments = UnityEngine.Object.FindObjectOfType<announcepopup>().ments;
            var label = host.Find<UILabel>("typingLabel");
            // The first touch completes the first line.
            Do("click screenTouch");
            Assert.Equal(ments[0], label.text);
            // The second touch starts typing the next line, so only a prefix shows until 2 seconds
            // have passed.
            Do("click screenTouch");
            Assert.True(label.text.Length < ments[1].Length && ments[1].StartsWith(label.text), label.text);
            host.Wait(2);
            Assert.Equal(ments[1], label.text);
            ReadAnnouncement();

            Do("click likeCheckBtn");
            foreach (var step in new[] { "look2TryEquipBtn", "look3TryEquipBtn", "look4TryEquipBtn", "look1EquipBtn" })
            {
                // During the guide exactly one button can be clicked at each step.
                Assert.Equal(new[] { step }, GameHost.Clickable());
                // Back does not offer leaving during the guide.
                Do("back");
                Assert.False(Open("okcancelpopup"));
                Assert.StartsWith("clicked", Do("click " + step));
            }
            host.Wait(1.2f);
            ReadAnnouncement();
            // The tutorial ends with the default look equipped and the gold charge button
            // clickable.
            Assert.Equal(DataTable.DefaultLookID, D.ItemEquipData[0]);
            Assert.Contains("goldChargeBtn", GameHost.Clickable());

            Do("click startBtn");
            Assert.True(At("myroom"));
            host.Wait(1.5f);
            // Entering the room afterwards leaves one particle under startParticlePos.
            Assert.Equal(1, host.Find("startParticlePos").transform.childCount);
        }

        [Fact]
        public void TutorialTriesLooksOnBeforeBuyingAndAsksBeforeLeaving()
        {
            ToTutorial(read: true);
            var look = Shop.basicLookData[1];
            Do("click look2TryEquipBtn");
            // Trying a look on adds its charisma to the shown total.
            Assert.Equal(Shop.getTotalCharisma() + look.field.charisma + "%", Text("charismaPercent"));
            Assert.Contains(look.field.set, Set(Heroine));
            Assert.True(Shown("look2TryUnequipBtn") && Shown("look2BuyBtn"));
            Do("click look2TryUnequipBtn");
            // Taking it off returns the heroine to the default look.
            Assert.Equal(DataTable.DefaultLookID, Heroine.EquipItemID);

            // Back asks first; cancel stays in the tutorial, ok returns to main.
            Do("back");
            Do("click cancelBtn");
            Assert.Equal("tutorial", Top);
            Do("back");
            Do("click okBtn");
            Assert.True(At("main"));
        }

        [Fact]
        public void RoomStateFollowsProgressAndStartRunsItsFlow()
        {
            ToMain();
            // episode, flow, selection, event done; state, tab; scene pushed, story
            foreach (var c in new (int ep, int flow, int sel, bool done, myroomManager.GameState state, int tab, string scene, string xml)[]
            {
                (1, 0, -1, false, Normal, 0, "storycover", "episode1"), (1, 1, -1, false, Normal, 0, "boyselect", null),
                (2, 2, 2, false, Normal, 0, "story", "episode2_3"),
                (3, 0, -1, false, Date, 1, "datemap", null), (3, 2, 1, false, Date, 1, "story", "date2"),
                (3, 0, -1, true, Normal, 0, "storycover", "episode3"),
                (5, 0, -1, false, Festival, 2, "story", "festival"), (5, 1, -1, false, Festival, 2, "myroom", null),
                (5, 2, 2, false, Festival, 2, "story", "festival3"),
                (6, 1, -1, false, SpDate, 1, "datemap", null), (6, 2, 2, false, SpDate, 1, "story", "sp_date3"),
                (7, 0, -1, false, Ending, 0, "storycover", "ending"), (7, 2, 1, false, Ending, 0, "story", "ending2"),
                (8, 2, -1, false, Ending, 0, "story", "nm_ending"),
            })
            {
                var what = $"episode {c.ep} flow {c.flow}";
                // Cleared so that a story file chosen by an earlier case cannot pass this one.
                DialogueManager.StoryXml = null;
                EnterRoom(d =>
                {
                    d.Episode.data = c.ep; d.FlowState.data = c.flow; d.StorySelect.data = c.sel;
                    d.IsDateDone.data = d.IsSpDateDone.data = d.IsFestivalDone.data = c.done;
                });
                // The affection popup opens only for the ending at flow 0, the Halloween popup
                // only for the festival at flow 1.
                Assert.Equal(c.state == Ending && c.flow == 0, Open("likecheckpopup"));
                Assert.Equal(c.state == Festival && c.flow == 1, Open("halloweenpopup"));
                CloseAll();
                Assert.Equal(c.state, (myroomManager.GameState)D.GameState.data);
                // The state's tab is selected, and the date and festival tags show only on their
                // own tab.
                Assert.True(Room.toggles[c.tab].value && Shown("dateTag") == (c.tab == 1) && Shown("festivalTag") == (c.tab == 2), what);
                Do("click startBtn");
                Assert.True(At(c.scene), what + ": " + host.Show());
                Assert.Equal(c.xml, DialogueManager.StoryXml);
                // A date map opened from the date state is a normal date; from the special date
                // state it is special.
                if (c.scene == "datemap") Assert.Equal(c.state == Date ? datemapManager.DateType.Normal : datemapManager.DateType.Special, datemapManager.dateType);
                if (c.scene == "myroom") Assert.True(Open("halloweenselectpopup"));
                // Pops straight back to main so the next case starts from there.
                BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_POPFORNAME, "main");
                Assert.True(At("main"));
            }
        }

        [Fact]
        public void RoomTakesInputAfterItsIntroThenUnlocksTheHiddenBoyOnceAndOffersPremium()
        {
            ToMain();
            D.IsPrologue.data = D.IsTutorial.data = true;
            // All four endings seen: this room visit unlocks the hidden boy.
            for (int i = 0; i < 4; i++) D.IsEnding[i] = true;
            Do("click startBtn");
            Assert.True(At("myroom"));
            host.Wait(0.3f);
            // 0.3 seconds in, the intro still blocks input and shows only the preview guide.
            Assert.StartsWith("input blocked", Do("click startBtn"));
            Assert.True(!Shown("tipBox") && Room.toggles.All(t => !t.value) && Shown("previewGuide"));
            host.Wait(1);
            // After the intro the unlock popup shows and the boy is unlocked, with the basic tab
            // and tip open.
            Assert.True(Open("characteropenpopup") && !D.IsCharacterLock[4]);
            Assert.True(Room.toggles[0].value && Shown("basicList") && Shown("tipBox"));
            Do("click closeBtn");
            // The premium offers follow: package 2 on entry, package 4 on the date tab.
            Assert.True(Open("premiumPop2"));
            Do("click premium2CloseBtn");
            Do("click dateTab");
            Assert.True(Open("premiumPop4"));
            // The box ticks not showing package 4 again.
            Do("click premium4Box");
            Do("click premium4CloseBtn");

            // the gold package off the store's list; the date tab's popup ticked "don't show"
            var store = SA_Singleton<BecomeInappManager>.Instance.ProductList;
            var gold = store.First(p => p.product_id == Shop.getPremiumPackageData("160002").field.IAP_product_ID);
            // With the gold package off the store's list its offer is skipped; the guide is not
            // shown again.
            store.Remove(gold);
            Revisit();
            Assert.False(Shown("previewGuide"));
            Do("click dateTab");
            Assert.Empty(GameHost.OpenLayers());
            // on sale again but owned
            store.Add(gold);
            // Back on sale but already owned: no offer.
            Revisit(d => d.ItemBuyList.addItem("160002"));
            Assert.Empty(GameHost.OpenLayers());
        }

        [Fact]
        public void ReviewOfferOnEpisode3GivesGoldOnceWithAToastOnReturn()
        {
            ToMain();
            // Episode 3 asks for a review on entry; cancel pays 500 gold and opens the shared URL.
            EnterRoom(d => d.Episode.data = 3);
            int gold = D.Gold.data;
            Do("click cancelBtn");
            Assert.Equal(gold + 500, D.Gold.data);
            Assert.Contains(baseManager.Shared_URL, Application.OpenedUrls);
            // The toast for the review reward shows on the return to the game.
            Do("pause");
            Do("resume");
            Assert.Contains("500", Text("toastLabel"));
            CloseAll();
            Revisit();
            // A later visit does not ask again.
            Assert.False(Open("okcancelpopup"));
        }

        [Fact]
        public void BuyingALookConfirmsSpendsGoldAddsCharismaOrAffectionAndShowsItWorn()
        {
            ToMain();
            var basic = Shop.basicLookData[2];
            var present = Shop.presentLookData[1];
            int boy = present.field.targetChIdx;
            // Gold is exactly both prices, so after both buys nothing is left and the date look
            // cannot be bought.
            EnterRoom(d => d.Gold.data = basic.item.price + present.item.price);
            CloseAll();
            Do("click basic3BuyBtn");
            // The confirm popup shows the charisma gain; closing it buys nothing.
            Assert.Equal("+" + basic.field.charisma, Text("charismaLabel"));
            Do("click closeBtn");
            Assert.False(D.ItemBuyList.ContainsItem(basic.item.ID));
            Do("click basic3BuyBtn");
            Do("click buyBtn");
            // Buying spends the basic look's price and leaves the present look's price.
            Assert.Equal(present.item.price, D.Gold.data);
            Assert.True(D.ItemBuyList.ContainsItem(basic.item.ID));
            Assert.Equal(basic.field.charisma + "%", Text("charismaPercent"));
            Assert.Contains(basic.field.set, Set(Heroine));
            // The preview shows the heroine (index 0) wearing the new look.
            Assert.Equal((0, basic.item.ID), (Shared.chIdx, Shared.EquipItemID));
            Do("click shareCloseBtn");
            Assert.True(Shown("basic3UnequipBtn"));

            Do("click presentTab");
            int before = D.BoyLikeScores[boy - 1];
            Do("click present2BuyBtn");
            Do("click buyBtn");
            // A present look adds its like points to its target boy and is equipped on him, in the
            // preview too.
            Assert.Equal(before + present.field.likePoint, D.BoyLikeScores[boy - 1]);
            Assert.Equal(present.item.ID, D.ItemEquipData[boy]);
            Assert.Equal(boy, Shared.chIdx);
            Assert.Contains(present.field.set, Set(Shared));
            Do("click shareCloseBtn");

            Do("click dateTab");
            CloseAll();
            Do("click date1BuyBtn");
            Do("click buyBtn");
            // With no gold left, the date look opens the no-gold popup and is not bought.
            Assert.True(Open("nogoldpopup"));
            Assert.False(D.ItemBuyList.ContainsItem(Shop.dateLookData[0].item.ID));
        }

        [Fact]
        public void EquipAndUnequipChangeTheSavedLookAndPressShowsAPreview()
        {
            ToMain();
            var date = Shop.dateLookData[0];
            var present = Shop.presentLookData[0];
            int boy = present.field.targetChIdx;
            var basic = Shop.basicLookData[1];
            // All three looks are owned, so their buttons offer equip instead of buy.
            EnterRoom(d => { foreach (var id in new[] { basic.item.ID, date.item.ID, present.item.ID }) d.ItemBuyList.addItem(id); });
            CloseAll();
            Do("click basic2EquipBtn");
            Assert.Contains(basic.field.set, Set(Heroine));
            Do("click basic2UnequipBtn");
            // Unequipping returns the heroine to the default look and its set.
            Assert.Equal(DataTable.DefaultLookID, D.ItemEquipData[0]);
            Do("click dateTab");
            CloseAll();
            Do("click date1EquipBtn");
            Assert.Equal(date.item.ID, D.ItemEquipData[0]);
            Assert.Contains(date.field.set, Set(Heroine));
            Do("click date1UnequipBtn");
            Assert.Equal(DataTable.DefaultLookID, D.ItemEquipData[0]);
            Assert.Contains(Shop.basicLookData[0].field.set, Set(Heroine));

            Do("click presentTab");
            Do("click present1EquipBtn");
            Assert.Equal(present.item.ID, D.ItemEquipData[boy]);
            Do("click shareCloseBtn");
            Do("click present1UnequipBtn");
            // Unequipping a boy's present leaves his slot empty and shows his base set.
            Assert.Equal("", D.ItemEquipData[boy]);
            Assert.EndsWith("_set_1", Set(Shared));
            Do("click shareCloseBtn");
            // Holding a preview button shows the look on a preview object; releasing hides it.
            Do("press present2PreviewBtn");
            host.Wait(0.6f);
            Assert.Equal(Shop.presentLookData[1].item.ID, host.Find("boyPreviewObj").GetComponentInChildren<EquipCharacter>().EquipItemID);
            Do("release present2PreviewBtn");
            host.Wait(0.5f);
            Assert.False(Shown("boyPreviewObj"));

            Do("click basicTab");
            Do("press basic4PreviewBtn");
            host.Wait(0.6f);
            // A heroine preview replaces the character while held and brings it back on release.
            Assert.True(Shown("girlPreviewObj") && !Shown("character"));
            Assert.Equal(Shop.basicLookData[3].item.ID, host.Find<EquipCharacter>("girlPreviewGirl").EquipItemID);
            Do("release basic4PreviewBtn");
            host.Wait(0.5f);
            Assert.True(!Shown("girlPreviewObj") && Shown("character"));
        }

        [Fact]
        public void PresentListShowsALookBoughtAtTheFestivalWhileItWasHidden()
        {
            ToMain();
            // Festival, flow 1: the present look is bought from the festival popup while the
            // present list is hidden.
            EnterRoom(d => { d.Episode.data = 5; d.FlowState.data = 1; d.Gold.data = Shop.presentLookData[0].item.price; });
            CloseAll();
            Do("click basicTab");
            Do("click startBtn");
            Do("click buyBtn1");
            Do("click buyBtn");
            CloseAll();
            Do("click presentTab");
            Assert.True(D.ItemBuyList.ContainsItem(Shop.presentLookData[0].item.ID));
            // The bought look shows as owned on the present list, with no buy button.
            Assert.False(Shown("present1BuyBtn"));
        }

        [Fact]
        public void AffectionCheckShowsCharismaAndEachBoysTierAndLeadsToTheShop()
        {
            ToMain();
            var look = Shop.basicLookData[1];
            int c = look.field.charisma;
            // affection counts the charisma too: 100%, charisma only, 50%, 88%, 150% of each ending score
            var scores = new[] { 180, c, 120, 230, 330 };
            EnterRoom(d =>
            {
                d.ItemBuyList.addItem(look.item.ID);
                for (int i = 0; i < DataTable.TargetBoyCount; i++) d.BoyLikeScores.addPoint(i, scores[i] - c);
            });
            Do("click dateTab");
            CloseAll();
            Do("click likeCheckBtn");
            Assert.Equal($"매력도 {c}%", Text("percentLabel"));
            var icons = UnityEngine.Object.FindObjectOfType<likecheckpopup>().mIcon;
            // Percents are capped at 100%; the second boy has only the charisma, shown as c / 210.
            Assert.Equal(new[] { "100%", (int)(c / 210f * 100) + "%", "50%", "88%", "100%" }, icons.Select(i => i.percent.text));
            Assert.Equal(new[] { 1, 2, 3, 1, 1 }.Select(t => $"p08_img_box{t}_2"), icons.Select(i => i.arrow.spriteName));
            Assert.Equal(new[] { true, false, false, false, true }, icons.Select(i => i.tag.spriteName == "p08_c_happy"));

            // The answer button opens the answer purchase popup; makeup goes to the basic shop.
            Do("click answerBtn");
            Assert.True(Open("answerbuypopup"));
            Do("click closeBtn");
            Do("click makeupBtn");
            Assert.True(!Open("likecheckpopup") && Room.toggles[0].value && Shown("basicList"));

            // Owning every basic look raises the charisma to 100%.
            foreach (var l in Shop.basicLookData) D.ItemBuyList.addItem(l.item.ID);
            Do("click likeCheckBtn");
            Assert.Equal("매력도 100%", Text("percentLabel"));
        }
    }
}
