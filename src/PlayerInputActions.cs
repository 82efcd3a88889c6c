/*
 * Defines the single InControl action set that CarInputController reads: one lazily created
 * instance holds named actions, pairs them into one-axis actions, and gives each its default
 * keyboard and gamepad bindings. The constructor creates all actions first, then the axes that
 * combine them, and adds bindings last. Many keys and buttons are bound to several actions at
 * once, so one press can raise, for example, both a steering direction and a decal or rotate
 * direction.
 */
using UnityEngine;
using InControl;

public class PlayerInputActions : PlayerActionSet
{
    /// <summary>
    /// Backing field for the lazy singleton; stays null until the first Instance call.
    /// </summary>
    private static PlayerInputActions playerInputActions;

    /// <summary>
    /// Builds the set on first use, so the first input query pays the construction and binding
    /// cost. Later calls return the same object, so every caller shares one binding state.
    /// </summary>
    public static PlayerInputActions Instance()
    {
        if (playerInputActions == null)
        {
            playerInputActions = new PlayerInputActions();
        }

        return playerInputActions;
    }

    /// <summary>
    /// Directional pairs like these serve as the negative and positive sides of the one-axis
    /// actions built in the constructor.
    /// </summary>
    public PlayerAction Left;
    public PlayerAction Right;

    public PlayerAction Decal_Left;
    public PlayerAction Decal_Right;
    public PlayerAction Decal_Up;
    public PlayerAction Decal_Down;

    public PlayerAction Car_Left;
    public PlayerAction Car_Right;

    public PlayerAction Left_Rotate;
    public PlayerAction Right_Rotate;
    public PlayerAction Left_Orbit;
    public PlayerAction Right_Orbit;
    public PlayerAction Up;
    public PlayerAction Down;
    public PlayerAction Up_Rotate;
    public PlayerAction Down_Rotate;
    public PlayerAction Up_Orbit;
    public PlayerAction Down_Orbit;
    /// <summary>
    /// Gas and Break take fractional values when driven by a trigger and 1 when a key is held.
    /// </summary>
    public PlayerAction Gas;
    public PlayerAction Break;
    public PlayerAction HandBrake;

    public PlayerAction GearUp;
    public PlayerAction GearDown;

    public PlayerAction LeftBumper;
    public PlayerAction RightBumper;
    public PlayerAction LeftTrigger;
    public PlayerAction RightTrigger;

    public PlayerAction flipX;
    public PlayerAction flipY;

    public PlayerAction Choose;
    public PlayerAction Cancel;

    public PlayerAction PauseGame;

    public PlayerAction CameraChange;

    /// <summary>
    /// Each one-axis action reads its positive side minus its negative side, in -1..1. With the
    /// (Up, Down) order used in the constructor, Up reads negative.
    /// </summary>
    public PlayerOneAxisAction Horizontal;
    public PlayerOneAxisAction Horizontal_Decal;
    public PlayerOneAxisAction Vertical_Decal;

    public PlayerOneAxisAction CarSteeringHorizontal;
    public PlayerOneAxisAction Vertical;
    public PlayerOneAxisAction Horizontal_Rotate;
    public PlayerOneAxisAction Vertical_Rotate;
    public PlayerOneAxisAction Horizontal_Orbit;
    public PlayerOneAxisAction Vertical_Orbit;

    /// <summary>
    /// Aggregate actions for detecting whether any keyboard or gamepad input happened.
    /// anyGamePadAxisAction combines the left-stick and right-stick aggregates into one axis.
    /// </summary>
    public PlayerAction anyKeyboardKey;
    public PlayerAction anyGamePadKey;
    public PlayerOneAxisAction anyGamePadAxisAction;
    public PlayerAction anyGamePadAxisLeft;
    public PlayerAction anyGamePadAxisRight;

    public PlayerAction lookBack;
    public PlayerAction mirroring;


