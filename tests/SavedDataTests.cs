// Saved data survives a restart (DataTable's typed values, kept by the engine stand-in's PlayerPrefs file).
using Xunit;

namespace Tests
{
    public class SavedDataTests : Play
    {
        [Fact]
        public void DataTableValuesSurviveARestart()
        {
            // Boot starts the game fresh before any value is written.
            Boot();
            var data = DataTable.Instance;
            data.Gold.data = 1234;
            data.UserName.data = "Mina";
            data.IsPrologue.data = true;
            data.BGMVolume.data = 0.25f;
            data.ReadXmlList.addItem("episode1");
            // The same item is added twice; after the restart only its presence is checked, not
            // how many times it is listed.
            data.ReadXmlList.addItem("episode1");
            data.IsCharacterLock[4] = false;
            data.IsAlbumUnLock[2, 1] = true;
            data.ItemEquipData[0] = "110002";
            data.BoyLikeScores.addPoint(3, 40);

            // After the restart DataTable.Instance is read again, since the old reference dates
            // from before it.
            host.Restart();
            data = DataTable.Instance;
            Assert.Equal(1234, data.Gold.data);
            Assert.Equal("Mina", data.UserName.data);
            Assert.True(data.IsPrologue.data);
            Assert.Equal(0.25f, data.BGMVolume.data);
            Assert.True(data.ReadXmlList.ContainsItem("episode1"));
            Assert.False(data.IsCharacterLock[4]);
            Assert.True(data.IsAlbumUnLock[2, 1]);
            // An unset cell with the indices swapped checks that the two-dimensional values come
            // back in the right places.
            Assert.False(data.IsAlbumUnLock[1, 2]);
            Assert.Equal("110002", data.ItemEquipData[0]);
            Assert.Equal(40, data.BoyLikeScores[3]);
        }
    }
}
