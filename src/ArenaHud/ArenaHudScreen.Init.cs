/*
 * Builds the arena HUD from its page file. The constructor stores the camera, game and model
 * cache, then InitHud loads the page, makes it the game context's screen and looks up each named
 * part through Find. Player panels are keyed by player index 0 and 1, the tip keeps its start and
 * end positions and its timings, and each boss set starts hidden with its bars, their starting
 * positions and portraits. Score popups come from a fixed pool, with an active list of the same
 * capacity.
 */
using System.Collections.Generic;
using AppHost;
using Engine.Base;
using Gameplay;
using GUIEngine;
using HurricaneX.UI;
using PauseMessage;
using EngineHosting;

namespace ArenaHud
{
    /// <summary>
    /// The HUD's construction: its page (Content/ui/hud.xml) and the parts found in it by name,
    /// the player panels, the boss bar sets, the curtain and the score popups' pool.
    /// </summary>
    partial class ArenaHudScreen
    {
        public const string HudPageFile = "hud.xml";

        /// <summary>
        /// The most bosses shown at once: the page holds sets Boss1 to Boss3, set n with bars
        /// Life0..Life(n-1) and images Portrait0..Portrait(n-1).
        /// </summary>
        public const int MaxBosses = 3;

        /// <summary>
        /// The tip drops this many pixels while it fades in.
        /// </summary>
        public const float TipDrop = 40f;

        /// <summary>
        /// Used as the capacity of both the popup pool and the list of active popups.
        /// </summary>
        public const int ScorePoolSize = 16;

        public ArenaHudScreen(Camera camera, MainGame mainGame, ModelCache modelCache)
        {
            this.camera = camera;
            this.mainGame = mainGame;
            this.modelCache = modelCache;
            // The HUD is fully built by the time the constructor returns.
            this.InitHud();
        }

        private void InitHud()
        {
            // Must come first: Find reads hudPage, so no other part of the HUD can be looked up
            // before this.
            this.hudPage = Page.FromFile(HudPageFile);
            GameContext.GetInstance().SetGameScreen(this.hudPage);
            this.player1Status = new PlayerStatusUI(this.Find("Player1"), true);
            this.player2Status = new PlayerStatusUI(this.Find("Player2"), false);
            this.playerStatusUIs = new Dictionary<int, PlayerStatusUI> { { 0, this.player1Status }, { 1, this.player2Status } };
            // A cast to the wrong type throws InvalidCastException, so each part's kind in the
            // page must match its cast here.
            this.tipLabel = (Label)this.Find("Tip");
            this.tipStartLeft = this.tipLabel.Left;
            this.tipStartTop = this.tipLabel.Top;
            // The fall ends TipDrop pixels below the page's own position; a tip placed at top 100
            // ends at 140.
            this.tipEndTop = this.tipStartTop + TipDrop;
            this.tipFadeInTime = 0.5f;
            this.tipHoldTime = 3f;
            // The three timings add up to 4.5 for a whole tip.
            this.tipFadeOutTime = 1f;
            this.tipLabel.Visible = false;
            this.timePage = this.Find("Time");
            this.timeLeftLabel = (IntLabel)this.Find("TimeLeft");
            this.targetsPage = this.Find("Targets");
            this.targetsCompletedLabel = (IntLabel)this.Find("TargetsCompleted");
            this.targetsMaxLabel = (IntLabel)this.Find("TargetsMax");
            this.targetsMaxPage = this.Find("TargetsMaxPage");
            this.imageTargetPage = this.Find("ImageTarget");
            this.imageTargetImage = (AdvancedImage)this.Find("ImageTargetImage");
            this.imageTargetMaxLabel = (IntLabel)this.Find("ImageTargetMax");
            this.imageTargetCurrentLabel = (IntLabel)this.Find("ImageTargetCurrent");
            this.imageTargetMaxPage = this.Find("ImageTargetMaxPage");
            this.objectivesPage = this.Find("Objectives");
            this.objectivesCompletedLabel = (IntLabel)this.Find("ObjectivesCompleted");
            this.objectivesMaxLabel = (IntLabel)this.Find("ObjectivesMax");
            this.bossLifePage = this.Find("BossLife");
            this.bossBars = new BossBarSet[MaxBosses];
            // Set index set is page Boss(set+1) and holds set+1 bars. Index 0 is Boss1 with Life0
            // only, and index 2 is Boss3 with Life0 to Life2.
            for (int set = 0; set < MaxBosses; set++)
            {
                Page bossPage = this.Find("Boss" + (set + 1));
                this.bossBars[set] = new BossBarSet
                {
                    BossPage = bossPage,
                    LifeBars = new Bar[set + 1],
                    LifePositions = new Microsoft.Xna.Framework.Point[set + 1],
                    PortraitImages = new AdvancedImage[set + 1],
                };
                for (int i = 0; i <= set; i++)
                {
                    this.bossBars[set].LifeBars[i] = (Bar)bossPage.FindChild("Life" + i, true);
                    // Each bar's starting position comes from the page layout, so it is read here
                    // before anything moves the bar.
                    this.bossBars[set].LifePositions[i] = new Microsoft.Xna.Framework.Point(this.bossBars[set].LifeBars[i].Left, this.bossBars[set].LifeBars[i].Top);
                    this.bossBars[set].PortraitImages[i] = (AdvancedImage)bossPage.FindChild("Portrait" + i, true);
                }
                bossPage.Visible = false;
            }
            this.scorePool = new ObjectPool<FloatingScore>(ScorePoolSize);
            // The pool and the active list share the same capacity.
            this.activeScores = new FastList<FloatingScore>(ScorePoolSize);
            this.scoreLabel = (IntLabel)this.Find("Score");
            this.performLevelLabel = (IntLabel)this.Find("PerformLevel");
            this.InitCurtain(this.hudPage);
            this.cashLabel = (IntLabel)this.Find("Cash");
        }

        /// <summary>
        /// Only valid once hudPage has been set by InitHud.
        /// </summary>
        private Page Find(string name)
        {
            return this.hudPage.FindChild(name, true);
        }

        partial class FloatingScore
        {
            /// <summary>
            /// A popup over the pool and list it returns itself to, its labels in the styles of
            /// the score and performance level.
            /// </summary>
            public FloatingScore(ObjectPool<FloatingScore> pool, FastList<FloatingScore> activeList)
            {
                this.pool = pool;
                // The popup keeps both the pool and the list so that it can return itself to them.
                this.activeList = activeList;
                GameContext context = GameContext.GetInstance();
                this.scoreLabel = new IntLabel { ColorSet = context.ScoreLabelStyle.ColorSet, FontSize = context.ScoreLabelStyle.FontSize };
                this.levelLabel = new Label { Text = context.LevelLabelStyle.Text, ColorSet = context.LevelLabelStyle.ColorSet, FontSize = context.LevelLabelStyle.FontSize };
                // The level value label gets none of the style settings the other two labels take.
                this.levelValueLabel = new IntLabel();
            }
        }
    }
}
