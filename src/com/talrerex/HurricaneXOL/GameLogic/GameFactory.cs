using App.Arena;
using com.talrerex.HurricaneXOL.Protocols;

namespace com.talrerex.HurricaneXOL.GameLogic
{
    /// <summary>
    /// Every call returns a fresh arena; nothing is cached here.
    /// </summary>
    public static class GameFactory
    {
        /// <summary>
        /// This factory method will create a new game arena instance and return it.
        /// </summary>
        /// <returns>Global reference to the created game arena instance. </returns>
        public static IGameArena CreateGame()
        {
            // Callers see only the IGameArena interface, not the concrete agent type.
            return new ArenaAgent();
        }
    }
}
