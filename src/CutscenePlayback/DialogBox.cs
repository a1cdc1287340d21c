using Game.Screens;
using Gameplay;

namespace CutscenePlayback
{
    /// <summary>
    /// The cutscene player: it runs Cutscene/&lt;name&gt;.xml through a ScreenController; when the
    /// cutscene ends, the game resumes and the callback given runs.
    /// </summary>
    internal class DialogBox : ScreenBase
    {
        private readonly ScreenController controller;
        private float progress;

        public DialogBox(MainGame owner)
            : base(owner)
        {
            this.controller = new ScreenController(owner);
        }

        /// <summary>
        /// Loads the cutscene of that name with its own page.
        /// </summary>
        public void LoadCutscene(string name)
        {
            this.controller.LoadPageFile(name, true);
        }

        /// <summary>
        /// Starts the loaded cutscene; onFinished runs when it ends.
        /// </summary>
        public void StartCutscene(Callbacks.ActionHandler onFinished)
        {
            this.progress = 0f;
            this.controller.Restart();
            this.controller.SwitchTo(onFinished);
            this.Activate();
        }

        public void AdvanceCutscene(float elapsed)
        {
            if (this.IsActive())
            {
                this.controller.Update(elapsed);
            }
        }

        public override void Draw(float elapsed)
        {
            if (this.IsActive())
            {
                this.controller.Draw(elapsed);
            }
        }

        /// <summary>
        /// How far the cutscene's fade has gone (0 to 1), kept for the screen that shows it.
        /// </summary>
        public void SetProgress(float progress)
        {
            this.progress = progress;
        }

        /// <summary>
        /// Ends the cutscene now.
        /// </summary>
        public void Finish()
        {
            this.controller.StopCutscene();
        }
    }
}
