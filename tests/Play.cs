// Shared test helpers: every test runs the game through the host, one at a time (the engine is one per process).
using System;
using System.IO;
using Host;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public abstract class Play : IDisposable
    {
        protected GameHost host;
        protected readonly string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N").Substring(0, 8));

        protected GameHost Boot(bool debug = false) => host = new GameHost(dir, debug).Boot();

        protected string Do(string command) => host.Execute(command);

        public virtual void Dispose()
        {
            host?.Stop();
            try { Directory.Delete(dir, true); } catch (Exception) { }
        }
    }
}
