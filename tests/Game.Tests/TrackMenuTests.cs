/*
 * Drives the play menu and its track list with simulated key presses, then checks the resulting
 * scene, the money left, the saved unlock flag and the loading screen's labels. Each test starts
 * from OpenPlayMenu, which opens the main menu and confirms its first entry. From the play menu,
 * Return alone reaches the track list, one right press the scene at build index 1, and two right
 * presses the Training scene.
 */
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class TrackMenuTests : GameTest
    {
        static void OpenPlayMenu()
        {
            OpenMainMenu();
            Press(KeyCode.Return);
        }

        [Fact]
        public void BuyingATrackThenChoosingItLoadsItThroughTheLoadingScreen()
        {
            OpenPlayMenu();
            Press(KeyCode.Return);
            // Gives the player 15000 before buying; with 5000 left afterwards, the track costs
            // 15000 - 5000 = 10000.
            Singleton<DriftKingPlayer>.Instance.updateMoney(15000, true);
            Press(KeyCode.LeftArrow);
            Press(KeyCode.RightArrow);
            Press(KeyCode.Return);
            Assert.Equal("Garage", SceneManager.GetActiveScene().name);

            // The purchase comes from a held Return. After it, the money, the saved unlock flag
            // and then the loader's labels are checked in turn.
            Commands.Hold(KeyCode.Return, 1.2f);
            Assert.Equal(5000, Singleton<DriftKingPlayer>.Instance.Money);
            Assert.Equal(1, SavesManager.GetInt("normandyunlocked", 0));
            Press(KeyCode.Return);
            Assert.Equal("TrackLoader", SceneManager.GetActiveScene().name);
            Assert.Equal("NORMANDY, FRANCE", GameObject.Find("TrackName").GetComponent<Text>().text);
            Assert.Same(Tracks.Levels[2].mainImage, GameObject.Find("TrackThumb").GetComponent<Image>().sprite);
            // Waits 2.1 seconds of engine time for the loader to hand over to the chosen track,
            // which is then identified by build index rather than by name.
            Engine.Wait(2.1f);
            Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);
        }

        [Fact]
        public void BrowsingStopsAtTheEndsAndBackReturns()
        {
            OpenPlayMenu();
            Press(KeyCode.Return);
            // The test expects four right presses to end on the iceland item, and reads its scale
            // above 1.05 as that item being shown selected.
            for (int i = 0; i < 4; i++)
            {
                Press(KeyCode.RightArrow);
            }
            Assert.True(GameObject.Find("iceland").transform.localScale.x > 1.05f);
            Press(KeyCode.Escape);
            Assert.Null(GameObject.Find("TrackList"));
            Assert.NotNull(GameObject.Find("PlayMenu"));
        }

        [Fact]
        public void FreeRideAndTrainingLoadTheirScenes()
        {
            OpenPlayMenu();
            Press(KeyCode.RightArrow);
            Press(KeyCode.Return);
            Engine.Wait(2.1f);
            Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);

            // OpenPlayMenu is called again to get back to the menu from the loaded scene. Two
            // right presses then pick training, whose score, time and drift panels must be absent.
            OpenPlayMenu();
            Press(KeyCode.RightArrow);
            Press(KeyCode.RightArrow);
            Press(KeyCode.Return);
            Engine.Wait(2.1f);
            Assert.Equal("Training", SceneManager.GetActiveScene().name);
            Assert.Null(GameObject.Find("ScorePanel"));
            Assert.Null(GameObject.Find("TimePanel"));
            Assert.Null(GameObject.Find("DriftPanel"));
        }
    }
}
