using Game.Screens;
using Microsoft.Xna.Framework.Audio;

namespace Game.Effects.Calls
{
    /// <summary>
    /// A cutscene event that runs one of the screen's callbacks (by index) on each of its frames.
    /// </summary>
    internal class CallEffect : ScheduledCue
    {
        private readonly ScreenController screen;
        public int m_iCallback;

        public CallEffect(ScreenController screen)
        {
            this.screen = screen;
        }

        protected override void OnPlay(int frame, ref Cue cue, float time)
        {
            this.screen.InvokeCallback(this.m_iCallback);
        }

        public override void ChangeTo()
        {
        }
    }
}
