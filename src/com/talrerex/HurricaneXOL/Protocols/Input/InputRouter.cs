using com.talrerex.HurricaneXOL.Engine;

namespace com.talrerex.HurricaneXOL.Protocols.Input
{
    /// <summary>
    /// Sends the frame's input to the menus or to the game: on a frame the game takes it
    /// (ClearInput), the menus get an idle input instead of the first player's.
    /// </summary>
    public class InputRouter
    {
        private static readonly InputRouter instance = new InputRouter();

        private readonly VirtualGamePad idle = new VirtualGamePad(0);
        private bool taken;

        public static InputRouter GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// An input on which no key is ever pressed.
        /// </summary>
        public IGameInput Idle
        {
            get { return this.idle; }
        }

        public void ClearInput()
        {
            this.taken = true;
        }

        /// <summary>
        /// The menus' input for this frame.
        /// </summary>
        public IGameInput GetMenuInput()
        {
            IGameInput input = this.taken ? this.idle : VirtualGamePadManager.Instance.GetPad(0);
            this.taken = false;
            return input;
        }
    }
}
