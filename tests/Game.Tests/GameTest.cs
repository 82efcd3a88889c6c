using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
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

        /// <summary>
        /// Loads the garage and passes its title gate, so the main menu takes navigation.
        /// </summary>
        protected static MainMenu OpenMainMenu()
        {
            SceneManager.LoadScene("Garage");
            Engine.Step();
            Host.Commands.Hold(KeyCode.Return, 0f);
            Engine.Wait(1.1f);
            return UnityEngine.Object.FindObjectOfType<MainMenu>();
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
