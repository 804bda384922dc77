// Issue 7: tutorial, my room, look shop and affection check, through the host.
using System;
using System.Linq;
using Host;
using Xunit;
using Xunit.Abstractions;

namespace Tests
{
    public class RoomTests : Play
    {
        readonly ITestOutputHelper o;
        public RoomTests(ITestOutputHelper o) { this.o = o; }
        static DataTable D => DataTable.Instance;
        void P(string s) => o.WriteLine("> " + s + "\n" + (s == "show" ? host.Show() : Do(s)));

        [Fact]
        public void ExploreTutorial()
        {
            ToMain();
            D.IsPrologue.data = true;
            Do("click startBtn");
            Assert.True(At("tutorial"), host.Show());
            P("show");
            host.Wait(0.1f);
            P("show");
            P("click screenTouch");
            P("show");
            P("click screenTouch");
            P("show");
            for (int i = 0; i < 10; i++) P("click screenTouch");
            P("show");
            P("click likeCheckBtn");
            P("show");
            P("click look1BuyBtn");
            P("click look2TryEquipBtn");
            P("show");
            P("click look3TryEquipBtn");
            P("click look4TryEquipBtn");
            P("show");
            P("click look1EquipBtn");
            P("wait 1.5");
            P("show");
            for (int i = 0; i < 20; i++) P("click screenTouch");
            P("show");
            o.WriteLine(string.Join(",", Enumerable.Range(0, 7).Select(i => D.ItemEquipData[i])));
        }
    }
}
