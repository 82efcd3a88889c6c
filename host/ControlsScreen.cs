// The settings screen's controls and wheel tabs, the garage's input hints and steering wheel, and the simulated gamepad and wheel the commands drive.
using InControl;
using UnityEngine;
using UnityEngine.UI;
using static Host.Scenes;

namespace Host
{
    public static class ControlsScreen
    {
        /// <summary>
        /// SteeringWheelController reads GIC again only every 11 frames.
        /// </summary>
        public const int WheelPollFrames = 12;

        static InputDevice pad;
        static int wheel = -1;

        /// <summary>
        /// One row per CarInputActions action, in AllActions order, with a keyboard and a gamepad
        /// slot.
        /// </summary>
        public static MenuBase Controls(GameObject screen)
        {
            GameObject controls = Child(screen, "Controls");
            ControllerMappingSettingsMenu menu = AddMenu<ControllerMappingSettingsMenu>(controls,
                "SteerLeft", "SteerRight", "Gas", "Brake", "Handbrake", "GearUp", "GearDown", "Camera", "LookBack");
            for (int i = 0; i < 9; i++)
            {
                Mapping(controls.transform.GetChild(i).gameObject, true, true);
            }
            Set(menu, "selectButton", Child(controls, "SelectHint"));
            return menu;
        }

        /// <summary>
        /// Rows 0-2 wheel axes, 3-14 wheel buttons (in the controller's list order), 15 steering
        /// range (thousands), 16 force; the garage's SteeringWheelController beside the canvas.
        /// </summary>
        public static MenuBase Wheel(GameObject screen)
        {
            GameObject wheelTab = Child(screen, "Wheel");
            WheelSettingsMenu menu = AddMenu<WheelSettingsMenu>(wheelTab, "Steering", "Throttle", "Brake",
                "Handbrake", "GearDown", "GearUp", "Gear1", "Gear2", "Gear3", "Gear4", "Gear5", "Gear6", "GearR",
                "Camera", "LookBack", "SteeringRange", "SteeringForce");
            for (int i = 0; i < 15; i++)
            {
                Mapping(wheelTab.transform.GetChild(i).gameObject, i >= 3, false);
            }
            Set(menu, "wheelSteeringRangeSlider", SettingsScreen.RowSlider(wheelTab.transform.GetChild(15), 32));
            Set(menu, "wheelSteeringForceSlider", SettingsScreen.RowSlider(wheelTab.transform.GetChild(16), 100));
            Set(menu, "chooseButton", Child(wheelTab, "ChooseHint"));
            GameObject world = screen.transform.parent.parent.gameObject;
            Set(menu, "steeringWheelController", Child(world, "SteeringWheel").AddComponent<SteeringWheelController>());
            return menu;
        }

        /// <summary>
        /// The hints InterfaceUIManager switches after the last input: keyboard or gamepad.
        /// </summary>
        public static void Hints(GameObject canvas)
        {
            GameObject hints = Child(canvas, "InputHints");
            GameObject keyboard = Child(hints, "Keyboard");
            keyboard.AddComponent<Text>().text = "arrows: move  Return: choose  Escape: back  V/B: tabs";
            GameObject gamepad = Child(hints, "Gamepad");
            gamepad.AddComponent<Text>().text = "stick: move  A: choose  B: back  bumpers: tabs";
            InterfaceUIManager manager = hints.AddComponent<InterfaceUIManager>();
            Set(manager, "keyboardUIObject", keyboard);
            Set(manager, "gamepadUIObject", gamepad);
        }

        static void Mapping(GameObject row, bool isButton, bool keyboardOrGamepad)
        {
            WheelMappingUIComponent mapping = row.AddComponent<WheelMappingUIComponent>();
            Set(mapping, "mappingText", Slot(row, keyboardOrGamepad ? "Keyboard" : "Mapping"));
            Set(mapping, "glowAnimatorController", row.transform.GetChild(2).GetComponent<Animator>());
            if (keyboardOrGamepad)
            {
                Set(mapping, "mappingText_2", Slot(row, "Gamepad"));
                Set(mapping, "glowAnimatorController2", row.transform.GetChild(3).GetComponent<Animator>());
            }
            Set(mapping, "isButton", isButton);
            Set(mapping, "isKeyboardOrGamepadButton", keyboardOrGamepad);
            Set(mapping, "onSprite", BlankSprite());
            Set(mapping, "offSprite", BlankSprite());
        }

        static Text Slot(GameObject row, string name)
        {
            GameObject slot = Child(row, name);
            slot.AddComponent<Image>();
            slot.AddComponent<Animator>();
            return Child(slot, "Text").AddComponent<Text>();
        }

        /// <summary>
        /// Holds a control of the simulated gamepad (plugged in at first use) for at least a frame.
        /// </summary>
        public static void Pad(InputControlType control, float seconds)
        {
            if (pad == null)
            {
                pad = new InputDevice("Pad");
            }
            InputManager.AttachDevice(pad);
            pad.SetControl(control, 1f);
            Engine.Step();
            Engine.Wait(seconds);
            pad.SetControl(control, 0f);
            Engine.Step();
        }

        /// <summary>
        /// Plugs in a simulated wheel; the game finds it when the garage's controller starts.
        /// </summary>
        public static void AttachWheel(string name, bool hasForceFeedback)
        {
            wheel = GIC.AttachSimulated(name, hasForceFeedback);
        }

        public static void WheelAxis(int index, int value)
        {
            GIC.SetSimulatedAxis(wheel, index, value);
            Engine.Step(WheelPollFrames);
        }

        public static void WheelButton(int index, float seconds)
        {
            GIC.SetSimulatedButton(wheel, index, 1);
            Engine.Step(WheelPollFrames);
            Engine.Wait(seconds);
            GIC.SetSimulatedButton(wheel, index, 0);
            Engine.Step(WheelPollFrames);
        }

        /// <summary>
        /// POV flag N (0 up, 2 right, 4 down, 6 left) set to 1 or 0.
        /// </summary>
        public static void WheelPov(int index, int value)
        {
            GIC.SetSimulatedPov(wheel, index, value);
            Engine.Step(WheelPollFrames);
        }

        /// <summary>
        /// The typed "wheel attach NAME…", "wheel axis N VALUE", "wheel pov N VALUE" and "wheel button N [SECONDS]".
        /// </summary>
        public static void WheelCommand(string[] words)
        {
            switch (words[1])
            {
                case "attach":
                    AttachWheel(string.Join(" ", words, 2, words.Length - 2), false);
                    break;
                case "axis":
                    WheelAxis(int.Parse(words[2]), int.Parse(words[3]));
                    break;
                case "pov":
                    WheelPov(int.Parse(words[2]), int.Parse(words[3]));
                    break;
                case "button":
                    WheelButton(int.Parse(words[2]), words.Length > 3 ? float.Parse(words[3], System.Globalization.CultureInfo.InvariantCulture) : 0f);
                    break;
            }
        }
    }
}
