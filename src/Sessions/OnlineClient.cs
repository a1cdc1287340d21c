using com.talrerex.HurricaneXOL.Protocols.Input;
using Game.Input;

namespace Sessions
{
    /// <summary>
    /// The online client and its player's profile: no online service is reached in this build,
    /// so the game is never online and the profile's input is the first player's pad.
    /// </summary>
    public class OnlineClient
    {
        public bool IsOnlineMode()
        {
            return false;
        }

        public OnlineClient GetProfile()
        {
            return this;
        }

        internal InputState GetInputState()
        {
            InputState state = new InputState();
            state.ReadFromInput(VirtualGamePadManager.Instance.GetPad(0));
            return state;
        }
    }
}
