using AppHost;
using com.talrerex.HurricaneXOL.GameLogic;
using com.talrerex.HurricaneXOL.Protocols;

namespace Gameplay
{
    /// <summary>
    /// The arena the game plays in.
    /// </summary>
    internal partial class MainGame
    {
        /// <summary>
        /// A new arena, whose game facade is the hub.
        /// </summary>
        private IGameArena CreateArena()
        {
            IGameArena created = GameFactory.CreateGame();
            created.GameFacade = GameContext.GetInstance();
            return created;
        }
    }
}
