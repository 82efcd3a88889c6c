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
            // The game's own statics outlive a reset, as they outlive scenes: back to a new run's.
            GameUtils.GoingToMenu = true;
            GameUtils.photonLevelLoading = false;
            GameUtils.currentTrackToLoad = 3;
            GameUtils.endlessMode = false;
            GameUtils.isManual = 0;
            GameUtils.raceIsFinished = false;
            GameUtils.currentLevelData = null;
            GameUtils.wheelInitialized = false;
            GameUtils.wheelIsNotAvailable = false;
            GameUtils.currentForceFeedbackControllerIndex = -1;
            SteeringWheelButtonMappingIndices.getInstance().Instance = null;
            CarInputController.wheelIsEnabled = false;
            Singleton<DriftKingPlayer>.Instance.updateMoney(int.MaxValue, false);
        }

        /// <summary>
        /// Presses a key for one frame, that many times.
        /// </summary>
        protected static void Press(KeyCode key, int times = 1)
        {
            for (int i = 0; i < times; i++)
            {
                Host.Commands.Hold(key, 0f);
            }
        }

        /// <summary>
        /// Loads the garage and passes its title gate, so the main menu takes navigation.
        /// </summary>
        protected static MainMenu OpenMainMenu()
        {
            SceneManager.LoadScene("Garage");
            // The scene's first frame creates the input action sets, which read keys from then on.
            Engine.Step(2);
            Host.Commands.Hold(KeyCode.Return, 0f);
            Engine.Wait(1.1f);
            return UnityEngine.Object.FindObjectOfType<MainMenu>();
        }

        /// <summary>
        /// Main-menu item 3: the settings screen on its general tab.
        /// </summary>
        protected static void OpenSettings()
        {
            OpenMainMenu();
            for (int i = 0; i < 3; i++)
            {
                Host.Commands.Hold(KeyCode.DownArrow, 0f);
            }
            Host.Commands.Hold(KeyCode.Return, 0f);
        }

        protected static string SettingsLabel(string path)
        {
            return GameObject.Find("Canvas/Settings/" + path).GetComponent<UnityEngine.UI.Text>().text;
        }

        /// <summary>
        /// Main-menu item 2 with that much money, then garage item 0 (cars), 1 (engine), 2 (dyno),
        /// 3 (body paint), 4 (body and wheels) or 5 (vinyls).
        /// </summary>
        protected static void OpenGarage(int item, int money = 0)
        {
            OpenMainMenu();
            DriftKingPlayer.Instance.updateMoney(int.MaxValue, false);
            DriftKingPlayer.Instance.updateMoney(money, true);
            Press(KeyCode.DownArrow, 2);
            Press(KeyCode.Return);
            Press(KeyCode.RightArrow, item);
            Press(KeyCode.Return);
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
