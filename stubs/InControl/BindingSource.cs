// Stand-in for the InControl input library: bindings (keys or gamepad controls), equal by value.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace InControl
{
    public abstract class BindingSource : IEquatable<BindingSource>
    {
        public abstract string Name { get; }

        public abstract string DeviceName { get; }

        public abstract InputDeviceClass DeviceClass { get; }

        internal abstract float GetValue();

        internal abstract string SaveString();

        public abstract bool Equals(BindingSource other);

        public override bool Equals(object obj)
        {
            return Equals(obj as BindingSource);
        }

        public override int GetHashCode()
        {
            return SaveString().GetHashCode();
        }

        public static bool operator ==(BindingSource a, BindingSource b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }
            if ((object)a == null || (object)b == null)
            {
                return false;
            }
            return a.Equals(b);
        }

        public static bool operator !=(BindingSource a, BindingSource b)
        {
            return !(a == b);
        }

        // "LeftStickLeft" -> "Left Stick Left", "Action1" -> "Action 1".
        internal static string SplitWords(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (i > 0 && ((char.IsUpper(c) && char.IsLower(s[i - 1])) || (char.IsDigit(c) && char.IsLetter(s[i - 1]))))
                {
                    sb.Append(' ');
                }
                sb.Append(c);
            }
            return sb.ToString();
        }

        // "Key:A+Space" or "Pad:Action1"; null when the text is not a binding.
        internal static BindingSource Parse(string text)
        {
            if (text.StartsWith("Key:"))
            {
                List<Key> keys = new List<Key>();
                foreach (string part in text.Substring(4).Split('+'))
                {
                    Key key;
                    if (!Enum.TryParse(part, out key) || !Enum.IsDefined(typeof(Key), key))
                    {
                        return null;
                    }
                    keys.Add(key);
                }
                return keys.Count > 0 ? new KeyBindingSource(keys.ToArray()) : null;
            }
            if (text.StartsWith("Pad:"))
            {
                InputControlType control;
                if (Enum.TryParse(text.Substring(4), out control) && Enum.IsDefined(typeof(InputControlType), control))
                {
                    return new DeviceBindingSource(control);
                }
            }
            return null;
        }
    }

    public class KeyBindingSource : BindingSource
    {
        private static Dictionary<Key, KeyCode> keyCodes;

        private readonly Key[] keys;

        public KeyBindingSource(params Key[] keys)
        {
            this.keys = keys.Distinct().OrderBy(k => k).ToArray();
        }

        public override string Name
        {
            get { return string.Join(" + ", keys.Select(k => SplitWords(k.ToString()))); }
        }

        public override string DeviceName
        {
            get { return "Keyboard"; }
        }

        public override InputDeviceClass DeviceClass
        {
            get { return InputDeviceClass.Keyboard; }
        }

        // The engine key for an InControl key, matched by name; false when the engine has none.
        internal static bool TryGetKeyCode(Key key, out KeyCode code)
        {
            if (keyCodes == null)
            {
                keyCodes = new Dictionary<Key, KeyCode>();
                foreach (Key k in Enum.GetValues(typeof(Key)))
                {
                    KeyCode c;
                    if (Enum.TryParse(k.ToString(), out c))
                    {
                        keyCodes[k] = c;
                    }
                }
            }
            return keyCodes.TryGetValue(key, out code);
        }

        internal override float GetValue()
        {
            if (keys.Length == 0)
            {
                return 0f;
            }
            foreach (Key key in keys)
            {
                KeyCode code;
                if (!TryGetKeyCode(key, out code) || !Input.GetKey(code))
                {
                    return 0f;
                }
            }
            return 1f;
        }

        internal override string SaveString()
        {
            return "Key:" + string.Join("+", keys.Select(k => k.ToString()));
        }

        public override bool Equals(BindingSource other)
        {
            KeyBindingSource o = other as KeyBindingSource;
            return (object)o != null && o.keys.SequenceEqual(keys);
        }
    }

    public class DeviceBindingSource : BindingSource
    {
        private readonly InputControlType control;

        public DeviceBindingSource(InputControlType control)
        {
            this.control = control;
        }

        public override string Name
        {
            get { return SplitWords(control.ToString()); }
        }

        public override string DeviceName
        {
            get { return "Controller"; }
        }

        public override InputDeviceClass DeviceClass
        {
            get { return InputDeviceClass.Controller; }
        }

        /// <summary>
        /// Reads the control from every device in InputManager.Devices and returns the largest
        /// value. The real InControl DeviceBindingSource instead reads the control from the one
        /// device passed to its GetValue.
        /// </summary>
        internal override float GetValue()
        {
            float value = 0f;
            foreach (InputDevice device in InputManager.Devices)
            {
                value = Math.Max(value, device.GetFrameValue(control));
            }
            return value;
        }

        internal override string SaveString()
        {
            return "Pad:" + control;
        }

        public override bool Equals(BindingSource other)
        {
            DeviceBindingSource o = other as DeviceBindingSource;
            return (object)o != null && o.control == control;
        }
    }
}
