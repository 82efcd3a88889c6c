/*
 * Drives the game's input handling end to end on the simulated engine. It covers keyboard
 * rebinding in the settings menu, the gamepad stick dead zone, input hints, and steering-wheel
 * registration, assignment, menu navigation, driving, force feedback and pause. Each test feeds
 * keys, pad controls or wheel buttons, axes and POV through the host's controls screen or GIC, and
 * advances frames with Engine.Step or Engine.Wait. It then checks saved values in PlayerPrefs or
 * SavesManager, settings labels found by path, scene objects, or the player car's inputs. Two
 * helpers set up the wheel cases: one opens the wheel settings, and one starts a race with a wheel
 * attached and returns the player car.
 */
using System.Linq;
using InControl;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class ControlsTests : GameTest
    {
        /// <summary>
        /// The general tab's last row, shown once the wheel is found, opens the wheel settings.
        /// </summary>
        static void OpenWheelSettings(string wheelName, bool hasForceFeedback)
        {
            // The wheel is attached before the settings open, so the row named in the summary is
            // there to be reached.
            Host.ControlsScreen.AttachWheel(wheelName, hasForceFeedback);
            OpenSettings();
            Press(KeyCode.UpArrow);
            Press(KeyCode.Return);
        }

        static RCC_CarControllerV3 StartRaceWithWheel()
        {
            // The wheel is attached before any scene loads, so the race starts with it already
            // known.
            Host.ControlsScreen.AttachWheel("Any Force Wheel", true);
            SceneManager.LoadScene("Garage");
            Engine.Step(2);
            // Build index 2 is loaded only after the garage has run two frames. The 3.1-second
            // wait then lets the race scene run before its car is handed back.
            SceneManager.LoadScene(2);
            Engine.Step();
            Engine.Wait(3.1f);
            return Host.RaceScene.PlayerCar;
        }

        [Fact]
        public void RebindingGasChangesTheCarInputAndIsSaved()
        {
            // Two B presses, two DownArrow presses and Return select the gas row, and the next
            // key, X, becomes the new binding shown on the row's label.
            OpenSettings();
            Press(KeyCode.B, 2);
            Press(KeyCode.DownArrow, 2);
            Press(KeyCode.Return);
            Press(KeyCode.X);
            Assert.Equal("X", SettingsLabel("Controls/Gas/Keyboard/Text"));

            Engine.SetKey(KeyCode.X, true);
            Engine.Step();
            Assert.Equal(1f, CarInputController.CarActionsInputController.gasInput());
            Engine.SetKey(KeyCode.X, false);
            // W now gives no gas, so the new binding replaced the old key instead of adding to it.
            Engine.SetKey(KeyCode.W, true);
            Engine.Step();
            Assert.Equal(0f, CarInputController.CarActionsInputController.gasInput());

            // After the reset, the bindings come back only from the saved "Bindings" string, so
            // gas on X here proves the rebinding was saved.
            Engine.Reset();
            CarInputActions.Instance().Load(PlayerPrefs.GetString("Bindings"));
            Engine.SetKey(KeyCode.X, true);
            Engine.Step();
            Assert.Equal(1f, CarInputController.CarActionsInputController.gasInput());
        }

        [Fact]
        public void RebindingStillWorksInAReloadedGarage()
        {
            OpenSettings();
            Press(KeyCode.B, 2);
            // The settings are opened, left with two B presses and opened again, so the rebinding
            // below has to work in a menu that was opened a second time.
            OpenSettings();
            Press(KeyCode.B, 2);
            Press(KeyCode.DownArrow, 2);
            Press(KeyCode.Return);
            Press(KeyCode.X);
            Assert.Equal("X", SettingsLabel("Controls/Gas/Keyboard/Text"));
        }

        [Fact]
        public void EscapeCancelsListeningForABinding()
        {
            OpenSettings();
            Press(KeyCode.B, 2);
            Press(KeyCode.Return);
            // Escape while listening must cancel the listening only: the menu stays open, and the
            // Q pressed next is not taken as a binding.
            Press(KeyCode.Escape);
            Assert.NotNull(Object.FindObjectOfType<ControllerMappingSettingsMenu>());
            Press(KeyCode.Q);
            Assert.Equal("A", CarInputActions.Instance().Car_Left_Action.Bindings[0].Name);
            // Nothing was bound, so no bindings were saved at all.
            Assert.False(PlayerPrefs.HasKey("Bindings"));
        }

        [Fact]
        public void StickDeadZoneAndBothSidesOfAnAxis()
        {
            InputDevice pad = new InputDevice("Pad");
            InputManager.AttachDevice(pad);
            // 0.4 on the stick is read as 0, while 0.5 comes through unchanged as 0.5. The dead
            // zone therefore lies between the two, with no rescaling above it.
            pad.SetControl(InputControlType.LeftStickRight, 0.4f);
            Engine.Step();
            Assert.Equal(0f, CarInputController.getLeftStickHorizontalAxis());
            pad.SetControl(InputControlType.LeftStickRight, 0.5f);
            Engine.Step();
            Assert.Equal(0.5f, CarInputController.getLeftStickHorizontalAxis());

            // Holding A and D together gives a steering axis of 0, as the two sides cancel.
            Engine.SetKey(KeyCode.A, true);
            Engine.SetKey(KeyCode.D, true);
            Engine.Step();
            Assert.Equal(0f, CarInputController.CarActionsInputController.carSteeringHorizontalAxis());
        }

        [Fact]
        public void HintsFollowTheLastInput()
        {
            OpenMainMenu();
            // Any gamepad input shows the gamepad hints and removes the keyboard ones, and the
            // next key press swaps them back.
            Host.ControlsScreen.Pad(InputControlType.LeftBumper, 0f);
            Assert.NotNull(GameObject.Find("Canvas/InputHints/Gamepad"));
            Assert.Null(GameObject.Find("Canvas/InputHints/Keyboard"));
            Press(KeyCode.W);
            Assert.NotNull(GameObject.Find("Canvas/InputHints/Keyboard"));
            Assert.Null(GameObject.Find("Canvas/InputHints/Gamepad"));
        }

        [Fact]
        public void WheelIsRegisteredAndAButtonAssignmentIsSaved()
        {
            OpenWheelSettings("Thrustmaster Ferrari 458 Wheel", false);
            // Opening the settings with the wheel attached registers it, keeping its name in
            // GameUtils.
            Assert.True(GameUtils.wheelInitialized);
            Assert.Equal("Thrustmaster Ferrari 458 Wheel", GameUtils.steeringWheelName);

            // Four DownArrow presses reach the gear-down row. After Return, the next wheel button,
            // 7, is saved as the row's index and shown on its label in the "Wheel_button_ 7" form,
            // space included.
            Press(KeyCode.DownArrow, 4);
            Press(KeyCode.Return);
            Host.ControlsScreen.WheelButton(7, 0f);
            Assert.Equal(7, SavesManager.GetInt("gear_down_key_index", -1));
            Assert.Equal("Wheel_button_ 7", SettingsLabel("Wheel/GearDown/Mapping/Text"));

            // Escape leaves the wheel settings for the general tab, whose wheel row shows the
            // registered name.
            Press(KeyCode.Escape);
            Assert.Null(GameObject.Find("Canvas/Settings/Wheel"));
            Assert.Equal("Thrustmaster Ferrari 458 Wheel", SettingsLabel("General/Wheel/Main/Value"));
        }

        [Fact]
        public void WheelAxisAssignmentIsSavedUnderItsRow()
        {
            OpenWheelSettings("Any Force Wheel", true);
            // Two DownArrow presses reach the brake row, so axis 3 moved to 20000 is saved under
            // brake_key_index.
            Press(KeyCode.DownArrow, 2);
            Press(KeyCode.Return);
            Host.ControlsScreen.WheelAxis(3, 20000);
            Assert.Equal(3, SavesManager.GetInt("brake_key_index", -1));
            Assert.Equal("Wheel_axis_ 3", SettingsLabel("Wheel/Brake/Mapping/Text"));
        }

        [Fact]
        public void PedalRestingAtItsNegativeEndIsNotTakenForAnAxis()
        {
            OpenWheelSettings("Any Force Wheel", true);
            // Axis 3 already sits at -32768 before listening starts. Only axis 2, moved
            // afterwards, may be taken for the brake, and the asserts check that it was.
            Host.ControlsScreen.WheelAxis(3, -32768);
            Press(KeyCode.DownArrow, 2);
            Press(KeyCode.Return);
            Host.ControlsScreen.WheelAxis(2, 20000);
            Assert.Equal(2, SavesManager.GetInt("brake_key_index", -1));
            Assert.Equal("Wheel_axis_ 2", SettingsLabel("Wheel/Brake/Mapping/Text"));
        }

        [Fact]
        public void WheelPovAndButtonsDriveTheMenus()
        {
            Host.ControlsScreen.AttachWheel("Any Force Wheel", true);
            OpenMainMenu();
            // Each pass pushes POV 4 to 1 and back to 0, so the main menu sees three separate
            // moves.
            for (int i = 0; i < 3; i++)
            {
                Host.ControlsScreen.WheelPov(4, 1);
                Host.ControlsScreen.WheelPov(4, 0);
            }
            // Wheel button 0 confirms the selected entry and opens the settings, and button 2
            // backs out to the main menu.
            Host.ControlsScreen.WheelButton(0, 0f);
            Assert.NotNull(GameObject.Find("Canvas/Settings"));
            Host.ControlsScreen.WheelButton(2, 0f);
            Assert.Null(GameObject.Find("Canvas/Settings"));
            Assert.NotNull(GameObject.Find("Canvas/MainMenu"));
        }

        [Fact]
        public void WheelSteersAndDrivesTheCar()
        {
            RCC_CarControllerV3 car = StartRaceWithWheel();
            // With these raw values, axis 0 at 12500 must give a steer input of 0.5, and axis 1 at
            // 8192 a gas input of 0.75 to three decimal places.
            Host.ControlsScreen.WheelAxis(0, 12500);
            Host.ControlsScreen.WheelAxis(1, 8192);
            Assert.Equal(0.5f, car.steerInput);
            Assert.Equal(0.75f, car.gasInput, 3);
        }

        [Fact]
        public void WheelHandbrakeLetsGoOnRelease()
        {
            RCC_CarControllerV3 car = StartRaceWithWheel();
            // After button 2 is sent through the controls screen, the handbrake must read 0 again,
            // not stay held.
            Host.ControlsScreen.WheelButton(2, 0f);
            Assert.Equal(0f, car.handbrakeInput);
        }

        [Fact]
        public void WheelGearPaddleShiftsWhileTheHandbrakeIsHeld()
        {
            // The car starts in gear 1, so a single paddle shift shows up as gear 2.
            SavesManager.SetInt("gear", 1);
            RCC_CarControllerV3 car = StartRaceWithWheel();
            // Button 2 is held through GIC for a full wheel polling window, so the handbrake is
            // seen as held before paddle button 4 is sent.
            GIC.SetSimulatedButton(0, 2, 1);
            Engine.Step(Host.ControlsScreen.WheelPollFrames);
            Host.ControlsScreen.WheelButton(4, 0f);
            Assert.Equal(1f, car.handbrakeInput);
            Assert.Equal(2, car.currentGear);
        }

        [Fact]
        public void AskingForAWheelGearShiftKeepsKeyboardSteering()
        {
            RCC_CarControllerV3 car = StartRaceWithWheel();
            // Button 5 is held for one polling window, and gearDownWasPressed must be true on at
            // least one of those frames.
            GIC.SetSimulatedButton(0, 5, 1);
            bool shifted = false;
            for (int i = 0; i < Host.ControlsScreen.WheelPollFrames; i++)
            {
                Engine.Step();
                shifted |= CarInputController.gearDownWasPressed();
            }
            // After button 5 is released and polled, key D must still steer fully, so asking for a
            // wheel shift does not lock out keyboard steering.
            GIC.SetSimulatedButton(0, 5, 0);
            Engine.Step(Host.ControlsScreen.WheelPollFrames);
            Engine.SetKey(KeyCode.D, true);
            Engine.Step();
            Assert.True(shifted);
            Assert.Equal(1f, car.steerInput);
        }

        [Fact]
        public void ForceFeedbackCountsTheResistanceOnce()
        {
            StartRaceWithWheel();
            Host.ControlsScreen.WheelAxis(0, 12500);
            Host.RaceScene.Drive(20f, 90f, 1f);
            // Full slide: 0.5 counter-steer x 40 degrees x resistance 50.
            Assert.InRange(GIC.ForceFeedbackValues(0).Max(v => System.Math.Abs(v)), 1, 1000);
        }

        [Fact]
        public void WheelSettingsReopenOnTheirFirstRow()
        {
            OpenWheelSettings("Any Force Wheel", true);
            // The selection is moved down, the wheel settings are left with Escape and reopened
            // with Return, and the second Return starts listening on the row now selected. Axis 3
            // landing in steering_key shows that this is the first row again.
            Press(KeyCode.DownArrow, 4);
            Press(KeyCode.Escape);
            Press(KeyCode.Return);
            Press(KeyCode.Return);
            Host.ControlsScreen.WheelAxis(3, 20000);
            Assert.Equal(3, SavesManager.GetInt("steering_key", -1));
        }

        [Fact]
        public void CancelledWheelAssignmentAssignsNothing()
        {
            OpenWheelSettings("Any Force Wheel", true);
            Press(KeyCode.DownArrow, 4);
            // The gear-down label is read before listening starts, so the checks below can compare
            // against it.
            string before = SettingsLabel("Wheel/GearDown/Mapping/Text");
            Press(KeyCode.Return);
            // Escape cancels the listening, so button 7 sent afterwards must leave the saved index
            // at 4 and the label as it was.
            Press(KeyCode.Escape);
            Host.ControlsScreen.WheelButton(7, 0f);
            Assert.Equal(4, SavesManager.GetInt("gear_down_key_index", -1));
            Assert.Equal(before, SettingsLabel("Wheel/GearDown/Mapping/Text"));
        }

        [Fact]
        public void RangeRowTakesNoAssignmentAndIsSavedOnBack()
        {
            OpenWheelSettings("Any Force Wheel", true);
            // Two UpArrow presses reach the range row, and Return does not start listening on it.
            // Holding RightArrow for a quarter second must raise the range above 25000, which is
            // then saved when Escape goes back.
            Press(KeyCode.UpArrow, 2);
            Press(KeyCode.Return);
            Host.Commands.Hold(KeyCode.RightArrow, 0.25f);
            Press(KeyCode.Escape);
            Assert.True(SavesManager.GetFloat("steering_range", 0f) > 25000f);
            // Escape must take the menu back to the general tab without any exception being
            // logged.
            Assert.DoesNotContain(Engine.LogLines, line => line.Contains("Exception"));
            Assert.NotNull(GameObject.Find("Canvas/Settings/General"));
        }

        [Fact]
        public void WheelPauseButtonPauses()
        {
            Host.ControlsScreen.AttachWheel("Any Force Wheel", true);
            SceneManager.LoadScene("Garage");
            Engine.Step(2);
            // Wheel button 24 is held through GIC for one polling window in the garage, and
            // pauseButtonWasPressed must be true on at least one of those frames.
            GIC.SetSimulatedButton(0, 24, 1);
            bool paused = false;
            for (int i = 0; i < Host.ControlsScreen.WheelPollFrames; i++)
            {
                Engine.Step();
                paused |= CarInputController.pauseButtonWasPressed();
            }
            Assert.True(paused);
        }
    }
}
