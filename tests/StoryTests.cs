using System.IO;
using System.Linq;
using Host;
using Xunit;

namespace Tests
{
    public class StoryTests : Play
    {
        void Log(string s) => File.AppendAllText("/tmp/story/log.txt", s + "\n");
        string D(string c) { var r = Do(c); Log("> " + c + "\n" + r); return r; }

        [Fact]
        public void Explore()
        {
            File.WriteAllText("/tmp/story/log.txt", "");
            ToMain();
            D("show");
            D("click startBtn");
            At("storycover");
            D("show");
            D("type nameInput ");
            D("show");
            D("type nameInput Mina");
            D("show");
            D("click touchBox");
            D("wait 2");
            D("show");
            D("click touchLetter");
            At("story");
            D("wait 2");
            D("show");
            for (int i = 0; i < 5; i++) { D("click dialogueTouch"); D("wait 2"); D("show"); }
            D("wait 5");
            D("show");
        }
    }
}
