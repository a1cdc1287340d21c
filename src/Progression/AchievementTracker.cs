using com.talrerex.HurricaneXOL.Protocols;
using Microsoft.Xna.Framework;

namespace Progression
{
    /// <summary>
    /// The achievement system: one flag per achievement, kept in the array it is given (the save
    /// record's); one newly gained shows on the game's tray.
    /// </summary>
    public class AchievementTracker : IAchievment
    {
        private static readonly Point PopupPosition = new Point(840, 540);

        private bool[] records;

        public AchievementTracker(bool[] records)
        {
            this.records = records;
        }

        /// <summary>
        /// Keeps its flags in another array (a new save record's) from now on.
        /// </summary>
        public void LoadRecords(bool[] records)
        {
            this.records = records;
        }

        public void Active(int index)
        {
            if (!this.records[index])
            {
                AppHost.GameContext.GetInstance().GetGame().ShowAchievementPopup(true, PopupPosition);
            }
            this.records[index] = true;
        }

        public void ActiveForce(int index)
        {
            this.records[index] = true;
        }

        public bool GetIsActive(int index)
        {
            return this.records[index];
        }
    }
}
