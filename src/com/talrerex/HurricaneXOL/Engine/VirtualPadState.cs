using Microsoft.Xna.Framework;

namespace com.talrerex.HurricaneXOL.Engine
{
    /// <summary>
    /// A player's pad state as IGameInput reports it.
    /// </summary>
    public class VirtualPadState
    {
        public Vector2 ThumbLeft;
    }

    /// <summary>
    /// The state of one virtual key (IGameInput.GetKeyState); no value is read yet.
    /// </summary>
    public enum VirtualPadKeyState
    {
    }
}
