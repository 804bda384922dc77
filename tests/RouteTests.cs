// Issue 8: boy select, date map, festival and endings, through the host.
using System;
using System.Linq;
using Host;
using Xunit;
using Xunit.Abstractions;

namespace Tests
{
    public class RouteTests : Play
    {
        readonly ITestOutputHelper o;
        public RouteTests(ITestOutputHelper o) { this.o = o; }

        static DataTable D => DataTable.Instance;

        /// <summary>Gets to my room as a returning player whose saved progress setup sets, past the intro animation.</summary>
        void ToRoom(Action<DataTable> setup)
        {
            ToMain();
            D.IsPrologue.data = true;
            D.IsTutorial.data = true;
            setup(D);
            Do("click startBtn");
            Assert.True(At("myroom"), host.Show());
            host.Wait(2);
        }

        [Fact]
        public void Explore()
        {
            ToRoom(d => d.Episode.data = 3);
            o.WriteLine(host.Show());
            o.WriteLine(Do("click startBtn"));
            At("datemap");
            o.WriteLine(host.Show());
            o.WriteLine(Do("click place1Btn"));
            o.WriteLine(host.Show());
        }
    }
}
