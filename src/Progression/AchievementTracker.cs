using com.talrerex.HurricaneXOL.Protocols;

namespace Progression
{
    /// <summary>
    /// The achievement system: one flag per achievement, kept in the array it is given (the save
    /// record's).
    /// </summary>
    public class AchievementTracker : IAchievment
    {
        private readonly bool[] records;

        public AchievementTracker(bool[] records)
        {
            this.records = records;
        }

        public void Active(int index)
        {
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
