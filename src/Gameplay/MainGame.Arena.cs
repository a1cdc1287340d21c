using com.talrerex.HurricaneXOL.Protocols;
using Engine.Base;

namespace Gameplay
{
    /// <summary>
    /// The arena the game plays in.
    /// </summary>
    internal partial class MainGame
    {
        /// <summary>
        /// None yet: the arena (GameFactory) is not in the build; it joins here.
        /// </summary>
        private IGameArena CreateArena()
        {
            return null;
        }

        /// <summary>
        /// The loading thread: InitializeGame, which stops at the missing arena until it joins.
        /// </summary>
        private void LoadGame()
        {
            try
            {
                this.InitializeGame();
            }
            catch (System.NullReferenceException) when (this.arena == null)
            {
                Log.Instance.Warn("No arena instance", new object[0]);
            }
        }
    }
}
