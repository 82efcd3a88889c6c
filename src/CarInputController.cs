/*
 * Routes car and menu input queries through one static facade, so callers never read devices
 * directly. Each method reads either the optional steering wheel controller or the shared
 * PlayerInputActions singleton. Analog steering, the left-stick axes, the outer hand brake and the
 * outer brake use the wheel only when wheelIsEnabled is set. Most button queries instead take the
 * wheel's flag whenever it is true and otherwise fall back to the action set, so either source can
 * trigger them. Some stick axes get a fixed dead zone. The nested class repeats the driving
 * queries against CarInputActions, sharing the same static wheel reference, flag and dead zone.
 */
using UnityEngine;
using UnityEngine.UI;
using InControl;

public class CarInputController : MonoBehaviour
{
    public static bool keyboardIsEnabled = true;
    public static bool gamePadIsEnabled = false;
    /// <summary>
    /// Read by the axis, hand brake and outer brake queries: when true and a wheel controller
    /// exists, those return the wheel's values instead of the action set's.
    /// </summary>
    public static bool wheelIsEnabled = false;

    /// <summary>
    /// The dead-zoned queries report any absolute value at or below 0.4 as 0, and pass larger
    /// values through unscaled. For example, 0.3 gives 0, 0.41 gives 0.41 and -0.7 gives -0.7, so
    /// the output jumps from 0 straight to about 0.4.
    /// </summary>
    private static float stickDeadZone = 0.4f;

    /// <summary>
    /// Shared static handle to the wheel. While it is null, every query skips the wheel branch and
    /// reads the action sets, and the wheel forwarding calls do nothing.
    /// </summary>
    public static SteeringWheelController steeringWheelController;

    /// <summary>
    /// Set by manualShiftGear: 1 to 6 from the number keys, -1 from key 7, or the wheel's
    /// CurrentGear when no key was pressed.
    /// </summary>
    public static int currentManualGear = 1;

    void Start()
    {
    }

    void Update()
    {
    }

