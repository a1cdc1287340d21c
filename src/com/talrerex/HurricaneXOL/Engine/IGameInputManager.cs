/*
 * Hands out the IGameInput for a player index and reports whether a pad is connected at a given
 * index.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Content;

namespace com.talrerex.HurricaneXOL.Engine
{
    public interface IGameInputManager
    {
        IGameInput GetUserInput(int i);
        bool PadConnected(int index);
    }
}
