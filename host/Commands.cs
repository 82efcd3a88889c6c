// Typed commands of the start: each one presses keys or steps frames of the engine stand-in.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Parses one typed line into a word list and dispatches on its first word to the screen, race
    /// or input helpers, printing the scene state on "show".
    /// </summary>
    public class Commands
    {
        readonly TextWriter output;

        public Commands(TextWriter output)
        {
            this.output = output;
        }

        /// <summary>
        /// Runs one typed line; false once the line asks to quit.
        /// </summary>
        public bool Run(string line)
        {
            // Repeated spaces are dropped. Example: "hold  Space 0.5" gives ["hold", "Space",
            // "0.5"].
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // A blank line is ignored and input continues.
            if (words.Length == 0)
            {
                return true;
            }
            switch (words[0])
            {
                case "key":
                    // "key" is a hold of zero seconds: one frame down, one frame up.
                    Hold(ParseKey(words, 1), 0f);
                    break;
                case "hold":
                    Hold(ParseKey(words, 1), ParseFloat(words, 2));
                    break;
                case "wait":
                    Engine.Wait(ParseFloat(words, 1));
                    break;
                case "show":
                    Show();
                    break;
                case "drive":
                    // The third drive value is optional and defaults to 0.
                    RaceScene.Drive(ParseFloat(words, 1), ParseFloat(words, 2), words.Length > 3 ? ParseFloat(words, 3) : 0f);
                    break;
                case "enter":
                    RaceScene.Enter(words[1]);
                    break;
                case "hit":
                    // Without a third word the force passed is -1.
                    RaceScene.Hit(words[1], words.Length > 2 ? ParseFloat(words, 2) : -1f);
                    break;
                case "offroad":
                    // Only the exact word "on" enables off-road; anything else disables it.
                    RaceScene.PlayerCar.offRoad = words[1] == "on";
                    break;
                case "pad":
                    // The control name is matched case-insensitively; the hold time defaults to 0.
                    ControlsScreen.Pad(Enum.Parse<InControl.InputControlType>(words[1], true), words.Length > 2 ? ParseFloat(words, 2) : 0f);
                    break;
                case "wheel":
                    ControlsScreen.WheelCommand(words);
                    break;
                case "type":
                    // The text after the four letters of "type" is kept with its inner spaces.
                    // Example: "type my room" sends "my room".
                    OnlineScreen.Type(line.Trim().Substring(4).Trim());
                    break;
                case "player":
                    OnlineScreen.Player(int.Parse(words[1]), words[2], words[3], words[4], int.Parse(words[5]));
                    break;
                case "inputs":
                    OnlineScreen.Inputs(words[1], ParseFloat(words, 2), ParseFloat(words, 3), ParseFloat(words, 4), ParseFloat(words, 5));
                    break;
                case "room":
                    OnlineScreen.AddRoom(words[1], int.Parse(words[2]), int.Parse(words[3]), byte.Parse(words[4]));
                    break;
                case "click":
                    LooksScreen.Click(words[1]);
                    break;
                case "pick":
                    LooksScreen.Pick(words[1]);
                    break;
                case "quit":
                    Application.Quit();
                    return false;
                default:
                    // An unknown command is reported, but the loop continues. Missing words throw
                    // IndexOutOfRangeException and bad numbers throw FormatException, and Run does
                    // not catch either.
                    output.WriteLine("unknown command: " + words[0]);
                    break;
            }
            return true;
        }

        /// <summary>
        /// Keeps the key down for the given time (at least one frame), then lets it go.
        /// </summary>
        public static void Hold(KeyCode key, float seconds)
        {
            // The key is down for at least the first stepped frame, then for the wait, and it is
            // released on a final step so the game sees the release.
            Engine.SetKey(key, true);
            Engine.Step();
            Engine.Wait(seconds);
            Engine.SetKey(key, false);
            Engine.Step();
        }

        void Show()
        {
            output.WriteLine("scene: " + SceneManager.GetActiveScene().name);
            foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
            {
                // Only Text components that are enabled and visible in the hierarchy are printed.
                if (text.enabled && text.gameObject.activeInHierarchy)
                {
                    output.WriteLine(PathOf(text.transform) + ": " + text.text);
                }
            }
            foreach (Slider slider in UnityEngine.Object.FindObjectsOfType<Slider>())
            {
                if (slider.gameObject.activeInHierarchy)
                {
                    output.WriteLine(PathOf(slider.transform) + ": " + slider.value.ToString(CultureInfo.InvariantCulture));
                }
            }
            foreach (CarLookManager car in UnityEngine.Object.FindObjectsOfType<CarLookManager>())
            {
                // The paint comes from the Body renderer's material slot 0, which Cars fills with
                // the paint material.
                Color paint = car.transform.Find("Body").GetComponent<MeshRenderer>().materials[0].GetColor("_Color");
                RCC_CarControllerV3 controller = car.GetComponent<RCC_CarControllerV3>();
                string player = "";
                // If there are several TextMeshPro labels, the last one's text wins; with none,
                // the name part stays empty.
                foreach (TMPro.TextMeshPro billboard in car.GetComponentsInChildren<TMPro.TextMeshPro>())
                {
                    player = " (" + billboard.text + ")";
                }
                // Example line: "Falcon(Clone): paint #CC1A1AFF, Kit0, Rims0, gear 1, 0 km/h, gas
                // 0, brake 0, steer 0".
                output.WriteLine(PathOf(car.transform) + player + ": paint #" + ColorUtility.ToHtmlStringRGBA(paint) + ", " + Shown(car.transform.Find("BodyKits")) + ", " + Shown(car.transform.Find("Wheels/FL"))
                    + string.Format(CultureInfo.InvariantCulture, ", gear {0}, {1:0} km/h, gas {2}, brake {3}, steer {4}", controller.currentGear, controller.speed, controller.gasInput, controller.brakeInput, controller.steerInput));
            }
        }

        static string Shown(Transform parent)
        {
            // Returns the name of the first active child in hierarchy order, or "" if no child is
            // active.
            foreach (Transform child in parent)
            {
                if (child.gameObject.activeSelf)
                {
                    return child.name;
                }
            }
            return "";
        }

        public static string PathOf(Transform transform)
        {
            // Recurses to the root. Example: "Canvas/GarageMenu/Label".
            return transform.parent == null ? transform.name : PathOf(transform.parent) + "/" + transform.name;
        }

        static KeyCode ParseKey(string[] words, int index)
        {
            // Key names are matched case-insensitively, so "space" gives KeyCode.Space.
            return (KeyCode)Enum.Parse(typeof(KeyCode), words[index], true);
        }

        static float ParseFloat(string[] words, int index)
        {
            // Invariant culture makes "0.5" parse the same in every locale.
            return float.Parse(words[index], CultureInfo.InvariantCulture);
        }
    }
}
