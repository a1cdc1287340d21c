using com.talrerex.HurricaneXOL.Protocols;
using Microsoft.Xna.Framework.Audio;

namespace EngineHosting
{
    /// <summary>
    /// A sound or music track the host started: the playing cue, or none when the cue was silent.
    /// </summary>
    public class GameSound : IGameSound, IGameMusic
    {
        private readonly SoundEffectInstance cue;

        public GameSound(SoundEffectInstance cue)
        {
            this.cue = cue;
        }

        public void Stop()
        {
            if (this.cue != null)
                this.cue.Stop();
        }
    }
}
