using System;

namespace com.talrerex.HurricaneXOL.GameLogic
{
    /// <summary>
    /// A level's spawning: its tasks, what ending them does, and the practice counter of
    /// training levels.
    /// </summary>
    [Serializable]
    public class SpawnSet
    {
        /// <summary>
        /// Counts a practised move in training levels.
        /// </summary>
        [Serializable]
        public class PracticeCounter
        {
            public enum PracticeType
            {
                Block,
                BlockHelper,
                ProjectileDeflectHelper,
                ProjectileCounterHelper,
            }

            public bool On;
            public PracticeType type;
            public bool LockChi;
        }

        public SpawnTask[] spawnTasks = new SpawnTask[0];
        public LevelEvent.LevelOperation flag = LevelEvent.LevelOperation.None;
        public PracticeCounter practiceCounter = new PracticeCounter();
    }
}
