using AppHost;
using GUIEngine;

namespace HurricaneX.UI
{
    /// <summary>
    /// The menus' sounds and music: sound cues played once, the menu music crossfaded in and
    /// out, and the lose music on the track channel.
    /// </summary>
    public class UISound
    {
        /// <summary>
        /// The menu music cue (the name the video menu also restores).
        /// </summary>
        public const string MenuMusic = "Pr/Menu.ogg";

        /// <summary>
        /// The music cue played when a level is lost.
        /// </summary>
        public const string LoseMusic = "Lose";

        /// <summary>
        /// Plays the sound cue once (the Control.OnPlaySound shape).
        /// </summary>
        public void PlaySound(Control sender, string cueName, int value)
        {
            GameContext.GetInstance().PlayCue(cueName);
        }

        public void PlaySoundEffect(Control sender, string cueName, int value)
        {
            this.PlaySound(sender, cueName, value);
        }

        /// <summary>
        /// Crossfades to the menu music over that many seconds.
        /// </summary>
        public void UIPlayMusic(float fadeTime)
        {
            GameContext.GetInstance().Music.CrossfadeTo(MenuMusic, fadeTime);
        }

        /// <summary>
        /// Fades the music out over that many seconds.
        /// </summary>
        public void UIStopMusic(float fadeTime = 0f)
        {
            GameContext.GetInstance().Music.CrossfadeTo("", fadeTime);
        }

        public void UIPlayLoseMusic()
        {
            GameContext.GetInstance().Music.PlayTrack(LoseMusic, true);
        }

        public void UIStopWinLoseMusic()
        {
            GameContext.GetInstance().Music.StopTrack();
        }
    }
}
