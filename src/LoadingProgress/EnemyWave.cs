using Gameplay;
using GUIEngine;
using Microsoft.Xna.Framework;

namespace LoadingProgress
{
    /// <summary>
    /// The loading screen: its title and a percentage that creeps up while loading and is set to
    /// 100 when it is done.
    /// </summary>
    internal class EnemyWave : ScreenBase
    {
        /// <summary>
        /// Percent per second the shown progress creeps up, short of 99, while loading.
        /// </summary>
        public const float CreepRate = 20f;

        private Label text;
        private string title = "";
        private float progress;

        public EnemyWave(MainGame owner)
            : base(owner)
        {
        }

        protected override void Init()
        {
            this.Page = Page.FromFile(MessageBoxes.LocalizedText.PageFile);
            this.text = (Label)this.Page.FindChild("Text", true);
        }

        public void Show(string title, string line1, string line2)
        {
            this.title = title + (line1 == "" ? "" : "\n" + line1) + (line2 == "" ? "" : "\n" + line2);
            this.progress = 0f;
            this.Activate();
        }

        /// <summary>
        /// The progress to show after elapsed more seconds of loading.
        /// </summary>
        public float GetProgress(float elapsed)
        {
            return MathHelper.Min(99f, this.progress + CreepRate * elapsed);
        }

        public void SetProgress(float elapsed, float percent)
        {
            this.progress = MathHelper.Max(this.progress, percent);
        }

        /// <summary>
        /// Sets the progress outright (100: loaded).
        /// </summary>
        public void SetPercent(int percent)
        {
            this.progress = percent;
        }

        public void Stop()
        {
            this.Deactivate();
        }

        public override void Draw(float elapsed)
        {
            this.text.Text = this.title + "\n" + (int)this.progress + "%";
            base.Draw(elapsed);
        }
    }
}
