using System;
using com.talrerex.HurricaneXOL.Engine;
using Microsoft.Xna.Framework.Input;

namespace com.talrerex.HurricaneXOL.Protocols.Input
{
    /// <summary>
    /// One player's input over a physical pad and, for the first player, the keyboard: the game's
    /// key numbers are pad buttons and keys, and a key is pressed on the frame it goes down and
    /// pressing while it stays down.
    /// </summary>
    public class VirtualGamePad : IGameInput
    {
        // The game's key numbers (directions 0-3 left, right, up, down; 25-28 A, X, B, Y; 35/36
        // shoulders; 37/38 left and right trigger; 39 start; 43/44 stick buttons; 310 back), each
        // with its pad button and keyboard key (Keys.None: none).
        private static readonly int[] KeyIds = { 0, 1, 2, 3, 25, 26, 27, 28, 35, 36, 37, 38, 39, 43, 44, 310 };
        private static readonly Buttons[] PadButtons =
        {
            Buttons.DPadLeft, Buttons.DPadRight, Buttons.DPadUp, Buttons.DPadDown, Buttons.A, Buttons.X, Buttons.B, Buttons.Y,
            Buttons.LeftShoulder, Buttons.RightShoulder, Buttons.LeftTrigger, Buttons.RightTrigger, Buttons.Start,
            Buttons.LeftStick, Buttons.RightStick, Buttons.Back,
        };
        private static readonly Keys[] KeyboardKeys =
        {
            Keys.Left, Keys.Right, Keys.Up, Keys.Down, Keys.Z, Keys.A, Keys.X, Keys.S,
            Keys.Q, Keys.W, Keys.D1, Keys.D2, Keys.Enter, Keys.None, Keys.None, Keys.Back,
        };

        private readonly bool[] down = new bool[KeyIds.Length];
        private readonly bool[] wasDown = new bool[KeyIds.Length];
        private readonly VirtualPadState padState = new VirtualPadState();
        private float leftTrigger;
        private float rightTrigger;

        public VirtualGamePad(int physicalIndex)
        {
            this.PhysicalIndex = physicalIndex;
        }

        /// <summary>
        /// The physical pad (PlayerIndex) this player reads and rumbles.
        /// </summary>
        public int PhysicalIndex { get; private set; }

        public bool IsConnected { get; private set; }

        /// <summary>
        /// Takes this frame's keyboard and pad state; the last frame's becomes the previous one.
        /// </summary>
        internal void Update(KeyboardState keyboard, GamePadState pad)
        {
            for (int i = 0; i < KeyIds.Length; i++)
            {
                this.wasDown[i] = this.down[i];
                this.down[i] = pad.IsButtonDown(PadButtons[i]) || (KeyboardKeys[i] != Keys.None && keyboard.IsKeyDown(KeyboardKeys[i]));
            }
            this.IsConnected = pad.IsConnected;
            this.padState.ThumbLeft = pad.ThumbSticks.Left;
            this.leftTrigger = Math.Max(pad.Triggers.Left, keyboard.IsKeyDown(Keys.D1) ? 1f : 0f);
            this.rightTrigger = Math.Max(pad.Triggers.Right, keyboard.IsKeyDown(Keys.D2) ? 1f : 0f);
        }

        public VirtualPadState GetPadState()
        {
            return this.padState;
        }

        /// <summary>
        /// Forgets every key held, so none reads pressed until it goes down again.
        /// </summary>
        public void Clear()
        {
            Array.Clear(this.down, 0, this.down.Length);
            Array.Clear(this.wasDown, 0, this.wasDown.Length);
            this.padState.ThumbLeft = Microsoft.Xna.Framework.Vector2.Zero;
            this.leftTrigger = 0f;
            this.rightTrigger = 0f;
        }

        public bool GetKeyPressed(int key)
        {
            int i = Array.IndexOf(KeyIds, key);
            return i >= 0 && this.down[i] && !this.wasDown[i];
        }

        public bool GetKeyPressing(int key)
        {
            int i = Array.IndexOf(KeyIds, key);
            return i >= 0 && this.down[i] && this.wasDown[i];
        }

        public bool GetKeyPressedOrPressing(int key)
        {
            int i = Array.IndexOf(KeyIds, key);
            return i >= 0 && this.down[i];
        }

        /// <summary>
        /// VirtualPadKeyState names no state, so every key reads the default one.
        /// </summary>
        public VirtualPadKeyState GetKeyState(int key)
        {
            return default(VirtualPadKeyState);
        }

        /// <summary>
        /// Combo and chain presses are plain presses: the thresholds belong to the combo tables.
        /// </summary>
        public bool GetComboPressed(int key, bool threshold, bool starterThreshold)
        {
            return this.GetKeyPressed(key);
        }

        public VirtualPadKeyState GetComboState(int key, bool threshold, bool starterThreshold)
        {
            return this.GetKeyState(key);
        }

        public bool GetChainPressed(int key, bool threshold, bool starterThreshold)
        {
            return this.GetKeyPressed(key);
        }

        public VirtualPadKeyState GetChainState(int key, bool threshold, bool starterThreshold)
        {
            return this.GetKeyState(key);
        }

        public bool GetKeyPressed(int key, int tag)
        {
            return this.GetKeyPressed(key);
        }

        public bool GetKeyPressing(int key, int tag)
        {
            return this.GetKeyPressing(key);
        }

        public void GetTriggerState(ref float left, ref float right)
        {
            left = this.leftTrigger;
            right = this.rightTrigger;
        }
    }
}
