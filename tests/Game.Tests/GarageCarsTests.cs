/*
 * Drives the garage's car list, engine shop and dyno with simulated key presses and a virtual
 * gamepad. It then checks the on-screen labels, the components of the car on the stand, the
 * player's money and the values stored through SavesManager. Each test opens a garage item through
 * OpenGarage and reads results through three small helpers: UI text, the stand car and the unlock
 * slider. Buying means holding Return for 1.1 s so the unlock slider can fill; a single-frame
 * press selects, equips or saves. Keys set with SavesManager before OpenGarage stand for progress
 * from an earlier run.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class GarageCarsTests : GameTest
    {
        /// <summary>
        /// Looks up a UI Text under the root Canvas by its hierarchy path. GameObject.Find returns
        /// null for a missing path, so a renamed object makes the test throw instead of failing an
        /// assertion.
        /// </summary>
        static string Text(string path)
        {
            return GameObject.Find("Canvas/" + path).GetComponent<Text>().text;
        }

        /// <summary>
        /// The stand can hold a different car after browsing, so tests fetch it again after each
        /// press instead of keeping the result.
        /// </summary>
        static RCC_CarControllerV3 StandCar()
        {
            return Object.FindObjectOfType<CarStandProperty>().getCurrentCarController();
        }

        /// <summary>
        /// Fill value of the hold-to-unlock slider, on the 0 to 100 scale that the fill and drain
        /// rates below are measured in.
        /// </summary>
        static float UnlockSlider()
        {
            return GameObject.Find("Canvas/CarSelection/CarUnlock/Lock/UnlockSlider").GetComponent<Slider>().value;
        }

        [Fact]
        public void BrowsingShowsTheNextCarsPriceAndStopsAtBothEnds()
        {
            // Item 0 opens the car list on Falcon, the first car, so only a right marker shows
            // beside its name.
            OpenGarage(0);
            Assert.Equal("Falcon >", Text("CarSelection/CarName"));
            Press(KeyCode.RightArrow);
            // This second press comes at the last car and must leave the list on Viper, whose
            // locked price, UNLOCK label, speed and weight then show.
            Press(KeyCode.RightArrow);
            Assert.Equal("< Viper", Text("CarSelection/CarName"));
            Assert.Equal("$25,000", Text("CarSelection/CarUnlock/Lock/Price"));
            Assert.Equal("UNLOCK", Text("CarSelection/ChooseButton/Label"));
            Assert.Equal("240 km/h", Text("CarSelection/CarSpeed"));
            Assert.Equal("1350 kg", Text("CarSelection/CarWeight"));
            Press(KeyCode.LeftArrow);
            Press(KeyCode.LeftArrow);
            // Two presses left return to Falcon and go no further; an owned car offers SELECT
            // instead of UNLOCK.
            Assert.Equal("Falcon", StandCar().GetComponent<CarManager>().carName);
            Assert.Equal("SELECT", Text("CarSelection/ChooseButton/Label"));
        }

        [Fact]
        public void AStickRampingUpToFullTiltBrowsesToTheNextCar()
        {
            OpenGarage(0);
            // A virtual InControl pad lets the stick be set directly; each value is held for two
            // frames before the next one.
            InControl.InputDevice pad = new InControl.InputDevice("Pad");
            InControl.InputManager.AttachDevice(pad);
            // Partial tilt, then full tilt, then release: by the end the stand must have moved
            // from Falcon to Viper.
            pad.SetControl(InControl.InputControlType.LeftStickRight, 0.6f);
            Engine.Step(2);
            pad.SetControl(InControl.InputControlType.LeftStickRight, 1f);
            Engine.Step(2);
            pad.SetControl(InControl.InputControlType.LeftStickRight, 0f);
            Engine.Step(2);
            Assert.Equal("Viper", StandCar().GetComponent<CarManager>().carName);
        }

        [Fact]
        public void BuyingACarSpendsTheMoneyAndSavesTheUnlock()
        {
            // With 30000 and the Viper priced at 25000, the 1.1 s hold fills the slider and buys
            // it, leaving 5000. The purchase also makes it the current car (key 1) and is recorded
            // in the Steam stats file in this test's data folder.
            OpenGarage(0, 30000);
            Press(KeyCode.RightArrow);
            Host.Commands.Hold(KeyCode.Return, 1.1f);
            Assert.Equal(5000, DriftKingPlayer.Instance.Money);
            Assert.Equal(1, SavesManager.GetInt("Viper_unlocked", 0));
            Assert.Equal(1, SavesManager.GetInt("current_car_key_", 0));
            Assert.Contains("viper_unlocked", File.ReadAllText(Path.Combine(dataDir, "steam_stats.json")));
        }

        [Fact]
        public void WithoutEnoughMoneyTheUnlockDoesNotFill()
        {
            // 1000 is below the 25000 price, so a hold long enough to buy must leave the slider
            // empty and the money and unlock key untouched.
            OpenGarage(0, 1000);
            Press(KeyCode.RightArrow);
            Host.Commands.Hold(KeyCode.Return, 1.1f);
            Assert.Equal(0f, UnlockSlider());
            Assert.Equal(1000, DriftKingPlayer.Instance.Money);
            Assert.Equal(0, SavesManager.GetInt("Viper_unlocked", 0));
        }

        [Fact]
        public void TheUnlockSliderFillsAt100AndEmptiesAt200PerSecond()
        {
            OpenGarage(0, 30000);
            Press(KeyCode.RightArrow);
            // Holding for 0.5 s at 100 per second fills the slider to 50; releasing for 0.1 s at
            // 200 per second drains 20, leaving 30. The ranges allow 1 either way for frame
            // timing.
            Engine.SetKey(KeyCode.Return, true);
            Engine.Wait(0.5f);
            Assert.InRange(UnlockSlider(), 49f, 51f);
            Engine.SetKey(KeyCode.Return, false);
            Engine.Wait(0.1f);
            Assert.InRange(UnlockSlider(), 29f, 31f);
        }

        [Fact]
        public void SelectingSavesTheCarAndBackRestoresTheSavedOne()
        {
            // Marking Viper as owned lets a single Return select it without buying.
            SavesManager.SetInt("Viper_unlocked", 1);
            OpenGarage(0);
            Press(KeyCode.RightArrow);
            Press(KeyCode.Return);
            Assert.Equal(1, SavesManager.GetInt("current_car_key_", 0));
            Assert.True(GameObject.Find("Canvas/GarageMenu").activeSelf);

            // Reopen the car list, browse back to Falcon without selecting, then leave: the stand
            // must show the saved Viper again, and the saved key must stay 1.
            Press(KeyCode.Return);
            Press(KeyCode.LeftArrow);
            Press(KeyCode.Escape);
            Assert.Equal("Viper", StandCar().GetComponent<CarManager>().carName);
            Assert.Equal(1, SavesManager.GetInt("current_car_key_", 0));
        }

        [Fact]
        public void ABoughtEngineEquippedRaisesTheRpmAndSurvivesANewStandCar()
        {
            // Engine 1 costs 5000 of the 10000 here. The hold buys it, and a second Return equips
            // it, saving index 1 and setting the stand car's max RPM to 7700.
            OpenGarage(1, 10000);
            Press(KeyCode.RightArrow);
            Host.Commands.Hold(KeyCode.Return, 1.1f);
            Assert.Equal(5000, DriftKingPlayer.Instance.Money);
            Assert.Equal(1, SavesManager.GetInt("Falcon_engine_key_1_unlocked", 0));
            Press(KeyCode.Return);
            Assert.Equal(1, SavesManager.GetInt("Falcon_engine_index", 0));
            Assert.Equal(7700f, StandCar().maxEngineRPM);

            // Back to the garage menu, into the car list, then right and left, which puts a new
            // Falcon on the stand; the equipped engine must still apply to it.
            Press(KeyCode.Escape);
            Press(KeyCode.LeftArrow);
            Press(KeyCode.Return);
            Press(KeyCode.RightArrow);
            Press(KeyCode.LeftArrow);
            Assert.Equal(7700f, StandCar().maxEngineRPM);
        }

        [Fact]
        public void TheEngineMenuMarksOnlyTheNewCarsEquippedEngine()
        {
            // Viper is owned with engine 2 equipped, while Falcon has no saved engine index, so it
            // reads as 0.
            SavesManager.SetInt("Viper_unlocked", 1);
            SavesManager.SetInt("Viper_engine_index", 2);
            OpenGarage(1);
            // From the engine menu: back, left to cars, open, right to Viper, select, then right
            // to the engine item and open it again, so the menu is rebuilt for Viper.
            Press(KeyCode.Escape);
            Press(KeyCode.LeftArrow);
            Press(KeyCode.Return);
            Press(KeyCode.RightArrow);
            Press(KeyCode.Return);
            Press(KeyCode.RightArrow);
            Press(KeyCode.Return);
            // Only the Viper's saved engine may carry the Equipped marker; a marker left over from
            // Falcon's engine 0 fails the first check.
            Assert.Null(GameObject.Find("Canvas/EngineUpgrade/Engine0/Equipped"));
            Assert.NotNull(GameObject.Find("Canvas/EngineUpgrade/Engine2/Equipped"));
        }

        [Fact]
        public void ASavedDynoChangeReachesANewlySpawnedCar()
        {
            // Holding right for 0.25 s raises the front camber to between 4 and 6, and Return
            // saves it under the car's name.
            OpenGarage(2);
            Host.Commands.Hold(KeyCode.RightArrow, 0.25f);
            Press(KeyCode.Return);
            float camber = SavesManager.GetFloat("Falcon_front_camber", 0f);
            Assert.InRange(camber, 4f, 6f);

            // A newly instantiated car from the first prefab must pick up the saved value after
            // one frame.
            GameObject car = Object.Instantiate(Host.Cars.Prefabs[0]);
            Engine.Step();
            Assert.Equal(camber, car.GetComponent<RCC_CarControllerV3>().FrontLeftWheelCollider.camber);
        }

        [Fact]
        public void BackDropsAnUnsavedDynoChange()
        {
            // Escape leaves the dyno without saving: after 0.2 s the stand car is back to 0
            // camber, and nothing has been written.
            OpenGarage(2);
            Host.Commands.Hold(KeyCode.RightArrow, 0.25f);
            Assert.True(StandCar().FrontLeftWheelCollider.camber > 4f);
            Press(KeyCode.Escape);
            Engine.Wait(0.2f);
            Assert.Equal(0f, StandCar().FrontLeftWheelCollider.camber);
            Assert.Equal(0f, SavesManager.GetFloat("Falcon_front_camber", 0f));
        }

        [Fact]
        public void ResetAfterABackDoesNotBringBackTheDroppedChange()
        {
            // After a change is dropped, re-entering the dyno and pressing C resets the camber.
            // The default of 1 makes the check fail unless 0 was actually written, so the reset
            // must not bring back the dropped value.
            OpenGarage(2);
            Host.Commands.Hold(KeyCode.RightArrow, 0.25f);
            Press(KeyCode.Escape);
            Engine.Wait(0.2f);
            Press(KeyCode.Return);
            Press(KeyCode.C);
            Engine.Wait(0.2f);
            Assert.Equal(0f, SavesManager.GetFloat("Falcon_front_camber", 1f));
        }

        [Fact]
        public void ResetRestoresTheCapturedCamberWithItsSign()
        {
            // Seeding a negative camber checks that reset restores -3 itself, not its magnitude,
            // on both the car and the save.
            SavesManager.SetFloat("Falcon_front_camber", -3f);
            OpenGarage(2);
            Host.Commands.Hold(KeyCode.RightArrow, 0.25f);
            Press(KeyCode.C);
            Engine.Wait(0.2f);
            Assert.Equal(-3f, StandCar().FrontLeftWheelCollider.camber);
            Assert.Equal(-3f, SavesManager.GetFloat("Falcon_front_camber", 0f));
        }

        [Fact]
        public void RpmConvertsToSpeedUnitsTruncated()
        {
            // 5252 maps to 210, and half of it, 2626, maps to half the speed, 105; the 7000 case
            // pins the result as a whole number with the fraction dropped.
            Assert.Equal(210, CarManager.convertRpmToSpeed(5252f));
            Assert.Equal(105, CarManager.convertRpmToSpeed(2626f));
            Assert.Equal(279, CarManager.convertRpmToSpeed(7000f));
        }

        [Fact]
        public void ChassisSpringsKeepTheirForceOnTheNextStandCar()
        {
            // The spring force seen on the first stand car must be the same after browsing away
            // and back, and the new stand car's rear damper must read 2000.
            OpenGarage(0);
            Assert.Equal(40000f, StandCar().FrontLeftWheelCollider.suspensionSpringForce);
            Press(KeyCode.RightArrow);
            Press(KeyCode.LeftArrow);
            Assert.Equal(40000f, StandCar().FrontLeftWheelCollider.suspensionSpringForce);
            Assert.Equal(2000f, StandCar().RearRightWheelCollider.suspensionSpringDamper);
        }

        [Fact]
        public void HandbrakeOnTheDynoStartsATestDriveOnTheTrainingTrack()
        {
            OpenGarage(2);
            // Space, the handbrake, switches at once to the TrackLoader scene; after 2.5 s the
            // active scene must be the training track's build index.
            Press(KeyCode.Space);
            Assert.Equal("TrackLoader", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Engine.Wait(2.5f);
            Assert.Equal(Host.Tracks.Training.levelBuildIndex, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
        }
    }
}
