// The story cover, the prologue and the story scene (rows, effects, choices, skip, leaving and
// restoring); a check that a normal, a date and an ending story load and play to their end.
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class StoryTests : Play
    {
        /// <summary>
        /// Found again on each access, so after a scene change these return the current scene's
        /// objects.
        /// </summary>
        static StoryObj So => Object.FindObjectOfType<StoryObj>();
        static DialogueManager Dm => Object.FindObjectOfType<DialogueManager>();
        static string Line => So.mentlabel.text;
        /// <summary>
        /// ?. gives null rather than throwing when no sprite is set.
        /// </summary>
        static string Bg => So.bg.sprite2D?.name.Split('/').Last();   // a bundle's entry or a Resources path
        /// <summary>
        /// Null when no music is playing.
        /// </summary>
        static string Music => AudioController.GetCurrentMusic()?.audioID;
        static bool Open(string layer) => GameHost.OpenLayers().Contains(layer);

        /// <summary>A player's saved progress (prologue and tutorial done, named), then main's start → my room → Enter.</summary>
        void ToStory(int episode, int flow, int select = 0, int gold = 300, bool debug = false, string read = null)
        {
            // debug is passed on to main; the skip test uses it to reach the developer skip
            // button.
            ToMain(debug);
            var d = DataTable.Instance;
            d.IsPrologue.data = d.IsTutorial.data = d.IsReview.data = true;
            d.UserName.data = "Mina";
            d.Episode.data = episode; d.FlowState.data = flow; d.StorySelect.data = select; d.Gold.data = gold;
            // A story name in the read list makes its skip button show.
            if (read != null) d.ReadXmlList.addItem(read);
            // The log is cleared here so NoMissingFile sees only lines from this story on.
            Debug.Lines.Clear();
            Do("click startBtn");
            Enter();
        }

        /// <summary>My room's start button (past its premium popups); a story cover on the way is read to its letter.</summary>
        void Enter()
        {
            Assert.True(At("myroom"), host.Show());
            host.Wait(2);
            // Closes every premium popup: "premiumPop" is ten characters, so "premiumPop3" gives
            // "click premium3CloseBtn".
            for (string l; (l = GameHost.OpenLayers().FirstOrDefault(n => n.StartsWith("premiumPop"))) != null;)
                Do("click premium" + l.Substring(10) + "CloseBtn");
            Do("click startBtn");
            // The cover is optional and is waited for up to 3 seconds; touchLetter only takes
            // clicks a while after touchBox, hence the wait.
            if (At("storycover", 3))
            {
                Do("click touchBox");
                host.Wait(1);
                Do("click touchLetter");
            }
            Assert.True(At("story"), host.Show());
            host.Wait(0.5f);
        }

        /// <summary>
        /// Next fails the test when the dialogue touch did not take the click.
        /// </summary>
        void Next(float wait = 0.5f) { Assert.StartsWith("clicked", Do("click dialogueTouch")); host.Wait(wait); }

        /// <summary>
        /// Fails on any logged line that reports a missing table, prefab or sound effect.
        /// </summary>
        static void NoMissingFile() =>
            Assert.DoesNotContain(Debug.Lines, l => l.Contains("no table at") || l.Contains("needs a prefab") || l.Contains("no SoundFx"));

        [Fact]
        public void PrologueAsksTheNameThenPlaysIntoTheTutorial()
        {
            ToMain();
            Do("click startBtn");
            Assert.True(At("storycover"));
            // A blank entry leaves the name empty, and touchBox stays unclickable, so the prologue
            // cannot go on without a name.
            Do("type nameInput ");
            Assert.Equal("", DataTable.Instance.UserName.data);
            Assert.Contains("nameInput", GameHost.Clickable());
            Assert.DoesNotContain("touchBox", GameHost.Clickable());

            Do("type nameInput Mina");
            Assert.Equal("Mina", DataTable.Instance.UserName.data);
            Assert.Equal("prologue letter to Mina", host.Find<UILabel>("letterText").text);
            Do("click touchBox");
            Assert.DoesNotContain("touchLetter", GameHost.Clickable());
            host.Wait(1);
            Do("click touchLetter");
            Assert.True(At("story"));
            host.Wait(0.5f);
            Assert.Equal("Mina", So.namelabel.text);
            Next();
            // Lines are shown wrapped in a colour tag, and the typed name is put into the line.
            Assert.Equal("[69431E]prologue line 2 to Mina[-]", Line);
            Next();
            // The prologue flag is still false one line before the end; it is set only when the
            // tutorial opens.
            Assert.False(DataTable.Instance.IsPrologue.data);
            Next();
            Assert.True(At("tutorial"));
            Assert.True(DataTable.Instance.IsPrologue.data);
        }

        [Fact]
        public void StoryRowsShowSpeakerSceneCharactersAndEveryEffect()
        {
            ToStory(1, 0);
            var ch = So.character;
            var pool = So.characterPool.characterPool;
            // row 1: speaker, line, background, music, three characters from the shared pool with faces and focus
            Assert.Equal("나온", So.namelabel.text);
            Assert.Equal("[69431E]episode1 line 1[-]", Line);
            Assert.Equal("bg_school", Bg);
            Assert.Equal("bgm_daily", Music);
            Assert.False(So.skipBtn.activeSelf);            // not read yet
            // The three slots hold objects from the shared pool, and the empty third slot of later
            // rows reads as null.
            Assert.Equal(new[] { pool[0], pool[1], pool[6] }, ch.characters);
            Assert.EndsWith("b1_face_3", ch.characters[1].parts[(int)EquipCharacter.LookParts.face].sprite2D.name);
            // Only the middle character, the speaker, is in focus.
            Assert.Equal(new[] { false, true, false }, ch.positions.Select(p => p.GetChild(0).GetComponent<ColorObj>().focus));

            Next();                                         // profile popup
            Assert.True(Open("profilepopup"));
            Do("click closeBtn");
            Do("click dialogueTouch");                      // shake and a sound; the right character leaves
            Assert.True(So.ShakeCamera.enabled);
            Assert.Equal("sfx_crash", AudioController.Instance.playedSounds.Last(s => s.StartsWith("sfx")));
            Assert.Null(ch.characters[2]);
            Next();                                         // inserted image
            Assert.Equal("insert_note", So.minipopup.imageSprite.spriteName);
            host.Click("dialogueTouch");                    // two clicks within 0.1 s count once; rain 1
            host.Click("dialogueTouch");
            host.Wait(0.5f);
            Assert.Equal("[69431E]episode1 line 5 rain1[-]", Line);
            Assert.True(So.rain1.gameObject.activeSelf && So.rain1.loopParticles[0].loop);
            Next();                                         // rain ends, rain 2
            Assert.False(So.rain1.loopParticles[0].loop);
            Assert.True(So.rain2.gameObject.activeSelf && So.rain2.loopParticles[0].loop);
            Next();                                         // rain ends, falling star
            Assert.False(So.rain2.loopParticles[0].loop);
            Assert.True(So.fallingStar.gameObject.activeSelf);
            // The fade panel belongs to the base object, not to the story scene, so its animator
            // is read there.
            var fade = baseObj.Instance.fadePanel.GetComponent<Animator>();
            Next();                                         // star ends, fade out
            Assert.False(So.fallingStar.gameObject.activeSelf);
            Assert.True(fade.GetCurrentAnimatorStateInfo(0).IsName("fade_out"));
            Do("click dialogueTouch");                      // fade in, "#bg_night" at once
            Assert.Equal("bg_night", Bg);
            Assert.True(fade.GetCurrentAnimatorStateInfo(0).IsName("fade_in"));
            host.Wait(0.5f);
            Next();
            Assert.True(fade.GetCurrentAnimatorStateInfo(0).IsName("fade_inout"));
            Next(1);                                        // illustration on: the dialogue box hides until a touch
            Assert.True(So.illust.gameObject.activeSelf);
            Assert.False(So.dialogueObj.activeSelf);
            Do("click illust");
            Assert.True(So.dialogueObj.activeSelf);
            Next();                                         // illustration off
            Assert.False(So.illust.gameObject.activeSelf);
            Next(1);                                        // minicut: unlocked; its line shows once the popup closes
            Assert.True(Open("minicutpopup"));
            Assert.True(DataTable.Instance.UnlockMinicutList.ContainsItem("minicut_episode1"));
            Assert.Equal("[69431E]episode1 line 12 illust off[-]", Line);
            Do("click screenTouch");
            Assert.Equal("[69431E]episode1 line 13 minicut[-]", Line);

            // The background named without # fades: the old one stays for a while and the new one
            // shows after 1.5 seconds.
            Do("click dialogueTouch");                      // the background without # fades in
            Assert.Equal("bg_night", Bg);
            host.Wait(1.5f);
            Assert.Equal("bg_school", Bg);
            Assert.Equal("[69431E]episode1 line 14 mask on[-]", Line);
            // The cast is needed because the mask belongs to b5character; it is the same object as
            // pool[5].
            var masked = (b5character)ch.characters[2];
            Assert.Equal(pool[5], masked);
            Assert.True(masked.mask.activeSelf);
            Next();
            Assert.False(masked.mask.activeSelf);

            Next();                                         // the end: its callback, then boy select replaces the story
            Assert.True(At("boyselect"));
            // Boy select replaces the story on the stack, leaving my room under it.
            Assert.Equal(new[] { "main", "myroom", "boyselect" }, GameHost.SceneStack());
            // The episode story's end callback sets flow state 1.
            Assert.Equal(1, DataTable.Instance.FlowState.data);
            NoMissingFile();
        }

        [Fact]
        public void ACharacterEnteringWhereAnotherMovesRightKeepsBoth()
        {
            ToStory(1, 0);
            var ch = So.character;
            var pool = So.characterPool.characterPool;
            ch.setCharacter(1, 2, -1, 1);
            host.Wait(1);
            ch.setCharacter(3, -1, 1, 1);                   // 3 enters on the left as 1 moves right
            host.Wait(1);
            // Both are kept: 3 in slot 0 and 1 in slot 2, and slot 2's ColorObj still points at
            // pool[1], which stays active.
            Assert.Equal((pool[3], pool[1]), (ch.characters[0], ch.characters[2]));
            Assert.Same(pool[1], ch.positions[2].GetChild(0).GetComponent<ColorObj>().ch);
            Assert.True(pool[1].gameObject.activeInHierarchy);
        }

        [Fact]
        public void NormalChoiceRaisesTheBoysAffectionAndTheAnswerCanBeBought()
        {
            ToStory(1, 2, 0, gold: 300);
            Next();
            Assert.Equal("episode1_1 choice 2", host.Find<UILabel>("choice2Label").text);
            Do("click answerBtn");
            Assert.True(Open("answerbuypopup"));
            Do("click answer1BuyBtn");
            // The answer costs 100: 300 becomes 200, and its item ID is recorded as bought.
            Assert.Equal(200, DataTable.Instance.Gold.data);
            Assert.True(DataTable.Instance.ItemBuyList.ContainsItem("140001"));
            Do("click closeBtn");
            Do("click answerBtn");
            var btns = Dm.NormalChoice.ChoiceBtn;
            // Once bought, the second button shows the answer sprite, the first plays its unselect
            // state and the answer button hides.
            Assert.Equal("btn_choice_answer", btns[1].GetComponent<UISprite>().spriteName);
            Assert.Equal("btn_choice", btns[0].GetComponent<UISprite>().spriteName);
            Assert.True(btns[0].GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("choice_btn_unselect"));
            Assert.False(Dm.NormalChoice.AnswerBtn.gameObject.activeSelf);
            Assert.False(Open("answerbuypopup"));

            Do("click choice2Btn");
            Assert.Equal("[69431E]episode1_1 choice 2[-]", Line);
            // RunUntil waits up to a second for the heart to show.
            Assert.True(host.RunUntil(() => So.heartup.activeSelf, 1));
            Assert.Equal(20, DataTable.Instance.BoyLikeScores[0]);
            Assert.Equal("+20", So.heartLabel.text);
            Assert.Equal(new Vector3(180, 0, 0), So.heartup.transform.localPosition);   // over 나온, on the right
            // The choice itself costs nothing: gold is still 200.
            Assert.Equal(200, DataTable.Instance.Gold.data);
        }

        [Fact]
        public void PaidChoicePlaysItsBranchAndUnlocksTheMinicut()
        {
            // The paid choice costs 300, so 500 becomes 200.
            ToStory(3, 2, 0, gold: 500);
            Next();
            Assert.Equal("300", host.Find<UILabel>("costLabel").text);
            Do("click payChoice1Btn");
            Assert.Equal(200, DataTable.Instance.Gold.data);
            host.Wait(1);
            Assert.True(Open("minicutpopup"));
            Do("click screenTouch");
            // When the minicut popup closes, the story is on top again and its branch goes on.
            Assert.Equal("story", Top);
            Assert.Equal("[69431E]date1_pay line 1[-]", Line);
            Next();
            Next();
            Assert.Equal(200, DataTable.Instance.Gold.data);
            Assert.True(DataTable.Instance.IsAlbumUnLock[0, 0]);
            Assert.Equal(30, DataTable.Instance.BoyLikeScores[0]);   // the date's end callback, once
            Do("click okBtn");                                      // the date result, then the minicut to share
            Assert.True(Open("illustsharepopup"));
            Do("click closeBtn");
            Assert.True(At("myroom"));                              // the date story pops back
            NoMissingFile();
        }

        [Fact]
        public void PaidChoiceWithoutGoldLeadsToChargingAndTheFreeChoiceCostsNothing()
        {
            // 100 gold is less than the 300 the paid choice costs, so the no-gold popup leads to
            // charging.
            ToStory(3, 2, 0, gold: 100);
            Next();
            Do("click payChoice1Btn");
            Assert.True(Open("nogoldpopup"));
            Do("click okBtn");
            Assert.True(Open("goldchargepopup"));
            Do("click closeBtn");
            host.Wait(1);
            Assert.Equal("story", Top);
            Do("click payChoice2Btn");
            host.Wait(1);
            Assert.Equal("[69431E]date1_free line 1[-]", Line);
            // The free choice leaves gold at 100.
            Assert.Equal(100, DataTable.Instance.Gold.data);
        }

        [Fact]
        public void SkipJumpsToTheChoiceOrToTheLastRow()
        {
            // Marking episode1_1 as read makes its skip button show; debug puts up the developer
            // skip button used later.
            ToStory(1, 2, 0, debug: true, read: "episode1_1");
            Assert.True(So.skipBtn.activeSelf);
            Do("click skipBtn");
            // Skip stops at the choice rather than passing it.
            Assert.True(Dm.NormalChoice.gameObject.activeSelf);
            Assert.Equal("episode1_1 choice 1", host.Find<UILabel>("choice1Label").text);
            Do("click choice1Btn");
            host.Wait(1);
            Next();
            Assert.True(At("myroom"));
            Do("click debugSkipBtn");                       // developer skip mode: an unread story skips too
            Enter();
            Assert.Equal("[69431E]episode2 line 1[-]", Line);
            Assert.True(So.skipBtn.activeSelf);
            host.Click("skipBtn");
            // Skipping to the last row applies that row's background and music.
            Assert.Equal(("bg_night", "bgm_love"), (Bg, Music));
            Assert.Equal("[69431E]episode2 line 3[-]", Line);
            Assert.True(At("boyselect"));
            Assert.Equal(1, DataTable.Instance.FlowState.data);
        }

        [Fact]
        public void LeavingAsksFirstAndComingBackRestoresTheChoice()
        {
            ToStory(1, 2, 0);
            Next();
            Do("click choice2Btn");
            host.Wait(1);
            Do("back");                                             // the back key asks first
            Assert.True(Open("okcancelpopup"));
            Do("click okBtn");                                      // "no": stays
            Assert.Equal("story", Top);
            Do("click backBtn");
            Do("click cancelBtn");                                  // "yes": leaves without the end callbacks
            Assert.True(At("myroom"));
            // Leaving early runs no end callback, so the episode is unchanged.
            Assert.Equal(1, DataTable.Instance.Episode.data);

            Enter();
            // Coming back shows the chosen line with its background and music restored.
            Assert.Equal("[69431E]episode1_1 choice 2[-]", Line);
            Assert.Equal(("bg_classroom", "bgm_love"), (Bg, Music));
            Next();
            Assert.True(At("myroom"));
            Assert.Equal(2, DataTable.Instance.Episode.data);          // the callback of this visit only, once
        }

        [Fact]
        public void EndingStoryPlaysToItsEndAndGoesBackToMain()
        {
            ToStory(7, 2, 0);
            Assert.Equal("bgm_ending", Music);
            Next();
            Next();
            Assert.True(DataTable.Instance.IsEnding[0]);
            Assert.True(DataTable.Instance.IsAlbumUnLock[0, (int)albumManager.Logic.AlbumType.ending]);
            Assert.True(Open("illustsharepopup"));
            // Closes up to three layers while any remains open.
            for (int i = 0; i < 3 && GameHost.OpenLayers().Any(); i++) Do("click closeBtn");
            Assert.True(At("main"));
            NoMissingFile();
        }
    }
}
