// Stand-in for the InControl input asset: action sets whose actions read the engine stand-in's input each frame.
using System.Collections.Generic;
using UnityEngine;

namespace InControl
{
    public enum Key { A, C, D, E, G, L, O, P, Q, S, W, X, Z, Escape, Shift, Space, Tab }

    public enum Mouse { LeftButton, RightButton, MiddleButton, NegativeX, PositiveX, NegativeY, PositiveY }

    /// <summary>Gamepad controls; the host holds them under the names "pad Action1", "pad LeftStickLeft" ...</summary>
    public enum InputControlType { Action1, Action2, Action3, Action4, LeftBumper, RightBumper, RightTrigger, Back, Select, Start, LeftStickLeft, LeftStickRight, LeftStickUp, LeftStickDown }

    public class BindingListenOptions
    {
        /// <summary>
        /// Only stored in this stub and never read, whereas InControl uses it to cap how many
        /// bindings a listening action may take.
        /// </summary>
        public uint MaxAllowedBindings { get; set; }
    }

    public class PlayerActionSet
    {
        public BindingListenOptions ListenOptions { get; set; } = new BindingListenOptions();

        protected PlayerAction CreatePlayerAction(string name) => new PlayerAction(name);

        protected PlayerTwoAxisAction CreateTwoAxisPlayerAction(PlayerAction negativeX, PlayerAction positiveX, PlayerAction negativeY, PlayerAction positiveY) =>
            new PlayerTwoAxisAction(negativeX, positiveX, negativeY, positiveY);

        /// <summary>The asset takes the set out of its input manager; the stand-in keeps no list of sets.</summary>
        public void Destroy() { }
    }

    /// <summary>One binding is an input name of the engine stand-in, or a mouse axis direction.</summary>
    public class PlayerAction
    {
        readonly List<string> keys = new List<string>();
        readonly List<(string axis, float sign)> axes = new List<(string, float)>();

        public string Name { get; }

        public PlayerAction(string name) { Name = name; }

        public void AddDefaultBinding(Key key) => keys.Add(KeyName(key));

        public void AddDefaultBinding(InputControlType control) => keys.Add("pad " + control);

        public void AddDefaultBinding(Mouse mouse)
        {
            switch (mouse)
            {
                case Mouse.LeftButton: keys.Add("mouse 0"); break;
                case Mouse.RightButton: keys.Add("mouse 1"); break;
                case Mouse.MiddleButton: keys.Add("mouse 2"); break;
                case Mouse.NegativeX: axes.Add(("Mouse X", -1f)); break;
                case Mouse.PositiveX: axes.Add(("Mouse X", 1f)); break;
                case Mouse.NegativeY: axes.Add(("Mouse Y", -1f)); break;
                default: axes.Add(("Mouse Y", 1f)); break;
            }
        }

        static string KeyName(Key key)
        {
            switch (key)
            {
                // Key.Shift reads only the left shift key here, while InControl's Key.Shift
                // answers to either shift key.
                case Key.Shift: return "left shift";
                default: return key.ToString().ToLowerInvariant();
            }
        }

        public float Value
        {
            get
            {
                float v = 0f;
                foreach (string k in keys)
                    if (Input.GetKey(k)) v = 1f;
                foreach (var a in axes) v = Mathf.Max(v, Mathf.Clamp01(Input.GetAxis(a.axis) * a.sign));
                return v;
            }
        }

        public bool IsPressed => Value > 0f;

        /// <summary>Pressed on the previous frame, worked out from this frame's key changes.</summary>
        bool WasPressedLastFrame
        {
            get
            {
                // Only key and button bindings are checked, so a mouse-axis binding held over
                // several frames gives WasPressed on each of them, unlike InControl, which
                // compares the action's value with its value on the last frame.
                foreach (string k in keys)
                    if (Input.GetKey(k) ? !Input.GetKeyDown(k) : Input.GetKeyUp(k)) return true;
                return false;
            }
        }

        public bool WasPressed => IsPressed && !WasPressedLastFrame;

        public bool WasReleased => !IsPressed && WasPressedLastFrame;
    }

    public class PlayerTwoAxisAction
    {
        readonly PlayerAction negativeX, positiveX, negativeY, positiveY;

        internal PlayerTwoAxisAction(PlayerAction negativeX, PlayerAction positiveX, PlayerAction negativeY, PlayerAction positiveY)
        {
            this.negativeX = negativeX;
            this.positiveX = positiveX;
            this.negativeY = negativeY;
            this.positiveY = positiveY;
        }

        public float X => positiveX.Value - negativeX.Value;

        public float Y => positiveY.Value - negativeY.Value;

        public Vector2 Value => new Vector2(X, Y);
    }
}
