/*
 * Drives the main menu through frames and key presses from the shared GameTest base, then checks
 * what ended up on screen, in saves and in the recorded Steam stats. Most tests start from
 * OpenMainMenu. The others load a scene by name and step a frame first, because Unity's
 * SceneManager.LoadScene finishes only on the next frame and FindObjectOfType would not yet see
 * the menu. Highlight is read from an item's scale rather than from menu state.
 */
using System.IO;
using Steamworks;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class MainMenuTests : GameTest
    {
        /// <summary>
        /// An item counts as highlighted when its local x scale is above 1.05, so an item resting
        /// at scale 1 fails; transform.Find returns null for an unknown child name, which throws
        /// here.
        /// </summary>
        static bool IsHighlighted(MainMenu menu, string item)
        {
            return menu.transform.Find(item).localScale.x > 1.05f;
        }

        /// <summary>
        /// Rereads steam_stats.json under dataDir on every call and only checks that the
        /// achievement name occurs somewhere in the text.
        /// </summary>
        bool Recorded(string achievement)
        {
            return File.ReadAllText(Path.Combine(dataDir, "steam_stats.json")).Contains(achievement);
        }

        [Fact]
        public void LoadingScreenGoesToTheGarageAfterFiveSeconds()
        {
            SceneManager.LoadScene(Host.Scenes.FirstScene);
            Engine.Step();
            // The 4.8 s wait and the further 0.4 s bracket the switch: the scene is still
            // TrackLoader at 4.8 s and is Garage by 5.2 s.
            Engine.Wait(4.8f);
            Assert.Equal("TrackLoader", SceneManager.GetActiveScene().name);
            Engine.Wait(0.4f);
            Assert.Equal("Garage", SceneManager.GetActiveScene().name);
            Assert.NotNull(Object.FindObjectOfType<MainMenu>());
        }

        [Fact]
        public void TitleGateThenNavigationWrapsAndTheLastItemQuits()
        {
            SceneManager.LoadScene("Garage");
            Engine.Step();
            MainMenu menu = Object.FindObjectOfType<MainMenu>();
            // Down moves the highlight straight to Play; after Return and a 1.1 s wait, Up from
            // Play wraps to the last item, Quit, and Down wraps back.
            Press(KeyCode.DownArrow);
            Assert.True(IsHighlighted(menu, "Play"));

            Press(KeyCode.Return);
            Engine.Wait(1.1f);
            Press(KeyCode.UpArrow);
            Assert.True(IsHighlighted(menu, "Quit"));
            Press(KeyCode.DownArrow);
            Assert.True(IsHighlighted(menu, "Play"));

            Press(KeyCode.UpArrow);
            Press(KeyCode.Return);
            Assert.True(Engine.QuitRequested);
        }

        [Fact]
        public void OnlineIsSkippedOnlyWhenUnavailable()
        {
            MainMenu menu = OpenMainMenu();
            Press(KeyCode.DownArrow);
            Assert.True(IsHighlighted(menu, "Online"));
            Press(KeyCode.UpArrow);

            // Not connected: the callback greys out the online item and navigation steps over it.
            menu.onConnectedToMasterServer();
            // After the callback, Down from Play lands on Garage and Up from Garage returns to
            // Play, so Online is stepped over in both directions.
            Press(KeyCode.DownArrow);
            Assert.True(IsHighlighted(menu, "Garage"));
            Press(KeyCode.UpArrow);
            Assert.True(IsHighlighted(menu, "Play"));
        }

        [Fact]
        public void SavedSettingsAreAppliedAtStart()
        {
            SavesManager.SetInt("quality", 1);
            SavesManager.SetInt("current_antialiasing", (int)PostProcessLayer.Antialiasing.FastApproximateAntialiasing);
            SavesManager.SetInt("current_motion_blur", 0);
            SavesManager.SetInt("current_shadowsQuality", 0);
            SceneManager.LoadScene("Garage");
            Engine.Step(2);
            // The saved quality value 1 comes out as quality level 2, matching the 0→1, 1→2, 2→5
            // mapping checked in SettingsTests; post-processing and shadows are checked only after
            // a further 0.3 s.
            Assert.Equal(2, QualitySettings.GetQualityLevel());

            Engine.Wait(0.3f);
            Assert.Equal(PostProcessLayer.Antialiasing.FastApproximateAntialiasing, Object.FindObjectOfType<PostProcessLayer>().antialiasingMode);
            Object.FindObjectOfType<PostProcessVolume>().profile.TryGetSettings(out MotionBlur blur);
            Assert.False(blur.active);
            Assert.Equal(LightShadows.None, GameObject.Find("Directional Light").GetComponent<Light>().shadows);
        }

        [Fact]
        public void SteamProfileIsShownAndWelcomed()
        {
            OpenMainMenu();
            Assert.Equal(SteamFriends.GetPersonaName(), GameObject.Find("ProfileName").GetComponent<Text>().text);
            Assert.Equal(SteamFriends.GetPersonaName(), DriftKingPlayer.playerName);
            Assert.True(Recorded("welcome_to_game"));
        }

        [Fact]
        public void AboutRecordsCreditsAndBackReturns()
        {
            MainMenu menu = OpenMainMenu();
            // Four Down presses reach the entry whose Return hides the menu object and records
            // read_credits; Escape has to bring the menu back.
            for (int i = 0; i < 4; i++)
            {
                Press(KeyCode.DownArrow);
            }
            Press(KeyCode.Return);
            Assert.False(menu.gameObject.activeSelf);
            Assert.True(Recorded("read_credits"));

            Press(KeyCode.Escape);
            Assert.True(menu.gameObject.activeSelf);
        }

        [Fact]
        public void DiscordItemOpensTheInvite()
        {
            OpenMainMenu();
            // As in the wrap test, the first Up wraps to Quit, so the second lands on the item
            // just above it.
            Press(KeyCode.UpArrow);
            Press(KeyCode.UpArrow);
            Press(KeyCode.Return);
            Assert.Contains(Engine.LogLines, line => line.Contains("discord.gg"));
        }

        [Fact]
        public void MoneyLabelFollowsTheBalanceDownToZero()
        {
            OpenMainMenu();
            Text label = GameObject.Find("Money").GetComponent<Text>();
            // Subtracting int.MaxValue floors the balance at zero, so the 1200 added next is the
            // whole balance; the label is read after 2 s and 25 s waits, and "n0" formats with the
            // current culture's group separator.
            Singleton<DriftKingPlayer>.Instance.updateMoney(int.MaxValue, false);
            Singleton<DriftKingPlayer>.Instance.updateMoney(1200, true);
            Engine.Wait(2f);
            Assert.Equal("$" + 1200.ToString("n0"), label.text);

            Singleton<DriftKingPlayer>.Instance.updateMoney(1200, false);
            Engine.Wait(25f);
            Assert.Equal("$0", label.text);
        }

        [Fact]
        public void DynoShortcutRunsOnceAtStart()
        {
            GameUtils.runDynoStandInMenu = true;
            // With the flag set, OpenMainMenu yields null instead of a menu, the flag is cleared
            // so the shortcut cannot fire on the next open, and a DynoStandMenu exists.
            Assert.Null(OpenMainMenu());
            Assert.False(GameUtils.runDynoStandInMenu);
            Assert.NotNull(Object.FindObjectOfType<DynoStandMenu>());
        }
    }
}
