using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Every test starts from a reset engine, the host's scenes and an empty saves folder.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string dataDir;

        protected GameTest()
        {
            dataDir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
            Host.Scenes.Register();
            Engine.Reset();
        }

        public void Dispose()
        {
            Engine.Reset();
            if (Directory.Exists(dataDir))
            {
                Directory.Delete(dataDir, true);
            }
        }
    }
}
