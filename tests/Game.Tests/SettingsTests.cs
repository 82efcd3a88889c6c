/*
 * Works the settings screen with key presses, held keys, a gamepad stick and bumpers, then checks
 * the saved key, the applied engine setting and the label for each row. Rows in the General tab
 * are reached by Down presses from the first row, Sfx, and B and V switch tabs.
 */
using GleyLocalization;
using InControl;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class SettingsTests : GameTest
    {
        /// <summary>
        /// Reaches only rows under the General tab; GameObject.Find skips inactive objects, so this
        /// throws unless that tab is shown.
        /// </summary>
        static Slider RowSlider(string row)
        {
            return GameObject.Find("Canvas/Settings/General/" + row + "/Slider").GetComponent<Slider>();
        }

        /// <summary>
        /// A gamepad's left stick pushed right that far for a frame, then let go.
        /// </summary>
        static void PushStick(float value)
        {
            InputDevice pad = new InputDevice("Pad");
            InputManager.AttachDevice(pad);
            pad.SetControl(InputControlType.LeftStickRight, value);
            Engine.Step();
            pad.SetControl(InputControlType.LeftStickRight, 0f);
            Engine.Step(2);
        }

        [Fact]
        public void MusicSliderSavesAndSetsTheMusicVolumeThenBackLeaves()
        {
            OpenSettings();
            // One Down reaches Music; sliders run 0 to 100 while the saved value and the
            // AudioSource volume run 0 to 1, compared to four decimals.
            Press(KeyCode.DownArrow);
            Host.Commands.Hold(KeyCode.RightArrow, 0.25f);

            float music = RowSlider("Music").value / 100;
            Assert.True(music > 0.2f);
            Assert.Equal(music, SavesManager.GetFloat("music", 0f), 4);
            Assert.Equal(music, GameObject.Find("Garage/Music").GetComponent<AudioSource>().volume, 4);

            Press(KeyCode.Escape);
            Assert.Null(GameObject.Find("Canvas/Settings"));
            Assert.NotNull(GameObject.Find("Canvas/MainMenu"));
        }

        [Fact]
        public void SfxSliderStopsAtZeroAndHundred()
        {
            OpenSettings();
            // Sfx is the first row, and 2 s of holding is enough to reach either end, which saves
            // as 0 and 1.
            Host.Commands.Hold(KeyCode.LeftArrow, 2f);
            Assert.Equal(0f, RowSlider("Sfx").value);
            Assert.Equal(0f, SavesManager.GetFloat("sfx", 1f));

            Host.Commands.Hold(KeyCode.RightArrow, 2f);
            Assert.Equal(100f, RowSlider("Sfx").value);
            Assert.Equal(1f, SavesManager.GetFloat("sfx", 0f));
        }

        [Fact]
        public void QualityGearboxRegionAndSmokeAreSavedAndShownOnReopen()
        {
            OpenSettings();
            // Down 2 reaches Quality and Right wraps it from High to Low (saved 0); Down then
            // Right makes the gearbox manual; Down 2 passes Language to Region, which Right sets
            // to "us"; Down reaches smoke opacity, lowered for 0.5 s.
            Press(KeyCode.DownArrow, 2);
            Press(KeyCode.RightArrow);
            Press(KeyCode.DownArrow);
            Press(KeyCode.RightArrow);
            Press(KeyCode.DownArrow, 2);
            Press(KeyCode.RightArrow);
            Press(KeyCode.DownArrow);
            Host.Commands.Hold(KeyCode.LeftArrow, 0.5f);
            float smoke = RowSlider("SmokeOpacity").value;

            Assert.Equal(0, SavesManager.GetInt("quality", -1));
            Assert.Equal(1, GameUtils.isManual);
            Assert.Equal("us", SavesManager.GetString("currentRegionString", ""));
            Assert.Equal(smoke / 100, SavesManager.GetFloat("smokeOpacity", 1f), 4);
            // Smoke is stored and applied as the slider value divided by 100, landing in the alpha
            // of the smoke material's _TintColor.
            Assert.Equal(smoke / 100, Host.SettingsScreen.SmokeMaterial.GetColor("_TintColor").a, 4);

            Press(KeyCode.Escape);
            // Escape then Return reopens settings, and each row must show what was saved.
            Press(KeyCode.Return);
            Assert.Equal("<Low>", SettingsLabel("General/Quality/Main/Value"));
            Assert.Equal("<Manual>", SettingsLabel("General/Gearbox/Main/Value"));
            Assert.Equal("us", SettingsLabel("General/Region/Main/Value"));
            Assert.Equal(smoke, RowSlider("SmokeOpacity").value);
        }

        [Fact]
        public void QualityRowsMapToLevelsOneTwoAndFive()
        {
            OpenSettings();
            Press(KeyCode.DownArrow, 2);
            int[] levels = new int[3];
            // Each Right steps one row; from High the three steps give Low, the middle row and
            // High again, which are quality levels 1, 2 and 5, so saved 1 means level 2.
            for (int i = 0; i < 3; i++)
            {
                Press(KeyCode.RightArrow);
                levels[i] = QualitySettings.GetQualityLevel();
            }
            Assert.Equal(new[] { 1, 2, 5 }, levels);
        }

        [Fact]
        public void PartialStickPushStepsTheQuality()
        {
            OpenSettings();
            Press(KeyCode.DownArrow, 2);
            // A 0.7 push, short of full, still steps once like Right: High wraps to Low, saved 0.
            PushStick(0.7f);
            Assert.Equal(0, SavesManager.GetInt("quality", -1));
            Assert.Equal("<Low>", SettingsLabel("General/Quality/Main/Value"));
        }

        [Fact]
        public void LanguageCyclesBothWaysRelabelsAndIsKept()
        {
            OpenSettings();
            // Four Down presses reach Language; Left from English gives Unknown, whose labels come
            // from the Georgian word list, and three Rights after English reach German, which
            // survives Reset.
            Press(KeyCode.DownArrow, 4);
            Press(KeyCode.LeftArrow);
            Assert.Equal(SupportedLanguages.Unknown, Manager.GetCurrentLanguage());
            string georgianHigh = SupportedLanguagesObjectClass.getGeorgianLanguageTranslatedWord(WordIDs.quality_high);
            Assert.Equal("<" + georgianHigh + ">", SettingsLabel("General/Quality/Main/Value"));
            Assert.Equal(SupportedLanguagesObjectClass.getCurrentLanguageString(SupportedLanguages.Unknown), SettingsLabel("General/Language/Main/Value"));

            Press(KeyCode.RightArrow);
            Assert.Equal(SupportedLanguages.English, Manager.GetCurrentLanguage());
            Assert.Equal("<High>", SettingsLabel("General/Quality/Main/Value"));

            Press(KeyCode.RightArrow, 3);
            Assert.Equal("Deutsch", SettingsLabel("General/Language/Main/Value"));
            Engine.Reset();
            Assert.Equal(SupportedLanguages.German, Manager.GetCurrentLanguage());
        }

        [Fact]
        public void AntialiasingIsSavedAppliedAndAppliedAgainOnTheNextGarage()
        {
            OpenSettings();
            // B opens the Graphics tab and Down reaches antialiasing; two Rights save 1 and show
            // FXAA, and a freshly loaded Garage applies it again within 0.5 s.
            Press(KeyCode.B);
            Press(KeyCode.DownArrow);
            Press(KeyCode.RightArrow, 2);
            Assert.Equal(1, SavesManager.GetInt("current_antialiasing", -1));
            Assert.Equal("< FXAA >", SettingsLabel("Graphics/Antialiasing/Border/Value"));
            Assert.Equal(PostProcessLayer.Antialiasing.FastApproximateAntialiasing, Object.FindObjectOfType<PostProcessLayer>().antialiasingMode);

            SceneManager.LoadScene("Garage");
            Engine.Wait(0.5f);
            Assert.Equal(PostProcessLayer.Antialiasing.FastApproximateAntialiasing, Object.FindObjectOfType<PostProcessLayer>().antialiasingMode);
        }

        [Fact]
        public void PartialStickPushStepsTheAntialiasing()
        {
            OpenSettings();
            Press(KeyCode.B);
            Press(KeyCode.DownArrow);
            // One stick step from the starting value saves 0 and turns antialiasing off, where two
            // Rights in the test above reach 1.
            PushStick(0.7f);
            Assert.Equal(0, SavesManager.GetInt("current_antialiasing", -1));
            Assert.Equal(PostProcessLayer.Antialiasing.None, Object.FindObjectOfType<PostProcessLayer>().antialiasingMode);
        }

        [Fact]
        public void BumpersSwitchTabsOneAtATimeAndStopAtTheEnds()
        {
            OpenSettings();
            // The bumper moves from General to Graphics and moves the tab highlight with it; V
            // twice from Graphics stops at General rather than wrapping, and three B presses from
            // General end on Controls, with Wheel not shown and no exception logged.
            Host.ControlsScreen.Pad(InputControlType.RightBumper, 0f);
            Assert.Null(GameObject.Find("Canvas/Settings/General"));
            Assert.NotNull(GameObject.Find("Canvas/Settings/Graphics"));
            Assert.NotNull(GameObject.Find("Canvas/Settings/Tabs/Graphics/Highlight"));
            Assert.Null(GameObject.Find("Canvas/Settings/Tabs/General/Highlight"));

            Press(KeyCode.V, 2);
            Assert.NotNull(GameObject.Find("Canvas/Settings/General"));
            Assert.Null(GameObject.Find("Canvas/Settings/Graphics"));

            Press(KeyCode.B, 3);
            Assert.NotNull(GameObject.Find("Canvas/Settings/Controls"));
            Assert.Null(GameObject.Find("Canvas/Settings/Wheel"));
            Assert.DoesNotContain(Engine.LogLines, line => line.Contains("Exception"));
        }
    }
}
