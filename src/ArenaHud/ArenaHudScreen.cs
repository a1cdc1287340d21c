/*
 * Drives the arena heads-up display. Each frame, UpdateHud handles keyboard pausing, the sliding
 * tip banner, the two curtain panels, both player status panels and the cash counter, and DrawHud
 * renders the HUD page and then the floating scores. Gameplay code pushes state in through setters
 * for boss bars, score, targets, objectives, time and cash, and these write straight into the
 * labels and pages held in fields. Floating scores are pooled: CreateDynamicScore reuses a pooled
 * instance or builds one, places it at a projected screen point and adds it to the active list,
 * and Release hands it back. Nearly every member reads these fields directly, so they must be
 * populated before use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GUIEngine;
using com.talrerex.HurricaneXOL.Protocols;
using com.talrerex.HurricaneXOL.Protocols.Input;
using Microsoft.Xna.Framework.Input;
using Engine.Base;
using GUIEngine.AnimationControl;
using HurricaneX.UI;
using AppHost;
using Gameplay;
using PauseMessage;
using EngineHosting;

namespace ArenaHud
{
    /// <summary>
    /// 界面显示相关事务
    /// </summary>
    partial class ArenaHudScreen : IGameUI
    {
        /// <summary>
        /// Holds one boss-bar layout. SetBossCount shows only the set at position count-1, so each
        /// set carries its own copy of every slot it displays.
        /// </summary>
        struct BossBarSet
        {
            /// <summary>
            /// Container page for this set; toggling it shows or hides the whole layout at once.
            /// </summary>
            public Page BossPage;
            /// <summary>
            /// One bar per boss slot. Fill and delta lengths are computed in pixels from each bar's
            /// Width.
            /// </summary>
            public Bar[] LifeBars;
            /// <summary>
            /// Resting position of each bar. SetBossLifeOffset adds its offsets to these values, so
            /// repeated offsets do not accumulate.
            /// </summary>
            public Microsoft.Xna.Framework.Point[] LifePositions;
            /// <summary>
            /// Portrait per slot; SetBossName sets its file and picks its source region from
            /// GameConstant.portraits.
            /// </summary>
            public AdvancedImage[] PortraitImages;
        }

        #region Delegates

        /// <summary>
        /// Returns the tutorial tip object from the shared game context; this class keeps no state
        /// for it.
        /// </summary>
        public IGameTip CreateGameTip()
        {
            return GameContext.GetInstance().GetTutorialTip();
        }
        #endregion

        private Camera camera;
        private Page hudPage;
        private PlayerStatusUI player1Status;
        private PlayerStatusUI player2Status;
        /// <summary>
        /// Index of the active player; nothing in this part reads or writes it.
        /// </summary>
        private int activePlayer;
        /// <summary>
        /// Maps a player index to its status panel. GetPlayerUI returns null for an index that is
        /// not present.
        /// </summary>
        private Dictionary<int, PlayerStatusUI> playerStatusUIs;
        private MainGame mainGame;
        private Label tipLabel;
        /// <summary>
        /// Horizontal start of the tip banner. At fade-out the banner slides from here toward x =
        /// 1280.
        /// </summary>
        private float tipStartLeft;
        /// <summary>
        /// Vertical position the tip banner eases down or up to during fade-in, and stays at
        /// afterwards.
        /// </summary>
        private float tipEndTop;
        private float tipStartTop;
        private float tipFadeInTime;
        private float tipFadeOutTime;
        private float tipHoldTime;
        /// <summary>
        /// Seconds since ShowMessage last restarted the tip. UpdateTip compares it against the
        /// fade-in, hold and fade-out lengths added in sequence.
        /// </summary>
        private float tipElapsed;
        private Label infoLabel;
        private IntLabel infoValueLabel;
        private Page timePage;
        private IntLabel timeLeftLabel;
        private Page targetsPage;
        private IntLabel targetsCompletedLabel;
        private IntLabel targetsMaxLabel;
        private Page targetsMaxPage;
        private Page imageTargetPage;
        private AdvancedImage imageTargetImage;
        private IntLabel imageTargetMaxLabel;
        private IntLabel imageTargetCurrentLabel;
        private Page imageTargetMaxPage;
        private Page objectivesPage;
        private IntLabel objectivesCompletedLabel;
        private IntLabel objectivesMaxLabel;
        /// <summary>
        /// While true, UpdateHud waits for Escape or Enter to resume and DrawHud draws only the
        /// model cache.
        /// </summary>
        private bool paused;
        private ModelCache modelCache;

        /// <summary>
        /// Last count passed to SetBossCount; a repeated call with the same count returns early.
        /// </summary>
        private int bossCount;

        private BossBarSet[] bossBars;

        private Page bossLifePage;
        private FastList<FloatingScore> activeScores;
        private ObjectPool<FloatingScore> scorePool;
        private IntLabel scoreLabel;
        private IntLabel performLevelLabel;

        /// <summary>
        /// Curtain openness from 0 to 1. UpdateCurtain moves it toward 1 while curtainOn is set and
        /// toward 0 otherwise, scaled by curtainInterval.
        /// </summary>
        float curtainProgress;

        /// <summary>
        /// Seconds for a full curtain sweep. At 0.01 or less, the panels snap straight to their end
        /// state.
        /// </summary>
        float curtainInterval;

        /// <summary>
        /// X holds the hidden Top of the upper panel, and Y its shown Top. Both are set by
        /// InitCurtain.
        /// </summary>
        Microsoft.Xna.Framework.Point curtainUpRange;

        /// <summary>
        /// X holds the hidden Top of the lower panel, and Y its shown Top.
        /// </summary>
        Microsoft.Xna.Framework.Point curtainDownRange;

        bool curtainOn;

        Panel curtainUp;

        Panel curtainDown;

        Label cashTitleLabel;
        IntLabel cashLabel;

        AnimationChain cashJumpAnimation, cashJumpAnimation2;

        /// <summary>
        /// Seconds since the cash value last changed or the repeat animation last ran. UpdateCash
        /// replays "NewCashJump2" once it passes 2.
        /// </summary>
        float cashTimer;

        #region IGameUI Members

        public Page HudPage()
        {
            return this.hudPage;
        }

        #region 角色提示信息

        /// <summary>
        /// Restarts the tip banner: it sets both texts, zeroes the alpha of the label and its two
        /// children, and puts the banner at its start point so UpdateTip can replay the full
        /// fade-in. It also resets the curtain and both player panels. An empty title with an empty
        /// text hides the banner. When the text language is Traditional_Chinese, the banner is
        /// hidden whatever was passed.
        /// </summary>
        public void ShowMessage(string title, string text)
        {
            this.tipLabel.Text = title;
            // Child 1 holds the detail text, and child 0 is faded along with it. UpdateTip relies
            // on the same child order.
            Label detailLabel = this.tipLabel.GetChild(1) as Label;
            detailLabel.Text = text;

            this.tipLabel.Alpha = 0;
            detailLabel.Alpha = 0;
            this.tipLabel.GetChild(0).Alpha = 0;
            this.tipLabel.Visible = true;

            this.tipElapsed = 0f;
            this.tipLabel.Left = (int)this.tipStartLeft;
            this.tipLabel.Top = (int)this.tipStartTop;

            ResetCurtain();

            if (title == "" && text == "")
            {
                this.tipLabel.Visible = false;
            }

            if (this.player1Status != null)
            {
                this.player1Status.Reset();
            }
            if (this.player2Status != null)
            {
                this.player2Status.Reset();
            }

            if (this.mainGame.Language.GetTextLanguage() == Language.Traditional_Chinese)
            {
                this.tipLabel.Visible = false;
            }
        }

        /// <summary>
        /// Runs the tip through three phases, measured from ShowMessage. Example with fade-in 0.5
        /// s: at 0.25 s progress is 0.5, the sine ease gives 0.707, so alpha is 180 and Top is
        /// 70.7% of the way from start to end. During hold, alpha is 255. During fade-out, alpha
        /// falls linearly while Left slides toward 1280; after that the banner is hidden.
        /// </summary>
        private void UpdateTip(float elapsedTime)
        {
            if (!this.tipLabel.Visible)
            {
                return;
            }
            this.tipElapsed += elapsedTime;

            byte alpha = 0xff;

            if (this.tipElapsed < this.tipFadeInTime)
            {
                float progress = this.tipElapsed / this.tipFadeInTime;
                // The sine ease makes the banner move fastest at the start and slow as it reaches
                // tipEndTop.
                progress = (float)System.Math.Sin(progress * (float)(System.Math.PI / 2.0));
                alpha = (byte)(progress * (float)0xff);
                this.tipLabel.Top = (int)(this.tipStartTop * (1f - progress) + this.tipEndTop * progress);
            }
            else if (this.tipElapsed < this.tipFadeInTime + this.tipHoldTime)
            {
                this.tipLabel.Top = (int)this.tipEndTop;
            }
            else if (this.tipElapsed < this.tipFadeInTime + this.tipHoldTime + this.tipFadeOutTime)
            {
                float fadeTime = (this.tipElapsed - this.tipFadeInTime - this.tipHoldTime) / this.tipFadeOutTime;
                alpha = (byte)((1f - fadeTime) * (float)0xff);
                this.tipLabel.Top = (int)this.tipEndTop;
                // Linear slide: at fadeTime 0.5, Left sits halfway between tipStartLeft and 1280.
                this.tipLabel.Left = (int)(1280f * fadeTime + this.tipStartLeft * (1f - fadeTime));
            }
            else
            {
                alpha = 0;
                this.tipLabel.Visible = false;
            }

            // The same alpha goes to the label and both children so the title, the detail text and
            // child 0 fade together.
            this.tipLabel.Alpha = alpha;
            this.tipLabel.GetChild(0).Alpha = alpha;
            this.tipLabel.GetChild(1).Alpha = alpha;
        }
        #endregion

        public bool GetPaused()
        {
            return this.paused;
        }

        public void SetPaused(bool value)
        {
            this.paused = value;
        }

        /// <summary>
        /// Per-frame HUD step. F1 pauses the arena. While paused, Escape or Enter resumes it; the
        /// resume check runs in the same frame, so F1 and Enter together resume at once. The tip,
        /// curtain, player panels and cash timer are then updated whether or not the game is
        /// paused. Pad 0 feeds player 1 and pad 1 feeds player 2.
        /// </summary>
        public void UpdateHud(float elapsedTime)
        {
            if (VirtualGamePadManager.Instance.GetKeyboardPressed(Keys.F1))
            {
                this.paused = true;
                GameContext.GetInstance().GetGame().GetArena().PauseArena();
            }
            if (this.paused)
            {
                if (VirtualGamePadManager.Instance.GetKeyboardPressed(Keys.Escape) ||
                    VirtualGamePadManager.Instance.GetKeyboardPressed(Keys.Enter))
                {
                    this.paused = false;
                    GameContext.GetInstance().GetGame().GetArena().ResumeFromPause();
                }
            }
            this.UpdateTip(elapsedTime);
            this.UpdateCurtain(elapsedTime);

            this.player1Status.UpdateEnemyLife(elapsedTime);
            this.player2Status.UpdateEnemyLife(elapsedTime);
            this.player1Status.Update(elapsedTime, VirtualGamePadManager.Instance.GetPad(0));
            this.player2Status.Update(elapsedTime, VirtualGamePadManager.Instance.GetPad(1));
            UpdateCash(elapsedTime);
        }

        public bool Visible
        {
            get
            {
                return this.hudPage.Visible;
            }
            set
            {
                this.hudPage.Visible = value;
            }
        }


        #region UI 相关接口

        public bool BossLifeVisible
        {
            get
            {
                return this.bossLifePage.Visible;
            }
            set
            {
                this.bossLifePage.Visible = value;
            }
        }

        /// <summary>
        /// Shows only the boss-bar set at count-1 and hides every other set; a count of 0 hides all
        /// of them. A count larger than the number of sets throws. By then bossCount already holds
        /// the new value, so repeating the same count returns early instead of throwing again.
        /// </summary>
        public void SetBossCount(int count)
        {
            if (this.bossCount == count)
                return;
            this.bossCount = count;
            if (count > this.bossBars.Length)
            {
                throw new Exception("Boss too many");
            }

            for (int i = 0; i < this.bossBars.Length; i++)
            {
                this.bossBars[i].BossPage.Visible = false;
            }
            if (count > 0)
            {
                this.bossBars[count - 1].BossPage.Visible = true;
            }
        }

        /// <summary>
        /// Writes the portrait for slot index into every set at position index or higher, so each
        /// layout that displays that slot stays in sync. An empty name hides the portrait.
        /// Otherwise the file is set to "UI\Boss\" plus the name, and the source region is looked
        /// up with the lower-cased name, which must be a key in GameConstant.portraits.
        /// </summary>
        public void SetBossName(int index, string name)
        {
            for (int set = 0; set < this.bossBars.Length; set++)
            {
                if (index <= set)
                {
                    if (name == "")
                    {
                        this.bossBars[set].PortraitImages[index].Visible = false;
                    }
                    else
                    {
                        this.bossBars[set].PortraitImages[index].Visible = true;
                        this.bossBars[set].PortraitImages[index].File = "UI\\Boss\\" + name + ".png";
                        Microsoft.Xna.Framework.Rectangle region = GameConstant.portraits[name.ToLower()];
                        this.bossBars[set].PortraitImages[index].SrcRegion = region;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the filled length of slot index in every set that has that slot. Example: a bar
        /// Width of 200 and a ratio of 0.37 give ValueLength 74, with the cast truncating. A ratio
        /// outside 0 to 1 is not clamped here.
        /// </summary>
        public void SetBossLife(int index, float ratio)
        {
            for (int set = 0; set < this.bossBars.Length; set++)
            {
                if (index <= set)
                {
                    this.bossBars[set].LifeBars[index].ValueLength = (int)((float)this.bossBars[set].LifeBars[index].Width * ratio);
                }
            }
        }

        public void SetBossLifeColor(int index, Microsoft.Xna.Framework.Color color)
        {
            for (int set = 0; set < this.bossBars.Length; set++)
            {
                if (index <= set)
                {
                    this.bossBars[set].LifeBars[index].ValueColor = color;
                }
            }
        }

        /// <summary>
        /// Sets the delta segment the same way as SetBossLife: Width times ratio, truncated,
        /// applied to every set that has the slot.
        /// </summary>
        public void SetBossDeltaLife(int index, float ratio)
        {
            for (int set = 0; set < this.bossBars.Length; set++)
            {
                if (index <= set)
                {
                    this.bossBars[set].LifeBars[index].DeltaLength = (int)((float)this.bossBars[set].LifeBars[index].Width * ratio);
                }
            }
        }

        public void SetBossDeltaLifeColor(int index, Microsoft.Xna.Framework.Color color)
        {
            for (int set = 0; set < this.bossBars.Length; set++)
            {
                if (index <= set)
                {
                    this.bossBars[set].LifeBars[index].DeltaColor = color;
                }
            }
        }

        /// <summary>
        /// Places the bar relative to its stored resting position. For example, offsets (4, -2) on
        /// a bar stored at (100, 50) put it at (104, 48), however many times the call is repeated.
        /// </summary>
        public void SetBossLifeOffset(int index, int offsetX, int offsetY)
        {
            for (int set = 0; set < this.bossBars.Length; ++set)
            {
                if (index <= set)
                {
                    this.bossBars[set].LifeBars[index].Left = this.bossBars[set].LifePositions[index].X + offsetX;
                    this.bossBars[set].LifeBars[index].Top = this.bossBars[set].LifePositions[index].Y + offsetY;
                }
            }
        }


        #region Score Data

        public int CurrentScore
        {
            get
            {
                return this.scoreLabel.Value;
            }
            set
            {
                this.scoreLabel.Value = value;
            }
        }

        /// <summary>
        /// The level label is visible only for values above zero, so setting 0 or a negative value
        /// hides it.
        /// </summary>
        public int CurrentPerformLevel
        {
            get
            {
                return this.performLevelLabel.Value;
            }
            set
            {
                this.performLevelLabel.Value = value;
                this.performLevelLabel.Visible = this.performLevelLabel.Value > 0;
            }
        }
        #endregion
        #endregion

        #region Animation
        /// <summary>
        /// 绘制，由于希望在最前面绘制，需要重载
        /// </summary>
        /// <param name="elapsedTime"></param>
        public void DrawHud(float elapsedTime)
        {
            // While paused, only the model cache is drawn. The HUD page and floating scores are
            // skipped, but UpdateHud keeps ticking.
            if (this.paused)
            {
                this.modelCache.Draw(elapsedTime);
                return;
            }
            this.hudPage.Draw(GameContext.GetInstance().GetDisplay(), elapsedTime);
            this.DrawScores(elapsedTime);
        }

        /// <summary>
        /// Draws every active floating score after the HUD page so they appear on top. A hidden HUD
        /// hides them too.
        /// </summary>
        private void DrawScores(float elapsedTime)
        {
            if (!this.hudPage.Visible)
            {
                return;
            }
            for (int i = 0; i < this.activeScores.Count; i++)
            {
                this.activeScores.Data[i].DrawScore(elapsedTime);
            }
        }

        /// <summary>
        /// Takes a floating score from the pool, or builds one bound to the pool and active list
        /// when the pool returns nothing. It sets its values, projects the world position through
        /// the game camera, and scales the result by 1280 and 720 into label coordinates. Example:
        /// screen position (0.5, 0.25) gives posX 640 and posY 180, which are also returned through
        /// the out parameters. The score stays in activeScores until Release is called on it.
        /// </summary>
        public IDynamicScore CreateDynamicScore(Microsoft.Xna.Framework.Vector3 position, int score, int scoreLevel, int performLevel, out int posX, out int posY)
        {
            FloatingScore dynamicScore = null;
            this.scorePool.GetObject(ref dynamicScore);
            if (dynamicScore == null)
            {
                dynamicScore = new FloatingScore(this.scorePool, this.activeScores);
            }
            dynamicScore.SetScoreValues(score, scoreLevel, performLevel);

            Microsoft.Xna.Framework.Vector2 screenPos;
            this.camera.GetGameCamera().GetScreenPosition(position, out screenPos);
            posX = (int)(screenPos.X * 1280f);
            posY = (int)(screenPos.Y * 720);

            dynamicScore.SetLocation(posX, posY);
            this.activeScores.Add(dynamicScore);
            return dynamicScore;
        }
        #endregion

        #region DynamicNumUI

        partial class FloatingScore : IDynamicScore
        {
            /// <summary>
            /// Horizontal centre of the combined score and level group; UpdateLayout centres the
            /// row on this.
            /// </summary>
            int centerX;
            /// <summary>
            /// Y of the shared text baseline; AlignToBaseline derives each label's Top from it.
            /// </summary>
            int baselineY;
            ObjectPool<FloatingScore> pool;
            FastList<FloatingScore> activeList;
            /// <summary>
            /// Clamped to at most 4. Values of zero or less mean no level labels are shown or laid
            /// out.
            /// </summary>
            int performLevel;
            IntLabel scoreLabel;
            Label levelLabel;
            IntLabel levelValueLabel;

            /// <summary>
            /// Clamps performLevel to 4, so 6 becomes 4 and uses PerformLevelStyles[3]. A level of
            /// zero or less hides both level labels. Otherwise the level label and the value label
            /// share that style's colour set, and the value label takes its font size.
            /// </summary>
            public void SetScoreValues(int score, int scoreLevel, int performLevel)
            {
                this.levelValueLabel.Value = scoreLevel;
                this.scoreLabel.Value = score;
                this.performLevel = System.Math.Min(4, performLevel);
                if (this.performLevel <= 0)
                {
                    this.levelLabel.Visible = false;
                    this.levelValueLabel.Visible = false;
                }
                else
                {
                    this.levelLabel.Visible = true;
                    this.levelValueLabel.Visible = true;
                    this.levelValueLabel.ColorSet = this.levelLabel.ColorSet = GameContext.GetInstance().PerformLevelStyles[this.performLevel - 1].ColorSet;
                    this.levelValueLabel.FontSize = GameContext.GetInstance().PerformLevelStyles[this.performLevel - 1].FontSize;
                }
            }

            /// <summary>
            /// Draws the score label, then the two level labels only when the level label is
            /// visible, which SetScoreValues ties to performLevel.
            /// </summary>
            public void DrawScore(float elapsedTime)
            {
                this.scoreLabel.Draw(GameContext.GetInstance().GetDisplay(), elapsedTime);
                if (this.levelLabel.Visible)
                {
                    this.levelLabel.Draw(GameContext.GetInstance().GetDisplay(), elapsedTime);
                    this.levelValueLabel.Draw(GameContext.GetInstance().GetDisplay(), elapsedTime);
                }
            }

            /// <summary>
            /// Returns this instance to the pool and drops it from the active list, so it is no
            /// longer drawn. It must not be used after this until the pool hands it out again.
            /// </summary>
            public void Release()
            {
                pool.PutObject(this);
                activeList.Remove(this);
            }

            /// <summary>
            /// Stores the anchor point and lays the labels out around it at once, so calls to
            /// SetLocation must come after SetScoreValues for the widths to match the text.
            /// </summary>
            public void SetLocation(int x, int y)
            {
                this.centerX = x;
                this.baselineY = y;
                this.UpdateLayout();
            }

            /// <summary>
            /// Scales each font from its base style by value. For example, a base of 32 at 1.5
            /// gives 48, truncated to int. The level labels are resized only when performLevel is
            /// above zero. UpdateLayout then recentres the row at the new sizes.
            /// </summary>
            public float Size
            {
                set
                {
                    if (this.performLevel > 0)
                    {
                        this.levelLabel.FontSize = (int)(GameContext.GetInstance().LevelLabelStyle.FontSize * value);
                        this.levelLabel.UpdateTextRegion(GameContext.GetInstance().GetDisplay());
                        this.levelValueLabel.FontSize = (int)(GameContext.GetInstance().PerformLevelStyles[this.performLevel - 1].FontSize * value);
                        this.levelValueLabel.UpdateTextRegion(GameContext.GetInstance().GetDisplay());
                        this.levelValueLabel.Left = this.levelLabel.Width;
                        this.levelValueLabel.Top = this.levelLabel.Height - this.levelValueLabel.Height;
                    }
                    this.scoreLabel.FontSize = (int)(GameContext.GetInstance().ScoreLabelStyle.FontSize * value);
                    this.UpdateLayout();
                }
            }

            /// <summary>
            /// Maps 0 to 1 onto a byte alpha, with 0.5 giving 127. It rebuilds the normal and
            /// highlight colours of all three labels, keeping their RGB, so the whole score fades
            /// together.
            /// </summary>
            public float Alpha
            {
                set
                {
                    byte alpha = (byte)(value * (float)0xff);
                    this.scoreLabel.Color = new Microsoft.Xna.Framework.Color(this.scoreLabel.Color.R, this.scoreLabel.Color.G, this.scoreLabel.Color.B, alpha);
                    this.scoreLabel.HighlightColor = new Microsoft.Xna.Framework.Color(this.scoreLabel.HighlightColor.R, this.scoreLabel.HighlightColor.G, this.scoreLabel.HighlightColor.B, alpha);
                    this.levelLabel.Color = new Microsoft.Xna.Framework.Color(this.levelLabel.Color.R, this.levelLabel.Color.G, this.levelLabel.Color.B, alpha);
                    this.levelLabel.HighlightColor = new Microsoft.Xna.Framework.Color(this.levelLabel.HighlightColor.R, this.levelLabel.HighlightColor.G, this.levelLabel.HighlightColor.B, alpha);
                    this.levelValueLabel.Color = new Microsoft.Xna.Framework.Color(this.levelValueLabel.Color.R, this.levelValueLabel.Color.G, this.levelValueLabel.Color.B, alpha);
                    this.levelValueLabel.HighlightColor = new Microsoft.Xna.Framework.Color(this.levelValueLabel.HighlightColor.R, this.levelValueLabel.HighlightColor.G, this.levelValueLabel.HighlightColor.B, alpha);
                }
            }

            /// <summary>
            /// Measures the total row width, then starts the score label so the row is centred on
            /// centerX. Example: widths 60, 20 and 30 make 110, so the score's Left is centerX -
            /// 55, the level label starts at +60 and the value label at +80. Each label is then
            /// aligned to the shared baseline.
            /// </summary>
            private void UpdateLayout()
            {
                this.scoreLabel.UpdateTextRegion(GameContext.GetInstance().GetDisplay());
                int num = this.scoreLabel.Width;
                if (this.performLevel > 0)
                {
                    this.levelLabel.UpdateTextRegion(GameContext.GetInstance().GetDisplay());
                    this.levelValueLabel.UpdateTextRegion(GameContext.GetInstance().GetDisplay());
                    num += this.levelLabel.Width + this.levelValueLabel.Width;
                }
                this.scoreLabel.Left = this.centerX - num / 2;
                this.AlignToBaseline(this.scoreLabel, this.baselineY);
                if (this.performLevel > 0)
                {
                    this.levelLabel.Left = this.scoreLabel.Left + this.scoreLabel.Width;
                    this.levelValueLabel.Left = this.levelLabel.Left + this.levelLabel.Width;
                    this.AlignToBaseline(this.levelLabel, this.baselineY);
                    this.AlignToBaseline(this.levelValueLabel, this.baselineY);
                }
            }

            /// <summary>
            /// Raises the label so its baseline lands on the given y, using the label's font entry
            /// in Display.FontAlignmentBottomLines as a fraction over 64. Example: height 32 and an
            /// entry of 48 give 24, so Top is baseline - 24.
            /// </summary>
            private void AlignToBaseline(LabelBase label, int baseline)
            {
                label.Top = baseline - label.Height * Display.FontAlignmentBottomLines[label.FontIndex] / 64;
            }
        }
        #endregion


        #region Page: Targets
        public bool ImageTargetVisible
        {
            get
            {
                return this.imageTargetPage.Visible;
            }
            set
            {
                this.imageTargetPage.Visible = value;
            }
        }

        /// <summary>
        /// The setter skips reloading when the value matches the one cached in UserProperty.
        /// Otherwise it loads the file and takes the portrait key from the second
        /// backslash-separated segment, minus its last four characters, lower-cased. Example:
        /// "A\B.png" gives "b". The value therefore needs at least one backslash and a matching key
        /// in GameConstant.portraits. The getter returns File, not the cached UserProperty.
        /// </summary>
        public string ImageTargetInfo
        {
            get
            {
                return this.imageTargetImage.File;
            }
            set
            {
                if (this.imageTargetImage.UserProperty != value)
                {
                    this.imageTargetImage.File = value;
                    string[] parts = value.Split('\\');
                    this.imageTargetImage.SrcRegion = GameConstant.portraits[parts[1].Substring(0, parts[1].Length - 4).ToLower()];
                    this.imageTargetImage.UserProperty = value;
                }
            }
        }

        public int ImageTargetMax
        {
            get
            {
                return this.imageTargetMaxLabel.Value;
            }
            // A maximum of 0 hides the max page and its label, so only the current count shows;
            // any other value shows both.
            set
            {
                this.imageTargetMaxLabel.Value = value;
                if (value == 0)
                {
                    this.imageTargetMaxPage.Visible = false;
                    this.imageTargetMaxLabel.Visible = false;
                }
                else
                {
                    this.imageTargetMaxPage.Visible = true;
                    this.imageTargetMaxLabel.Visible = true;
                }
            }
        }

        public int ImageTargetCurrent
        {
            get
            {
                return this.imageTargetCurrentLabel.Value;
            }
            set
            {
                this.imageTargetCurrentLabel.Value = value;
            }
        }

        #endregion

        #region Page: Objectives
        public bool ObjectivesVisible
        {
            get
            {
                return this.objectivesPage.Visible;
            }
            set
            {
                this.objectivesPage.Visible = value;
            }
        }

        public int ObjectivesMax
        {
            get
            {
                return this.objectivesMaxLabel.Value;
            }
            set
            {
                this.objectivesMaxLabel.Value = value;
            }
        }

        public int ObjectivesCompleted
        {
            get
            {
                return this.objectivesCompletedLabel.Value;
            }
            set
            {
                this.objectivesCompletedLabel.Value = value;
            }
        }

        #endregion
        public bool TimeVisible
        {
            get
            {
                return this.timePage.Visible;
            }
            set
            {
                this.timePage.Visible = value;
            }
        }

        public int TimeLeft
        {
            get
            {
                return this.timeLeftLabel.Value;
            }
            set
            {
                this.timeLeftLabel.Value = value;
            }
        }

        public bool TargetsVisible
        {
            get
            {
                return this.targetsPage.Visible;
            }
            set
            {
                this.targetsPage.Visible = value;
            }
        }

        public int TargetsMax
        {
            get
            {
                return this.targetsMaxLabel.Value;
            }
            // Same rule as ImageTargetMax: 0 hides the maximum display, and any other value shows
            // it.
            set
            {
                this.targetsMaxLabel.Value = value;
                if (value == 0)
                {
                    this.targetsMaxPage.Visible = false;
                    this.targetsMaxLabel.Visible = false;
                }
                else
                {
                    this.targetsMaxPage.Visible = true;
                    this.targetsMaxLabel.Visible = true;
                }
            }
        }

        public int TargetsCompleted
        {
            get
            {
                return this.targetsCompletedLabel.Value;
            }
            set
            {
                this.targetsCompletedLabel.Value = value;
            }
        }

        /// <summary>
        /// Sizes the completed count relative to the max label. Example: a max font of 24 with
        /// value 1.5 gives 36.
        /// </summary>
        public float TargetsCompleteSize
        {
            set
            {
                this.targetsCompletedLabel.FontSize = (int)((float)this.targetsMaxLabel.FontSize * value);
            }
        }
        /// <summary>
        /// Turning the curtain on makes both panels visible so UpdateCurtain starts animating them
        /// toward open. Turning it off only clears the flag; UpdateCurtain slides them back and
        /// hides them once alpha reaches zero. Assigning the current value does nothing.
        /// </summary>
        public bool CurtainOn
        {
            get
            {
                return this.curtainOn;
            }
            set
            {
                if (this.curtainOn == value)
                    return;

                this.curtainOn = value;

                if (this.curtainOn)
                {
                    this.curtainUp.Visible = true;
                    this.curtainDown.Visible = true;
                }
            }
        }

        /// <summary>
        /// Puts both panels back at their hidden positions and hides them at once, so UpdateCurtain
        /// stops animating until CurtainOn shows them again.
        /// </summary>
        private void ResetCurtain()
        {
            this.curtainUp.Top = this.curtainUpRange.X;
            this.curtainDown.Top = this.curtainDownRange.X;
            this.curtainUp.Visible = false;
            this.curtainDown.Visible = false;
        }

        public float CurtainChangeInterval
        {
            get
            {
                return this.curtainInterval;
            }
            set
            {
                this.curtainInterval = value;
            }
        }

        /// <summary>
        /// Looks up the two panels on the page and records their layout positions as the shown
        /// positions. The upper panel's hidden position is one panel height higher. The lower
        /// panel's hidden position is lower by the upper panel's height. Both start hidden and off.
        /// </summary>
        private void InitCurtain(Page page)
        {
            this.curtainUp = page.FindChild("Curtain:MiddleUp", false) as GUIEngine.Panel;
            this.curtainDown = page.FindChild("Curtain:MiddleDown", false) as GUIEngine.Panel;

            this.curtainUpRange = new Microsoft.Xna.Framework.Point(this.curtainUp.Top - this.curtainUp.Height, this.curtainUp.Top);
            this.curtainDownRange = new Microsoft.Xna.Framework.Point(this.curtainDown.Top + this.curtainUp.Height, this.curtainDown.Top);

            this.curtainUp.Top = this.curtainUpRange.X;
            this.curtainDown.Top = this.curtainDownRange.X;
            this.curtainUp.Visible = false;
            this.curtainDown.Visible = false;
            this.curtainOn = false;
        }

        /// <summary>
        /// Does nothing while the upper panel is hidden. With a nonzero interval, progress changes
        /// by elapsed time over the interval each frame; for example, 0.1 s over 0.5 s moves it
        /// 0.2. Both panels are placed by interpolating between their ranges. Alpha doubles with
        /// progress, so the curtain is fully opaque from progress 0.5 onward. When closing, the
        /// panels hide once alpha drops to zero.
        /// </summary>
        private void UpdateCurtain(float elapsedTime)
        {
            if (!this.curtainUp.Visible)
            {
                return;
            }
            if (this.curtainInterval <= 0.01f)
            {
                this.curtainUp.Top = this.curtainOn ? this.curtainUpRange.Y : this.curtainUpRange.X;
                this.curtainDown.Top = this.curtainOn ? this.curtainDownRange.Y : this.curtainDownRange.X;
                this.curtainUp.Visible = this.curtainOn;
                this.curtainDown.Visible = this.curtainOn;
            }
            else
            {
                float step = elapsedTime / this.curtainInterval;
                this.curtainProgress = (this.curtainOn ? (this.curtainProgress + step) : (this.curtainProgress - step));
                if (this.curtainProgress < 0f)
                {
                    this.curtainProgress = 0f;
                }
                if (this.curtainProgress > 1f)
                {
                    this.curtainProgress = 1f;
                }
                float progress = this.curtainProgress;
                this.curtainUp.Top = (int)((float)this.curtainUpRange.X * (1f - progress) + (float)this.curtainUpRange.Y * progress);
                this.curtainDown.Top = (int)((float)this.curtainDownRange.X * (1f - progress) + (float)this.curtainDownRange.Y * progress);
                byte alpha = (byte)System.Math.Min(255f, progress * 2f * 255f);
                Microsoft.Xna.Framework.Color color = new Microsoft.Xna.Framework.Color(0, 0, 0, (int)alpha);
                this.curtainUp.SetUniformColor(color);
                this.curtainDown.SetUniformColor(color);
                if (alpha == 0 && !this.curtainOn)
                {
                    this.curtainUp.Visible = false;
                    this.curtainDown.Visible = false;
                }
            }
        }

        public void OnAccquireArchievements(int id, float progress)
        {
        }

        public void HandleBossStateChanged(bool state)
        {
        }

        public void OnHudReset()
        {
        }

        public void ShowFormattedText(string format, params object[] args)
        {
        }

        #endregion

        /// <summary>
        /// Returns the status panel registered for that index, or null when there is none, because
        /// TryGetValue leaves the out value at its default.
        /// </summary>
        public IPlayerStatusUI GetPlayerUI(int index)
        {
            PlayerStatusUI result;
            this.playerStatusUIs.TryGetValue(index, out result);
            return result;
        }

        /// <summary>
        /// Setting true makes the cash label and its "CountText" child fully opaque. If the label
        /// sits left of -300, as UpdateCash leaves it after a fade-out, the "NewCashJump" animation
        /// replays. Setting false changes nothing.
        /// </summary>
        public bool ShowCash
        {
            get
            {
                return this.cashLabel.Visible;
            }
            set
            {
                if (value)
                {
                    this.cashLabel.Visible = true;
                    this.cashLabel.Alpha = 255;
                    this.cashLabel.FindChild("CountText", true).Alpha = 255;
                    if (this.cashLabel.Left < -300)
                    {
                        this.hudPage.RunAnimation("NewCashJump");
                    }
                }
            }
        }

        /// <summary>
        /// Only a changed amount has any effect. It restarts the repeat timer and shows the counter
        /// when the amount is above zero; an amount of zero leaves visibility as it was.
        /// </summary>
        public void SetCash(int amount)
        {
            if (this.cashLabel.Value != amount)
            {
                this.cashLabel.Value = amount;
                this.ShowCash = (amount > 0);
                this.cashTimer = 0f;
            }
        }

        /// <summary>
        /// While the counter is visible, "NewCashJump2" replays every 2 seconds unless the arena is
        /// paused. Once the label's alpha has reached zero, it is hidden, made opaque again and
        /// moved to Left -320. That position lies below -300, so the next ShowCash replays the
        /// entry animation.
        /// </summary>
        private void UpdateCash(float elapsedTime)
        {
            if (this.ShowCash)
            {
                this.cashTimer += elapsedTime;
                if (this.cashTimer > 2f && !GameContext.GetInstance().GetGame().IsArenaPaused())
                {
                    this.hudPage.RunAnimation("NewCashJump2");
                    this.cashTimer = 0f;
                }
            }
            if (this.cashLabel.Alpha == 0)
            {
                this.cashLabel.Visible = false;
                this.cashLabel.Alpha = 255;
                this.cashLabel.Left = -320;
            }
            GameContext.GetInstance().GetGame().IsArenaPaused();
        }
    }
}
