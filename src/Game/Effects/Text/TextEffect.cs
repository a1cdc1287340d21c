using Engine.Base;
using Microsoft.Xna.Framework.Audio;

namespace Game.Effects.Text
{
    /// <summary>
    /// A cutscene event that writes its text to the log when it is reached.
    /// </summary>
    internal class TextEffect : ScheduledCue
    {
        public string m_sName;

        protected override void OnPlay(int frame, ref Cue cue, float time)
        {
        }

        public override void ChangeTo()
        {
            Log.Instance.Info("{0}", this.m_sName);
        }
    }
}
