/*
 * Plays a named music track through the current game context's music player on every frame the
 * base scheduling hands to OnPlay. Its trigger step does nothing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

using Game.Effects;

namespace Game.Effects.Timed
{
    #region MusicCue
    internal class MusicCue : ScheduledCue
    {
        #region TrackName
        public string TrackName;
        #endregion

        #region Speed
        /// <summary>
        /// The playback speed the cutscene gives (-1: as recorded); XACT cues play as recorded.
        /// </summary>
        public float Speed;
        #endregion

        #region Volume
        public float Volume;
        #endregion

        #region ActiveCue
        private Cue activeCue;
        #endregion

        #region Level
        private float level;
        #endregion

        #region OnPlay
        protected override void OnPlay(int frame, ref Cue cue, float time)
        {
            // An empty name plays nothing; otherwise the play request repeats on each active
            // frame, not only the first.
            if (TrackName != "")
            {
                AppHost.GameContext.Current().Music.Play(TrackName, false);
            }
        }
        #endregion

        #region ChangeTo
        public override void ChangeTo()
        {
        }
        #endregion
    }
    #endregion
}