    public static bool manualShiftGear()
    {
        bool isShifted = false;

        // GetKeyDown is true only during the frame the key went down, so a held key shifts once.
        // The checks are not exclusive: if keys 2 and 5 go down in the same frame, both branches
        // run and the gear ends at 5. Key 7 is checked last, so it wins over any other key.
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            isShifted = true;
            currentManualGear = 1;
        }
        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            isShifted = true;
            currentManualGear = 2;
        }
        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            isShifted = true;
            currentManualGear = 3;
        }
        if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            isShifted = true;
            currentManualGear = 4;
        }
        if (Input.GetKeyDown(KeyCode.Alpha5))
        {
            isShifted = true;
            currentManualGear = 5;
        }
        if (Input.GetKeyDown(KeyCode.Alpha6))
        {
            isShifted = true;
            currentManualGear = 6;
        }

        if (Input.GetKeyDown(KeyCode.Alpha7))
        {
            isShifted = true;
            currentManualGear = -1;
        }

        // The wheel is consulted only when no key shifted this frame, so the keyboard takes
        // priority. In that case currentManualGear is overwritten with the wheel's CurrentGear on
        // every call, even when ManualGearSwitched is false and the method returns false.
        if (steeringWheelController != null && !isShifted)
        {
            currentManualGear = steeringWheelController.CurrentGear;
            isShifted = steeringWheelController.ManualGearSwitched;
        }

        return isShifted;
    }

    #region Input Actions

    //====================================================
    public static void updateCounterSteerValues(float counterSteerValue, float maxSteerAngle)
    {
        // Forwarded to the wheel controller only; with no wheel the values are dropped.
        if (steeringWheelController != null)
        {
            steeringWheelController.updateCounterSteerValues(counterSteerValue, maxSteerAngle);
        }
    }

    //=====================================================
    public static void resetWheel()
    {
        if (steeringWheelController != null)
        {
            steeringWheelController.resetWheel();
        }
    }

    //=====================================================
    public static float carSteeringHorizontalAxis()
    {
        // A wheel object alone is not enough; wheelIsEnabled must also be set. Otherwise the
        // CarSteeringHorizontal axis (arrows, A/D, D-pad, left stick) is returned raw, without the
        // dead zone.
        if (steeringWheelController != null && wheelIsEnabled)
        {
            return steeringWheelController.SteeringInput;
        }
        else
        {
            return PlayerInputActions.Instance().CarSteeringHorizontal.Value;
        }
    }

    //=====================================================
    public static float getLeftStickHorizontalAxis()
    {

        // The wheel's HorizontalInput is returned as is. Only the action-set branch applies the
        // dead zone, so a Horizontal value of 0.35 returns 0.
        if (steeringWheelController != null && wheelIsEnabled)
        {
            return steeringWheelController.HorizontalInput;
        }
        else
        {
            if (Mathf.Abs(PlayerInputActions.Instance().Horizontal.Value) > stickDeadZone)
            {
                return PlayerInputActions.Instance().Horizontal.Value;
            }
            else
            {
                return 0;
            }
        }
    }

    //=====================================
    public static float getHorizontaltDecalMovement()
    {
        // Decal movement has no wheel branch; it reads Horizontal_Decal (left stick or arrow keys)
        // through the same dead zone.
        if (Mathf.Abs(PlayerInputActions.Instance().Horizontal_Decal.Value) > stickDeadZone)
        {
            return PlayerInputActions.Instance().Horizontal_Decal.Value;
        }
        else
        {
            return 0;
        }
    }

    //=============================================
    public static float getVerticaltDecalMovement()
    {
        // Vertical_Decal is built with Decal_Up as its negative side and Decal_Down as its
        // positive side, so the sign is flipped to make up positive. Pushing the stick fully up
        // reads -1 and returns 1.
        if (Mathf.Abs(PlayerInputActions.Instance().Vertical_Decal.Value) > stickDeadZone)
        {
            return -PlayerInputActions.Instance().Vertical_Decal.Value;
        }
        else
        {
            return 0;
        }
    }

    //=====================================
    public static float getLeftStickVerticalAxis()
    {
        // The wheel's VerticalInput is returned without negation or dead zone, unlike the
        // action-set branch below.
        if (steeringWheelController != null && wheelIsEnabled)
        {
            return steeringWheelController.VerticalInput;
        }
        else
        {
            if (Mathf.Abs(PlayerInputActions.Instance().Vertical.Value) > stickDeadZone)
            {
                // Negated for the same reason as the decal axis: Vertical is built from Up
                // (negative) and Down (positive), so holding Up reads -1 and returns 1.
                return -PlayerInputActions.Instance().Vertical.Value;
            }
            else
            {
                return 0;
            }
        }
    }

    //====================================
    public static float getRightStickHorizontalAxis()
    {
        // The right-stick queries return raw axis values in -1..1, with no dead zone and no wheel
        // branch.
        return PlayerInputActions.Instance().Horizontal_Rotate.Value;
    }

    //============================================
    public static float getRightStickVerticalAxis()
    {
        return PlayerInputActions.Instance().Vertical_Rotate.Value;
    }

    //==========================================
    public static float getRightStickHorizontalOrbitAxis()
    {
        // The orbit axes have only right-stick bindings, so they stay 0 on keyboard alone. The
        // rotate axes, by contrast, also take A/D and W/S.
        return PlayerInputActions.Instance().Horizontal_Orbit.Value;
    }

    //==========================================
    public static float getRightStickVerticalOrbitAxis()
    {
        return PlayerInputActions.Instance().Vertical_Orbit.Value;
    }

    //=====================================
    public static bool chooseButtonWasReleased()
    {
        // Release queries have no wheel branch and read only the action set.
        return PlayerInputActions.Instance().Choose.WasReleased;
    }

    //=====================================
    public static bool cancelButtonWasReleased()
    {
        return PlayerInputActions.Instance().Cancel.WasReleased;
    }

    //=====================================
    public static bool chooseButtonWasPresed()
    {
        // The wheel flag is returned only when it is true; otherwise the action set decides. The
        // result is therefore true if either the wheel or a bound key or button reported the
        // press. This check does not require wheelIsEnabled.
        if (steeringWheelController != null && steeringWheelController.ChooseButtonWasPressed)
        {
            return steeringWheelController.ChooseButtonWasPressed;
        }
        else
        {
            return PlayerInputActions.Instance().Choose.WasPressed;
        }
    }

    //==========================================
    public static bool chooseButtonIsPressing()
    {
        // Same either-source pattern as the press query, but using the held state: true for every
        // frame the button is down on either source.
        if (steeringWheelController != null && steeringWheelController.ChooseButtonIsPressing)
        {
            return steeringWheelController.ChooseButtonIsPressing;
        }
        else
        {
            return PlayerInputActions.Instance().Choose.IsPressed;
        }
    }

    //=====================================
    public static bool cancelButtonWasPresed()
    {
        // Either source counts here: the wheel's BackButtonWasPressed or the Cancel action. Escape
        // is bound to both Cancel and PauseGame, so one Escape press makes both this and
        // pauseButtonWasPressed true.
        if (steeringWheelController != null && steeringWheelController.BackButtonWasPressed)
        {
            return steeringWheelController.BackButtonWasPressed;
        }
        else
        {
            return PlayerInputActions.Instance().Cancel.WasPressed;
        }
    }

    //======================================
    public static bool cameraChangeWasPressed()
    {
        if (steeringWheelController != null && steeringWheelController.CameraChangeWasPressed)
        {
            return steeringWheelController.CameraChangeWasPressed;
        }
        else
        {
            return PlayerInputActions.Instance().CameraChange.WasPressed;
        }
    }

    //=============================================
    public static bool cameraChangeIsPressing()
    {
        // Held and release states come from the action set only; a wheel camera press is seen only
        // by cameraChangeWasPressed.
        return PlayerInputActions.Instance().CameraChange.IsPressed;
    }
    //=================================
    public static bool cameraChangeWasReleased()
    {
        return PlayerInputActions.Instance().CameraChange.WasReleased;
    }

    //=========================================
    public static bool pauseButtonWasPressed()
    {
        if (steeringWheelController != null && steeringWheelController.PauseGameWasPressed)
        {
            return steeringWheelController.PauseGameWasPressed;
        }
        else
        {
            return PlayerInputActions.Instance().PauseGame.WasPressed;
        }
    }

    //============================================
    public static bool handBrakeIsPressing()
    {
        // With the wheel active, the analog HandBrakeInput counts as pressed only when its
        // magnitude exceeds 0.1: 0.05 gives false, 0.3 gives true.
        if (steeringWheelController != null && wheelIsEnabled)
        {
            if (Mathf.Abs(steeringWheelController.HandBrakeInput) > 0.1f)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return PlayerInputActions.Instance().HandBrake.IsPressed;
        }
    }

    //=========================================
    public static bool handBrakeIsPressed()
    {
        // Unlike handBrakeIsPressing, this is true only on the frame the hand brake went down, and
        // it ignores the wheel.
        return PlayerInputActions.Instance().HandBrake.WasPressed;
    }

    //=================================================
    public static float gasInput()
    {
        // The wheel's gas is used whenever it is nonzero, without checking wheelIsEnabled. At
        // exactly 0, the Gas action (W, Up arrow or right trigger) is read instead.
        if (steeringWheelController != null && steeringWheelController.GasInput != 0)
        {
            return steeringWheelController.GasInput;
        }
        else
        {
            return PlayerInputActions.Instance().Gas.Value;
        }
        
    }

    //===================================================
    public static float breakInput()
    {
        // Unlike gas, the brake goes to the wheel only when wheelIsEnabled is set. In that case
        // the wheel value is returned even when it is 0.
        if (steeringWheelController != null && wheelIsEnabled)
        {
            return steeringWheelController.BrakeInput;
        }
        else
        {
            return PlayerInputActions.Instance().Break.Value;
        }
    }

    //=====================================
    public static bool gearUpWasPressed()
    {
        if (steeringWheelController != null && steeringWheelController.GearDownWasPressed)
        {
            return steeringWheelController.GearDownWasPressed;
        }
        else
        {
            return PlayerInputActions.Instance().GearUp.WasPressed;
        }
    }

    //=================================
    public static bool gearDownWasPressed()
    {
        if (steeringWheelController != null && steeringWheelController.GearUpWasPressed)
        {
            return steeringWheelController.GearUpWasPressed;
        }
        else
        {
            return PlayerInputActions.Instance().GearDown.WasPressed;
        }
    }

    //===================================
    public static bool leftBumperIsPressing()
    {
        // V and B drive the bumpers from the keyboard. B is also bound to lookBack, so pressing it
        // makes both true.
        return PlayerInputActions.Instance().LeftBumper.IsPressed;
    }

    //===================================
    public static bool rightBumperIsPressing()
    {
        return PlayerInputActions.Instance().RightBumper.IsPressed;
    }

    //=======================================
    public static bool leftBumperWasPressed()
    {
        return PlayerInputActions.Instance().LeftBumper.WasPressed;
    }

    //=======================================
    public static bool rightBumperWasPressed()
    {
        return PlayerInputActions.Instance().RightBumper.WasPressed;
    }

    //==========================================
    public static bool leftTriggerIsPressed()
    {
        // The keyboard triggers are N and M, the same keys as GearUp and GearDown. The gamepad
        // triggers are also bound to Break and Gas.
        return PlayerInputActions.Instance().LeftTrigger.IsPressed;
    }

    //=========================================
    public static bool rightTriggerIsPressed()
    {
        return PlayerInputActions.Instance().RightTrigger.IsPressed;
    }

    //=======================================
    public static bool leftTriggerWasPressed()
    {
        return PlayerInputActions.Instance().LeftTrigger.WasPressed;
    }

    //=================================
    public static bool rightTriggerWasPressed()
    {
        return PlayerInputActions.Instance().RightTrigger.WasPressed;
    }

    //===========================================
    public static bool flipXwasPressed()
    {
        // flipX is bound to both D-pad left and right, so either direction fires it.
        return PlayerInputActions.Instance().flipX.WasPressed;
    }

    //===========================================
    public static bool flipYwasPressed()
    {
        return PlayerInputActions.Instance().flipY.WasPressed;
    }

    //=======================================
    public static bool AnyKeyPressedOnKeyBoard()
    {
        // Covers only W, A, S, D, the arrow keys, Return and Escape; other keys leave it false.
        return PlayerInputActions.Instance().anyKeyboardKey.WasPressed;
    }

    //=================================================================
    public static bool anyGamePadInputWasPressed()
    {
        return PlayerInputActions.Instance().anyGamePadKey.WasPressed;
    }

    //=====================================
    public static bool anyGamepadAxisWasMoved()
    {
        // The axis value is anyGamePadAxisRight minus anyGamePadAxisLeft, each fed by all four
        // directions of its stick. For example, the right stick pushed to 0.6 with the left idle
        // gives 0.6, which is above 0.4, so the result is true.
        return Mathf.Abs(PlayerInputActions.Instance().anyGamePadAxisAction.Value) > stickDeadZone;
    }

    //=======================================
    public static bool lookBackIsPressing()
    {
        return PlayerInputActions.Instance().lookBack.IsPressed;
    }

    //=====================================
    public static bool mirroringWasPressed()
    {
        return PlayerInputActions.Instance().mirroring.WasPressed;
    }

    //====================================
    public static void updateWheelSettings()
    {
        // Forwarding only: like resetWheel and updateCounterSteerValues, it does nothing while no
        // wheel controller is set.
        if (steeringWheelController != null)
        {
            steeringWheelController.updateSteeringWheelSettings();
        }
    }
    #endregion

    /// <summary>
    /// Mirrors the driving queries above but reads CarInputActions instead of PlayerInputActions.
    /// As a nested class, it shares the outer static wheel reference, wheelIsEnabled and the dead
    /// zone.
    /// </summary>
    public class CarActionsInputController //Methods to pass on other scripts
    {
        //=====================================
        public static float carSteeringHorizontalAxis()
        {
            if (steeringWheelController != null && wheelIsEnabled)
            {
                return steeringWheelController.SteeringInput;
            }
            else
            {
                // Raw steering value, without the dead zone that getLeftStickHorizontalAxis
                // applies to the same action.
                return CarInputActions.Instance().steering_Action.Value;
            }
        }
        //========================================
        public static float getLeftStickHorizontalAxis()
        {
            if (steeringWheelController != null && wheelIsEnabled)
            {
                return steeringWheelController.HorizontalInput;
            }
            else
            {
                //Regular Joystick
                if (Mathf.Abs(CarInputActions.Instance().steering_Action.Value) > stickDeadZone)
                {
                    return CarInputActions.Instance().steering_Action.Value;
                }
                else
                {
                    return 0;
                }
            }
        }

        //======================================
        public static bool cameraChangeWasPressed()
        {
            if (steeringWheelController != null && steeringWheelController.CameraChangeWasPressed)
            {
                return steeringWheelController.CameraChangeWasPressed;
            }
            else
            {
                return CarInputActions.Instance().Camera_Action.WasPressed;
            }
        }

        //======================================
        public static bool handBrakeIsPressing()
        {

            // Unlike the outer version, the wheel is checked without wheelIsEnabled. Its hand
            // brake counts whenever its magnitude is above 0.1; otherwise the action's held state
            // decides.
            if (steeringWheelController != null && Mathf.Abs(steeringWheelController.HandBrakeInput) > 0.1f)
            {
                return true;
            }
            else
            {
                return CarInputActions.Instance().HandBrake_Action.IsPressed;
            }
        }

        //============================================
        public static float gasInput()
        {
            if (steeringWheelController != null && steeringWheelController.GasInput != 0)
            {
                return steeringWheelController.GasInput;
            }
            else
            {
                return CarInputActions.Instance().Gas_Action.Value;
            }

        }

        //========================================================
        public static float breakInput()
        {
            // Here the brake follows the gas pattern rather than the outer breakInput: the wheel's
            // value wins whenever it is nonzero, regardless of wheelIsEnabled.
            if (steeringWheelController != null && steeringWheelController.BrakeInput != 0)
            {
                return steeringWheelController.BrakeInput;
            }
            else
            {
                return CarInputActions.Instance().Break_Action.Value;
            }

        }

        //=========================================
        public static bool gearUpWasPressed()
        {
            if (steeringWheelController != null && steeringWheelController.GearDownWasPressed)
            {
                return steeringWheelController.GearDownWasPressed;
            }
            else
            {
                return CarInputActions.Instance().GearUp_Action.WasPressed;
            }
        }

        //=============================
        public static bool gearDownWasPressed()
        {
            if (steeringWheelController != null && steeringWheelController.GearUpWasPressed)
            {
                return steeringWheelController.GearUpWasPressed;
            }
            else
            {
                return CarInputActions.Instance().GearDown_Action.WasPressed;
            }
        }

        //===================================
        public static bool lookBackIsPressing()
        {

            // Either source counts: true when the wheel reports look-back held or when the
            // LookBack action is held.
            if (steeringWheelController != null && steeringWheelController.LookBackIsPressed)
            {
                return steeringWheelController.LookBackIsPressed;
            }
            else
            {
                return CarInputActions.Instance().LookBack_Action.IsPressed;
            }
        }


    }
}