    /// <summary>
    /// CreateOneAxisPlayerAction takes the action objects themselves, so every action is created
    /// before the axis that references it, and bindings are attached only afterwards.
    /// </summary>
    public PlayerInputActions()
    {
        Left = CreatePlayerAction("Left");
        Right = CreatePlayerAction("Right");
        Decal_Left = CreatePlayerAction("Decal_Left");
        Decal_Right = CreatePlayerAction("Decal_Right");
        Decal_Up = CreatePlayerAction("Decal_Up");
        Decal_Down = CreatePlayerAction("Decal_Down");

        Car_Left = CreatePlayerAction("Car_Left");
        Car_Right = CreatePlayerAction("Car_Right");

        Left_Rotate = CreatePlayerAction("Left_Rotate");
        Right_Rotate = CreatePlayerAction("Right_Rotate");
        Left_Orbit = CreatePlayerAction("Left_Orbit");
        Right_Orbit = CreatePlayerAction("Right_Orbit");
        Up_Orbit = CreatePlayerAction("Up_Orbit");
        Down_Orbit = CreatePlayerAction("Down_Orbit");
        Up = CreatePlayerAction("Up");
        Down = CreatePlayerAction("Down");
        Up_Rotate = CreatePlayerAction("Up_Rotate");
        Down_Rotate = CreatePlayerAction("Down_Rotate");
        Gas = CreatePlayerAction("Gas");
        Break = CreatePlayerAction("Break");
        HandBrake = CreatePlayerAction("HandBrake");

        GearUp = CreatePlayerAction("GearUp");
        GearDown = CreatePlayerAction("GearDown");

        LeftBumper = CreatePlayerAction("LeftBumper");
        RightBumper = CreatePlayerAction("RightBumper");
        LeftTrigger = CreatePlayerAction("LeftTrigger");
        RightTrigger = CreatePlayerAction("RightTrigger");

        Choose = CreatePlayerAction("Choose");
        Cancel = CreatePlayerAction("Cancel");

        // The action's string name is Pause, not the field name PauseGame.
        PauseGame = CreatePlayerAction("Pause");

        CameraChange = CreatePlayerAction("CameraChange");

        flipX = CreatePlayerAction("flipX");
        flipY = CreatePlayerAction("flipY");

        anyKeyboardKey = CreatePlayerAction("AnyKeyboardKey");
        anyGamePadKey = CreatePlayerAction("AnyGamePadKey");
        anyGamePadAxisLeft = CreatePlayerAction("anyGamePadAxisLeft");
        anyGamePadAxisRight = CreatePlayerAction("anyGamePadAxisRight");

        lookBack = CreatePlayerAction("LookBack");
        mirroring = CreatePlayerAction("mirroring");

        // The first argument is the negative side and the second the positive side: Horizontal
        // reads -1 with Left held and 1 with Right held.
        anyGamePadAxisAction = CreateOneAxisPlayerAction(anyGamePadAxisLeft, anyGamePadAxisRight);
        Horizontal = CreateOneAxisPlayerAction(Left, Right);
        CarSteeringHorizontal = CreateOneAxisPlayerAction(Car_Left, Car_Right);
        Vertical = CreateOneAxisPlayerAction(Up, Down);
        Horizontal_Rotate = CreateOneAxisPlayerAction(Left_Rotate, Right_Rotate);
        Vertical_Rotate = CreateOneAxisPlayerAction(Up_Rotate, Down_Rotate);
        Horizontal_Orbit = CreateOneAxisPlayerAction(Left_Orbit, Right_Orbit);
        Vertical_Orbit = CreateOneAxisPlayerAction(Up_Orbit, Down_Orbit);

        Horizontal_Decal = CreateOneAxisPlayerAction(Decal_Left, Decal_Right);
        Vertical_Decal = CreateOneAxisPlayerAction(Decal_Up, Decal_Down);

        // Decal actions share the left stick and arrow keys with Left, Right, Up and Down, so
        // moving a decal also moves those axes.
        Decal_Left.AddDefaultBinding(InputControlType.LeftStickLeft);
        Decal_Left.AddDefaultBinding(Key.LeftArrow);

        Decal_Right.AddDefaultBinding(InputControlType.LeftStickRight);
        Decal_Right.AddDefaultBinding(Key.RightArrow);

        Decal_Up.AddDefaultBinding(InputControlType.LeftStickUp);
        Decal_Up.AddDefaultBinding(Key.UpArrow);

        Decal_Down.AddDefaultBinding(InputControlType.LeftStickDown);
        Decal_Down.AddDefaultBinding(Key.DownArrow);




        Left.AddDefaultBinding(Key.LeftArrow);
        Left.AddDefaultBinding(InputControlType.DPadLeft);
        Left.AddDefaultBinding(InputControlType.LeftStickLeft);

        Right.AddDefaultBinding(Key.RightArrow);
        Right.AddDefaultBinding(InputControlType.DPadRight);
        Right.AddDefaultBinding(InputControlType.LeftStickRight);

        // Car steering adds A and D to the arrow keys, D-pad and left stick. A and D also drive
        // Left_Rotate and Right_Rotate.
        Car_Left.AddDefaultBinding(Key.LeftArrow);
        Car_Left.AddDefaultBinding(Key.A);
        Car_Left.AddDefaultBinding(InputControlType.DPadLeft);
        Car_Left.AddDefaultBinding(InputControlType.LeftStickLeft);

        Car_Right.AddDefaultBinding(Key.RightArrow);
        Car_Right.AddDefaultBinding(Key.D);
        Car_Right.AddDefaultBinding(InputControlType.DPadRight);
        Car_Right.AddDefaultBinding(InputControlType.LeftStickRight);

        Up.AddDefaultBinding(Key.UpArrow);
        Up.AddDefaultBinding(InputControlType.DPadUp);
        Up.AddDefaultBinding(InputControlType.LeftStickUp);

        Down.AddDefaultBinding(Key.DownArrow);
        Down.AddDefaultBinding(InputControlType.DPadDown);
        Down.AddDefaultBinding(InputControlType.LeftStickDown);

        Left_Rotate.AddDefaultBinding(Key.A);
        Left_Rotate.AddDefaultBinding(InputControlType.RightStickLeft);

        Right_Rotate.AddDefaultBinding(Key.D);
        Right_Rotate.AddDefaultBinding(InputControlType.RightStickRight);

        // Orbit has gamepad bindings only.
        Left_Orbit.AddDefaultBinding(InputControlType.RightStickLeft);

        Right_Orbit.AddDefaultBinding(InputControlType.RightStickRight);

        Up_Orbit.AddDefaultBinding(InputControlType.RightStickUp);

        Down_Orbit.AddDefaultBinding(InputControlType.RightStickDown);

        Up_Rotate.AddDefaultBinding(Key.W);
        Up_Rotate.AddDefaultBinding(InputControlType.RightStickUp);

        Down_Rotate.AddDefaultBinding(Key.S);
        Down_Rotate.AddDefaultBinding(InputControlType.RightStickDown);

        // Action1 and Action2 are also bound to GearDown and GearUp, so pressing them for Choose
        // or Cancel also reports the gear actions.
        Choose.AddDefaultBinding(Key.Return);
        Choose.AddDefaultBinding(InputControlType.Action1);

        Cancel.AddDefaultBinding(Key.Escape);
        Cancel.AddDefaultBinding(InputControlType.Action2);

        // Escape is bound to both Cancel and PauseGame.
        PauseGame.AddDefaultBinding(Key.Escape);
        PauseGame.AddDefaultBinding(InputControlType.Start);
        PauseGame.AddDefaultBinding(InputControlType.Home);

        CameraChange.AddDefaultBinding(Key.C);
        CameraChange.AddDefaultBinding(InputControlType.Action4);

        HandBrake.AddDefaultBinding(Key.Space);
        HandBrake.AddDefaultBinding(InputControlType.Action3);

        // W also drives Up_Rotate, and the Up arrow also drives Up and Decal_Up, so accelerating
        // from the keyboard moves those axes too.
        Gas.AddDefaultBinding(Key.W);
        Gas.AddDefaultBinding(Key.UpArrow);
        Gas.AddDefaultBinding(InputControlType.RightTrigger);

        Break.AddDefaultBinding(Key.S);
        Break.AddDefaultBinding(Key.DownArrow);
        Break.AddDefaultBinding(InputControlType.LeftTrigger);

        // N and M are shared with LeftTrigger and RightTrigger.
        GearUp.AddDefaultBinding(Key.N);
        GearUp.AddDefaultBinding(InputControlType.Action2);

        GearDown.AddDefaultBinding(Key.M);
        GearDown.AddDefaultBinding(InputControlType.Action1);

        LeftBumper.AddDefaultBinding(Key.V);
        LeftBumper.AddDefaultBinding(InputControlType.LeftBumper);

        RightBumper.AddDefaultBinding(Key.B);
        RightBumper.AddDefaultBinding(InputControlType.RightBumper);

        LeftTrigger.AddDefaultBinding(Key.N);
        LeftTrigger.AddDefaultBinding(InputControlType.LeftTrigger);

        RightTrigger.AddDefaultBinding(Key.M);
        RightTrigger.AddDefaultBinding(InputControlType.RightTrigger);

        // Either D-pad direction on an axis fires the flip, so flipX also fires whenever Left or
        // Right is pressed on the D-pad.
        flipX.AddDefaultBinding(Key.X);
        flipX.AddDefaultBinding(InputControlType.DPadLeft);
        flipX.AddDefaultBinding(InputControlType.DPadRight);

        flipY.AddDefaultBinding(Key.Z);
        flipY.AddDefaultBinding(InputControlType.DPadUp);
        flipY.AddDefaultBinding(InputControlType.DPadDown);

        //any keyboard key
        anyKeyboardKey.AddDefaultBinding(Key.W);
        // The list is explicit, so only these ten keys count as any keyboard key; a key must be
        // added here to count.
        anyKeyboardKey.AddDefaultBinding(Key.A);
        anyKeyboardKey.AddDefaultBinding(Key.S);
        anyKeyboardKey.AddDefaultBinding(Key.D);

        anyKeyboardKey.AddDefaultBinding(Key.DownArrow);
        anyKeyboardKey.AddDefaultBinding(Key.UpArrow);
        anyKeyboardKey.AddDefaultBinding(Key.LeftArrow);
        anyKeyboardKey.AddDefaultBinding(Key.RightArrow);

        anyKeyboardKey.AddDefaultBinding(Key.Return);
        anyKeyboardKey.AddDefaultBinding(Key.Escape);

        //any gamepad key
        anyGamePadKey.AddDefaultBinding(InputControlType.Command);
        // Covers the face buttons, D-pad, bumpers, triggers and Command, but not stick movement,
        // which anyGamePadAxisAction handles.
        anyGamePadKey.AddDefaultBinding(InputControlType.Action4);
        anyGamePadKey.AddDefaultBinding(InputControlType.Action3);
        anyGamePadKey.AddDefaultBinding(InputControlType.Action2);

        anyGamePadKey.AddDefaultBinding(InputControlType.Action1);
        anyGamePadKey.AddDefaultBinding(InputControlType.DPadDown);
        anyGamePadKey.AddDefaultBinding(InputControlType.DPadRight);
        anyGamePadKey.AddDefaultBinding(InputControlType.DPadLeft);
        anyGamePadKey.AddDefaultBinding(InputControlType.DPadUp);
        anyGamePadKey.AddDefaultBinding(InputControlType.RightTrigger);
        anyGamePadKey.AddDefaultBinding(InputControlType.LeftTrigger);
        anyGamePadKey.AddDefaultBinding(InputControlType.RightBumper);
        anyGamePadKey.AddDefaultBinding(InputControlType.LeftBumper);

        //any gamepad axis
        anyGamePadAxisLeft.AddDefaultBinding(InputControlType.LeftStickLeft);
        // Each aggregate takes all four directions of its stick, so its value rises whichever way
        // the stick is pushed.
        anyGamePadAxisLeft.AddDefaultBinding(InputControlType.LeftStickRight);
        anyGamePadAxisLeft.AddDefaultBinding(InputControlType.LeftStickUp);
        anyGamePadAxisLeft.AddDefaultBinding(InputControlType.LeftStickDown);

        anyGamePadAxisRight.AddDefaultBinding(InputControlType.RightStickLeft);
        anyGamePadAxisRight.AddDefaultBinding(InputControlType.RightStickRight);
        anyGamePadAxisRight.AddDefaultBinding(InputControlType.RightStickUp);
        anyGamePadAxisRight.AddDefaultBinding(InputControlType.RightStickDown);

        // LeftBumper and B are also bound to the LeftBumper and RightBumper actions respectively.
        lookBack.AddDefaultBinding(InputControlType.LeftBumper);
        lookBack.AddDefaultBinding(Key.B);

        // The right stick click is bound to no other action in this set.
        mirroring.AddDefaultBinding(InputControlType.RightStickButton);
        mirroring.AddDefaultBinding(Key.T);
    }
}
