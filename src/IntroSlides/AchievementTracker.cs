using com.talrerex.HurricaneXOL.Engine;
using GUIEngine;
using Gameplay;
using Microsoft.Xna.Framework;

namespace IntroSlides
{
    /// <summary>
    /// The intro slides: one full-screen picture (a UI texture) at a time, done after SlideTime
    /// seconds or when the player presses confirm.
    /// </summary>
    internal class AchievementTracker : ScreenBase
    {
        public const float SlideTime = 3f;

        private StaticImage image;
        private float shownTime;

        public AchievementTracker(MainGame owner)
            : base(owner)
        {
        }

        /// <summary>
        /// Whether the slide shown has had its time (or was skipped); true before any slide.
        /// </summary>
        public bool IsSlideDone
        {
            get { return !this.IsActive() || this.shownTime >= SlideTime; }
        }

        protected override void Init()
        {
            this.image = new StaticImage();
            this.image.Width = 1280;
            this.image.Height = 720;
            this.image.Visible = true;
            this.image.Color = Color.White;
        }

        /// <summary>
        /// Shows the UI texture of that name (a missing one leaves the screen blank).
        /// </summary>
        public void ShowSlide(string name)
        {
            this.image.File = name;
            this.shownTime = 0f;
            this.Activate();
        }

        public override void Update(float elapsed, IGameInput input)
        {
            this.shownTime += elapsed;
            if (input.GetKeyPressed(25) || input.GetKeyPressed(39))
            {
                this.shownTime = SlideTime;
            }
        }

        public override void Draw(float elapsed)
        {
            this.image.Draw(AppHost.GameContext.GetInstance().GetInterfaceManager(), elapsed);
        }
    }
}
