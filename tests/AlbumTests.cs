// The album, the puzzle collection and illustration sharing, through the host.
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class AlbumTests : Play
	{
		static DataTable Data => DataTable.Instance;
		/// <summary>
		/// Shown is true when host.Find locates an object by that name.
		/// </summary>
		bool Shown(string name) => host.Find(name) != null;
		/// <summary>
		/// IllustIn returns the name of the first child under the popup's illust/center, which is
		/// the illustration placed there.
		/// </summary>
		string IllustIn(string popup) => host.Find(popup + "/illust/center").transform.GetChild(0).name;
		/// <summary>
		/// Preference lines are sorted, so two snapshots can be compared regardless of the order
		/// they were written in.
		/// </summary>
		string[] Prefs() => File.ReadAllLines(Path.Combine(dir, "data", "playerprefs.txt")).OrderBy(l => l).ToArray();

		/// <summary>Plays the story on top to its end by touching the dialogue (and any illustration) until scene is back.</summary>
		void ReadToEnd(string scene)
		{
			// At most 40 touches, 0.6 s apart. The loop stops once the scene is back on top and no
			// scene change is running, and it touches the illustration whenever no dialogue touch
			// area exists.
			for (int i = 0; i < 40 && !(Top == scene && !BCSceneManager.Instance.IsChanging); i++)
			{
				host.Wait(0.6f);
				Do(Shown("dialogueTouch") ? "click dialogueTouch" : "click illust");
			}
			Assert.True(At(scene), host.Show());
		}

		[Fact]
		public void AlbumSlotsFollowSavedFlagsAndOpenTheirIllustrations()
		{
			ToMain();
			// The first index is the boy and the second the slot, where 0 is minicut, 1 special
			// date and 2 ending. So [0, 0] opens boy1's minicut, [1, 1] boy2's special date and
			// [2, 2] boy3's ending.
			Data.IsAlbumUnLock[0, 0] = true;
			Data.IsAlbumUnLock[1, 1] = true;
			Data.IsAlbumUnLock[2, 2] = true;
			Do("click albumBtn");
			Assert.True(At("album"));
			Assert.False(Shown("boy1MinicutLock"));
			Assert.True(Shown("boy1SpDateLock"));
			Assert.False(Shown("boy2SpDateLock"));
			Assert.False(Shown("boy3EndingLock"));
			Assert.True(Shown("boy3MinicutLock"));

			// A locked slot opens nothing.
			Do("click boy1SpDateBtn");
			Assert.Empty(GameHost.OpenLayers());

			Do("click boy1MinicutBtn");
			Assert.Contains("minicutpopup", GameHost.OpenLayers());
			Assert.Equal("minicut_date1", IllustIn("minicutpopup(Clone)"));
			host.Wait(1);
			Do("click screenTouch");
			Assert.Empty(GameHost.OpenLayers());

			Do("click boy3EndingBtn");
			Assert.Contains("albumillustpopup", GameHost.OpenLayers());
			Assert.StartsWith("illust_ending3", IllustIn("albumillustpopup(Clone)"));
			// Screen touches toggle the read button: shown, hidden after a one-second wait, then
			// shown again.
			Do("click screenTouch");
			Assert.True(Shown("readBtn"));
			host.Wait(1);
			Do("click screenTouch");
			Assert.False(Shown("readBtn"));
			Do("click screenTouch");
			Assert.True(Shown("readBtn"));
			Do("click closeBtn");
			Assert.Empty(GameHost.OpenLayers());
		}

		[Fact]
		public void ReadReplaysSpecialDateAndEndingWithoutChangingProgress()
		{
			ToMain();
			Data.IsAlbumUnLock[1, 1] = true;
			Data.IsAlbumUnLock[2, 2] = true;
			Data.Episode.data = 4;
			Data.StorySelect.data = 1;
			Do("click albumBtn");
			Assert.True(At("album"));
			// Preferences and gold are snapshotted before the replays, so the end of the test can
			// show the replays left progress alone.
			var before = Prefs();
			int gold = Data.Gold.data;

			Do("click boy2SpDateBtn");
			host.Wait(1);
			Do("click readBtn");
			Assert.True(At("story"));
			// StoryXml names the story that was loaded: sp_date2 for boy2's special date, ending3
			// for boy3's ending.
			Assert.Equal("sp_date2", DialogueManager.StoryXml);
			ReadToEnd("album");

			Do("click boy3EndingBtn");
			host.Wait(1);
			Do("click readBtn");
			Assert.True(At("story"));
			Assert.Equal("ending3", DialogueManager.StoryXml);
			ReadToEnd("album");

			Assert.Equal(new[] { "main", "album" }, GameHost.SceneStack());
			Assert.Empty(GameHost.OpenLayers());
			Assert.Equal(gold, Data.Gold.data);
			// Only lines containing ReadXmlList or ItemEquipData may differ. Every other saved
			// line must be identical.
			var keep = new[] { "ReadXmlList", "ItemEquipData" };
			Assert.Equal(before.Where(l => !keep.Any(l.Contains)), Prefs().Where(l => !keep.Any(l.Contains)));
		}

		[Fact]
		public void PuzzlePiecesFollowEndingsUnlockOnceAndShowTheirInfo()
		{
			ToMain();
			// Endings 0 and 2 show pieces 1 and 3 and leave piece 2 hidden under veil2. Each newly
			// shown piece plays "unlock", and IsUnlockPuzzle records it.
			Data.IsEnding[0] = true;
			Data.IsEnding[2] = true;
			Do("click puzzleBtn");
			Assert.True(At("xcollection"));
			Assert.True(Shown("piece1Btn") && Shown("piece3Btn"));
			Assert.False(Shown("piece2Btn") || Shown("veil1") || Shown("bigPictureBtn"));
			Assert.True(Shown("veil2"));
			Assert.Contains("unlock", host.Find<Animator>("piece1Btn").played);
			Assert.True(Data.IsUnlockPuzzle[0] && Data.IsUnlockPuzzle[2] && !Data.IsUnlockPuzzle[1]);

			Do("click piece3Btn");
			Assert.Contains("puzzleInfoText: puzzle piece 3 detail", GameHost.Texts());
			// While piece 3's info is open, a click on another piece is reported as covered.
			Assert.StartsWith("covered", Do("click piece1Btn"));
			Do("click puzzleInfoTouch");
			Assert.Empty(GameHost.OpenLayers());

			Do("back");
			Assert.True(At("main"));
			Do("click puzzleBtn");
			Assert.True(At("xcollection"));
			Assert.True(Shown("piece1Btn"));
			// The unlock flags are already set, so the second visit plays no unlock animation.
			Assert.Empty(host.Find<Animator>("piece1Btn").played);
		}

		[Fact]
		public void AllEndingsOpenTheWholePictureToShareForGold()
		{
			ToMain();
			// With every ending set, no veil remains and the whole picture button appears.
			for (int i = 0; i < DataTable.TargetBoyCount; i++) Data.IsEnding[i] = true;
			Do("click puzzleBtn");
			Assert.True(At("xcollection"));
			Assert.False(Shown("veil5"));
			Do("click bigPictureBtn");
			Assert.Contains("illustSharePopup", GameHost.OpenLayers());
			Assert.StartsWith("illust_puzzle", IllustIn("illustSharePopup"));

			Do("click screenTouch");
			Assert.True(Shown("twitBtn"));
			host.Wait(1);
			// The banner is hidden while the share popup is open and comes back when it closes.
			Assert.False(baseObj.Instance.bannerObj.activeSelf);
			Do("click screenTouch");
			Assert.False(Shown("twitBtn"));
			Do("click screenTouch");

			int gold = Data.Gold.data;
			// The first twitBtn click authorizes and posts once, with the share text and image. It
			// adds 300 gold with a toast and removes the button.
			Assert.False(SPTwitter.Instance.IsAuthed);
			Do("click twitBtn");
			Assert.True(SPTwitter.Instance.IsAuthed);
			var post = Assert.Single(SPTwitter.Instance.Posts);
			Assert.Equal("share ment illust_puzzle", post.text);
			Assert.Equal("share/share_illust_puzzle", post.image.name);
			Assert.Equal(gold + 300, Data.Gold.data);
			Assert.Contains("toastLabel: +300 골드", GameHost.Texts());
			Assert.False(Shown("twitBtn"));

			Do("back");
			Assert.Empty(GameHost.OpenLayers());
			Assert.True(baseObj.Instance.bannerObj.activeSelf);
			// SharedIllust records the share, so reopening the picture offers no twit button.
			Assert.True(Data.SharedIllust.ContainsItem("illust_puzzle"));
			Do("click bigPictureBtn");
			Assert.False(Shown("twitBtn"));
		}

		[Fact]
		public void ClosingTheShareWithoutPostingEndsItsReward()
		{
			ToMain();
			for (int i = 0; i < DataTable.TargetBoyCount; i++) Data.IsEnding[i] = true;
			Do("click puzzleBtn");
			Assert.True(At("xcollection"));
			Do("click bigPictureBtn");
			host.Wait(1);
			Do("click closeBtn");
			Assert.Empty(GameHost.OpenLayers());
			Assert.True(baseObj.Instance.bannerObj.activeSelf);

			Do("click bigPictureBtn");
			Assert.Contains("illustSharePopup", GameHost.OpenLayers());
			Assert.False(Shown("twitBtn"));
			Do("click screenTouch");
			Assert.True(Shown("closeBtn"));
			Assert.Empty(SPTwitter.Instance.Posts);
		}
	}
}
