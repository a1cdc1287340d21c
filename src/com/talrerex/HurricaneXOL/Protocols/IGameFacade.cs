/*
 * Gives the arena access to game-wide services: save data, the tip display, stopping video
 * recording, and achievements.
 */
using Vector2 = Microsoft.Xna.Framework.Vector2;
using Vector3 = Microsoft.Xna.Framework.Vector3;
using Matrix = Microsoft.Xna.Framework.Matrix;
using Microsoft.Xna.Framework;

namespace com.talrerex.HurricaneXOL.Protocols
{
    public interface IGameFacade
    {
        GameSaveData GameSaveData { get; }

        /// <summary>
        /// Show and SetGameTipSystemVisible are separate calls that each take a bool.
        /// </summary>
        void ShowGameTipSystem(bool show);
        void SetGameTipSystemVisible(bool visible);

        void StopVideoRecordiing();

        IAchievment AchievmentSystem { get; }
    }
}
