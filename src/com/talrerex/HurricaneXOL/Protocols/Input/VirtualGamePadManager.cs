using com.talrerex.HurricaneXOL.Engine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace com.talrerex.HurricaneXOL.Protocols.Input
{
    /// <summary>
    /// The players' inputs: one VirtualGamePad per physical pad, the first also on the keyboard,
    /// read once a frame by Refresh.
    /// </summary>
    public class VirtualGamePadManager : IGameInputManager
    {
        public static readonly VirtualGamePadManager Instance = new VirtualGamePadManager();

        private readonly VirtualGamePad[] pads = new VirtualGamePad[4];
        private KeyboardState keyboard;
        private KeyboardState lastKeyboard;

        public VirtualGamePadManager()
        {
            for (int i = 0; i < this.pads.Length; i++)
                this.pads[i] = new VirtualGamePad(i);
        }

        /// <summary>
        /// Whether the first player's pad is plugged in.
        /// </summary>
        public bool GamePadConnected
        {
            get { return this.pads[0].IsConnected; }
        }

        /// <summary>
        /// Reads the keyboard and every pad for this frame.
        /// </summary>
        public void Refresh(float elapsedMilliseconds)
        {
            this.lastKeyboard = this.keyboard;
            this.keyboard = Keyboard.GetState();
            for (int i = 0; i < this.pads.Length; i++)
                this.pads[i].Update(i == 0 ? this.keyboard : default(KeyboardState), GamePad.GetState((PlayerIndex)this.pads[i].PhysicalIndex));
        }

        public VirtualGamePad GetPad(int index)
        {
            return this.pads[index];
        }

        public IGameInput GetUserInput(int i)
        {
            return this.GetPad(i);
        }

        public bool PadConnected(int index)
        {
            return this.pads[index].IsConnected;
        }

        /// <summary>
        /// True on the frame the key went down.
        /// </summary>
        public bool GetKeyboardPressed(Keys key)
        {
            return this.keyboard.IsKeyDown(key) && !this.lastKeyboard.IsKeyDown(key);
        }

        public void ClearState()
        {
            this.keyboard = default(KeyboardState);
            this.lastKeyboard = default(KeyboardState);
            foreach (VirtualGamePad pad in this.pads)
                pad.Clear();
        }
    }
}
