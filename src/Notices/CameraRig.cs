using Gameplay;
using GUIEngine;

namespace Notices
{
    /// <summary>
    /// The notice box: a message of some level shown for some seconds, after which its handler
    /// runs; a newer notice replaces the one shown.
    /// </summary>
    internal class CameraRig : ScreenBase
    {
        public delegate void SaveCompleteHandler();

        private Label text;
        private int level;
        private float timeLeft;
        private SaveCompleteHandler onDone;

        public CameraRig(MainGame owner)
            : base(owner)
        {
        }

        protected override void Init()
        {
            this.Page = Page.FromFile(MessageBoxes.LocalizedText.PageFile);
            this.text = (Label)this.Page.FindChild("Text", true);
        }

        /// <summary>
        /// Shows the message (and the second line, if any) for that many seconds.
        /// </summary>
        public void Show(int level, string message, string detail, SaveCompleteHandler onDone, float seconds)
        {
            this.level = level;
            this.text.Text = detail == null ? message : message + "\n" + detail;
            this.onDone = onDone;
            this.timeLeft = seconds;
            this.Activate();
        }

        /// <summary>
        /// Takes the notice of that level away (its handler does not run).
        /// </summary>
        public void Dismiss(int level)
        {
            if (this.IsActive() && this.level == level)
            {
                this.Deactivate();
            }
        }

        public override void Update(float elapsed)
        {
            this.timeLeft -= elapsed;
            if (this.timeLeft > 0f)
            {
                return;
            }
            this.Deactivate();
            if (this.onDone != null)
            {
                this.onDone();
            }
        }
    }
}
