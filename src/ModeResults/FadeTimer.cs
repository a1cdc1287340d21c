using com.talrerex.HurricaneXOL.Protocols;
using Gameplay;
using GUIEngine;

namespace ModeResults
{
    /// <summary>
    /// One game mode's result screen: it keeps the chapter played and the last clear's records,
    /// and shows the mode's title, the chapter and the clear's scores (total, time, hurt) while it
    /// is active.
    /// </summary>
    internal class FadeTimer : ScreenBase
    {
        public const string PageFile = "result.xml";

        /// <summary>
        /// One player's half of the result.
        /// </summary>
        public class Result
        {
            public GameSaveData.ClearScoreCoop Score;

            public void Reset()
            {
                this.Score = null;
            }
        }

        public readonly Result First = new Result();
        public readonly Result Second = new Result();

        /// <summary>
        /// Set for a clear in a mode whose levels are all open (a result by winner, as versus).
        /// </summary>
        public bool HasOpenedAll;

        private readonly string title;
        private readonly string subtitle;
        private readonly string resultName;
        private string chapter = "";
        private string level = "";
        private GameSaveData.ClearRecord record;
        private GameSaveData.ClearDetailsRecord details;
        private bool upload;
        private bool showDetails;

        public FadeTimer(MainGame owner, string title, string subtitle, string resultName)
            : base(owner)
        {
            this.title = title;
            this.subtitle = subtitle;
            this.resultName = resultName;
        }

        protected override void Init()
        {
            this.Page = Page.FromFile(PageFile);
        }

        /// <summary>
        /// A level of that chapter starts: the last result is forgotten.
        /// </summary>
        public void Begin(string chapter)
        {
            this.chapter = chapter;
            this.First.Reset();
            this.Second.Reset();
        }

        /// <summary>
        /// Whether the result screen is up (play waits for it).
        /// </summary>
        public bool IsBusy()
        {
            return this.IsActive();
        }

        /// <summary>
        /// Whether the clear is one of a mode whose levels open one by one, so that clearing the
        /// last level leads to the ending.
        /// </summary>
        public bool OpensLevelsOneByOne()
        {
            return !this.HasOpenedAll;
        }

        /// <summary>
        /// Takes a clear's records; a clear that names no chapter keeps the one its level began.
        /// </summary>
        public void ChangeData(string chapterName, string levelName, GameSaveData.ClearRecord record, GameSaveData.ClearDetailsRecord details, GameSaveData.ClearScoreCoop localScore, GameSaveData.ClearScoreCoop webScore, bool upload)
        {
            this.chapter = chapterName ?? this.chapter;
            this.level = levelName;
            this.record = record;
            this.details = details;
            this.First.Score = localScore;
            this.Second.Score = webScore;
            this.upload = upload;
        }

        /// <summary>
        /// Whether the screen shows the level's line under the chapter.
        /// </summary>
        public void Setup(bool showDetails)
        {
            this.showDetails = showDetails;
        }

        public override void Activate()
        {
            string scores = this.record == null ? "" : string.Format("\n{0}\n{1}\n{2}", this.record.totalScore, this.record.timeScore, this.record.hurtScore);
            ((Label)this.Page.FindChild("Text", true)).Text = this.title + "\n" + this.subtitle + "\n" + this.chapter + (this.showDetails ? "\n" + this.level : "") + scores;
            base.Activate();
        }
    }
}
