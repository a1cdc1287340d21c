using GUIEngine;

namespace AppHost
{
    /// <summary>
    /// The looks of the HUD's score popups, read once from the labels of
    /// Content/ui/scorestyles.xml: Score, Level and Perform1 to Perform4 (one per performance
    /// level).
    /// </summary>
    public partial class GameContext
    {
        public const string ScoreStylesPage = "scorestyles.xml";

        private LabelBase scoreStyle;
        private Label levelStyle;
        private LabelBase[] performStyles;

        /// <summary>
        /// The score's look.
        /// </summary>
        public LabelBase ScoreLabelStyle
        {
            get { this.LoadScoreStyles(); return this.scoreStyle; }
        }

        /// <summary>
        /// The performance level's caption (its text and look).
        /// </summary>
        public Label LevelLabelStyle
        {
            get { this.LoadScoreStyles(); return this.levelStyle; }
        }

        /// <summary>
        /// The performance level value's look, per level 1 to 4.
        /// </summary>
        public LabelBase[] PerformLevelStyles
        {
            get { this.LoadScoreStyles(); return this.performStyles; }
        }

        private void LoadScoreStyles()
        {
            if (this.performStyles != null)
            {
                return;
            }
            Page page = Page.FromFile(ScoreStylesPage);
            this.scoreStyle = (LabelBase)page.FindChild("Score", true);
            this.levelStyle = (Label)page.FindChild("Level", true);
            LabelBase[] styles = new LabelBase[4];
            for (int i = 0; i < styles.Length; i++)
            {
                styles[i] = (LabelBase)page.FindChild("Perform" + (i + 1), true);
            }
            this.performStyles = styles;
        }
    }
}
