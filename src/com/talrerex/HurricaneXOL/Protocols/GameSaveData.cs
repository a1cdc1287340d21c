using System;
using System.Collections.Generic;
using System.Diagnostics;
using Engine.Base;

namespace com.talrerex.HurricaneXOL.Protocols
{
    /// <summary>
    /// The save record: options, achievements and story progress with one record per unlocked
    /// level. Serializable with its dictionary by DataContractSerializer.
    /// </summary>
    [Serializable]
    public class GameSaveData
    {
        public enum DifficultyLevel
        {
            Easy,
            Normal,
            Hard,
        }

        /// <summary>
        /// The scoring limits of a level.
        /// </summary>
        [Serializable]
        public class ScoreSetting
        {
            public int timeLimit_GetPerformanceScore;
        }

        /// <summary>
        /// The score rules of a cleared level, one per part of the total.
        /// </summary>
        [Serializable]
        public class ClearRecord
        {
            public int totalScore;
            public int timeScore;
            public int hurtScore;

            public static int CountPlayerPerformanceScore(int performance, ScoreSetting setting)
            {
                return Math.Max(0, performance);
            }

            public static int CountPlayerComboScore(int maxCombo)
            {
                return Math.Max(0, maxCombo) * 10;
            }

            /// <summary>
            /// Ten points for each whole second left under the level's time limit.
            /// </summary>
            public static int CountPlayerTimeScore(int ms, ScoreSetting setting)
            {
                return Math.Max(0, setting.timeLimit_GetPerformanceScore - ms) / 1000 * 10;
            }

            /// <summary>
            /// Damage taken costs its points.
            /// </summary>
            public static int CountPlayerHurtScore(int hurtPoints, ScoreSetting setting)
            {
                return -Math.Max(0, hurtPoints);
            }
        }

        /// <summary>
        /// The breakdown shown with a level clear.
        /// </summary>
        [Serializable]
        public class ClearDetailsRecord
        {
        }

        /// <summary>
        /// One player's co-op score for a level clear.
        /// </summary>
        [Serializable]
        public class ClearScoreCoop
        {
        }

        /// <summary>
        /// Story progress: tutorial state, difficulty, the world-map cursor, gold and the records
        /// of unlocked levels by level id.
        /// </summary>
        [Serializable]
        public class StoryModeRecord
        {
            /// <summary>
            /// The saved copy of a level's results.
            /// </summary>
            [Serializable]
            public class LevelRecord
            {
                public int ID;
                public Flag32 missionClearFlags = new Flag32();
                public int bestTotal;
                public bool Ischallenge;
                public int bestrankeasy;
                public int bestranknormal;
                public int bestrankhard;
                public bool coopPassed;
                public int coopBestScore;
            }

            public bool tutorialModeOn;
            public Flag32 tutorialFlags = new Flag32();
            public DifficultyLevel diffLevel = DifficultyLevel.Normal;
            public int lastScrollIndex;
            public int lastLevelIndex;
            public float lastScrollControllerPos;
            public int gold;
            public Dictionary<int, LevelRecord> levelRecords = new Dictionary<int, LevelRecord>();
        }

        /// <summary>
        /// Play time of the current session, counted between Begin and End.
        /// </summary>
        private static readonly Stopwatch playTime = new Stopwatch();

        public static string CurrentSaveName { get; set; }

        /// <summary>
        /// A file name unique to the moment, led by the difficulty.
        /// </summary>
        public static string GetNewSaveName(DifficultyLevel level)
        {
            return string.Format("{0}_{1:yyyyMMddHHmmssfff}", level, DateTime.Now);
        }

        public static void BeginRecordPlayTime()
        {
            playTime.Start();
        }

        /// <summary>
        /// Stops counting; reset starts the next count from zero.
        /// </summary>
        public static void EndRecordPlayTime(bool reset)
        {
            playTime.Stop();
            if (reset)
            {
                playTime.Reset();
            }
        }

        public bool Vibration;
        public float VoiceLevel;
        public bool CutScene;
        public bool _iscomplete;
        public bool[] archievements;
        public StoryModeRecord storyRecrod;

        public GameSaveData()
        {
            ResetData();
        }

        /// <summary>
        /// Back to a new game: default options (cutscenes on), no achievements, empty story
        /// progress.
        /// </summary>
        public void ResetData()
        {
            this.Vibration = true;
            this.VoiceLevel = 1f;
            this.CutScene = true;
            this._iscomplete = false;
            this.archievements = new bool[12];
            this.storyRecrod = new StoryModeRecord();
        }
    }
}
