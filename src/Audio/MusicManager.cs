/*
 * Plays music through the XNA audio engine along two separate paths that share one Update loop.
 * CrossfadeTo swaps the current cue for a new one: it fades the old cue's variable down over a set
 * time and then fades the new cue up. PlayTrack and StopTrack instead hand the replaced track cue
 * to a list of cues that each fade out over about one second and are then disposed. Initialize
 * must run before the volume, pause or crossfade methods, since they use the engine, sound bank
 * and categories it loads. Update must be called each frame with the elapsed time for any fade to
 * advance.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Microsoft.Xna.Framework.Audio;
using com.talrerex.HurricaneXOL.Protocols;
namespace Audio
{
    internal class MusicManager
    {
        WaveBank waveBank;
        SoundBank soundBank;
        AudioCategory musicCategory;
        AudioCategory firstPausableCategory;
        AudioCategory secondPausableCategory;
        AudioCategory extraCategory;
        AudioEngine audioEngine;
        bool crossfadeOption;
        bool fadingOut;
        /// <summary>
        /// Time left in the current fade-out, counted down by Update in the units of its elapsed
        /// argument; divided by fadeOutDuration to give the cue's level.
        /// </summary>
        float fadeOutRemaining;
        float fadeOutDuration;
        bool fadingIn;
        float fadeInRemaining;
        float fadeInDuration;
        bool fadeInComplete;
        /// <summary>
        /// Last volume asked for; kept while muted so that SetMuted(false) can restore it.
        /// </summary>
        float musicVolume;
        bool muted;
        string crossfadeCueName;
        string currentTrackName;
        /// <summary>
        /// Cues handed off by PlayTrack or StopTrack; each fades out on its own and is removed and
        /// disposed by Update once its level drops below zero.
        /// </summary>
        List<FadingCue> fadingCues;
        /// <summary>
        /// Cue heard now on the crossfade path; nextCue waits until the fade-out of currentCue
        /// ends, and trackCue belongs only to the track path.
        /// </summary>
        Cue currentCue;
        Cue nextCue;
        Cue trackCue;
        #region AccessPropertys
        public SoundBank SoundBank
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return soundBank;
            }
        }
        #endregion
        #region Constructors

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MusicManager()
        {
            // Created here rather than in Initialize, so the track methods and Update can use the
            // list even when Initialize returns early.
            fadingCues = new List<FadingCue>();
        }

        #endregion
        #region MemberFunctions

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Initialize(AudioEngine engine)
        {
            // When this check returns true, nothing is loaded and the engine, banks and categories
            // stay null.
            if (FeatureSwitches.FeatureFlags.ebBxRjYRKEy(1960))
            {
                return;
            }
            audioEngine = engine;
            // The wave bank is loaded whole (MonoGame plays no cue from a streaming bank). The file
            // name is joined to GlobalSettings.BasePath by plain concatenation.
            waveBank = new WaveBank(audioEngine, GlobalSettings.BasePath + FeatureSwitches.FeatureFlags.HsrxRflV6Dj(43444));
            soundBank = new SoundBank(audioEngine, GlobalSettings.BasePath + FeatureSwitches.FeatureFlags.HsrxRflV6Dj(43502));
            // The four categories are looked up by name; musicCategory takes the volume and mute
            // settings, the next two take pause and resume, and extraCategory is only stored here.
            musicCategory = audioEngine.GetCategory(FeatureSwitches.FeatureFlags.HsrxRflV6Dj(43562));
            firstPausableCategory = audioEngine.GetCategory(FeatureSwitches.FeatureFlags.HsrxRflV6Dj(43576));
            secondPausableCategory = audioEngine.GetCategory(FeatureSwitches.FeatureFlags.HsrxRflV6Dj(43598));
            extraCategory = audioEngine.GetCategory(FeatureSwitches.FeatureFlags.HsrxRflV6Dj(43622));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetMusicVolume(float volume)
        {
            musicVolume = volume;
            // While muted, the new volume is only remembered; the category stays at zero until
            // SetMuted(false).
            if (!muted)
            {
                musicCategory.SetVolume(musicVolume);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetMuted(bool value)
        {
            muted = value;
            if (value)
            {
                musicCategory.SetVolume(0f);
            }
            else
            {
                musicCategory.SetVolume(musicVolume);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update(float elapsed)
        {
            // All fading happens inside this check; when it returns false, no level changes and no
            // cue is stopped or disposed.
            if (FeatureSwitches.FeatureFlags.ebBxRjYRKEy(1964))
            {
                foreach (FadingCue fading in fadingCues)
                {
                    // FadeRate is per unit of elapsed time: with the 1 and 1 set by the track
                    // methods, a cue at 1 reaches 0.5 after 0.5 has elapsed and drops below zero
                    // just after 1.
                    fading.FadeRemaining -= fading.FadeRate * elapsed;
                    if (fading.FadeRemaining >= 0)
                    {
                        fading.CueInstance.SetVariable(FeatureSwitches.FeatureFlags.HsrxRflV6Dj(43640), fading.FadeRemaining);
                    }
                    else
                    {
                        // Once the level passes zero it is clamped to 0 for this last frame,
                        // because the cue is disposed in the loop below.
                        fading.CueInstance.SetVariable(FeatureSwitches.FeatureFlags.HsrxRflV6Dj(43664), 0f);
                    }
                }
                // Removal runs in a separate loop because the foreach above can't change the list;
                // i-- keeps the element that shifts into slot i from being skipped.
                for (int i = 0; i < fadingCues.Count; i++)
                {
                    if (fadingCues[i].FadeRemaining < 0)
                    {
                        fadingCues[i].CueInstance.Dispose();
                        fadingCues.RemoveAt(i);
                        i--;
                    }
                }
                if (fadingOut)
                {
                    fadeOutRemaining -= elapsed;
                    // The fade-out has ended: the old cue is stopped and disposed, and the unused
                    // part of this frame's time passes on to the fade-in below. For example,
                    // fadeOutRemaining 0.1 and elapsed 0.3 give -0.2, so elapsed becomes 0.2.
                    if (fadeOutRemaining < 0f)
                    {
                        fadingOut = false;
                        elapsed = -fadeOutRemaining;
                        currentCue.Stop(AudioStopOptions.Immediate);
                        currentCue.Dispose();
                        currentCue = null;
                        // With no next cue, as after a crossfade to the empty name, the music
                        // simply ends and currentCue stays null.
                        if (nextCue != null)
                        {
                            fadingIn = true;
                            currentCue = nextCue;
                            currentCue.Play();
                            currentCue.SetVariable(FeatureSwitches.FeatureFlags.HsrxRflV6Dj(43688), 0f);
                            nextCue = null;
                        }
                    }
                    else
                    {
                        // The level falls linearly from 1 to 0; for example, 0.2 left of 0.5 gives
                        // 0.4.
                        currentCue.SetVariable(FeatureSwitches.FeatureFlags.HsrxRflV6Dj(43712), fadeOutRemaining / fadeOutDuration);
                    }
                }
                // Runs in the same call right after a fade-out ends, using the leftover time.
                // Continuing the example with fadeInDuration 0.5, fadeInRemaining becomes 0.3 and
                // the level is 1 - 0.3/0.5 = 0.4.
                if (fadingIn)
                {
                    fadeInRemaining -= elapsed;
                    if (fadeInRemaining < 0f)
                    {
                        // The level is set to exactly 1 at the end, so the cue does not stay just
                        // under full after the last partial step.
                        currentCue.SetVariable(FeatureSwitches.FeatureFlags.HsrxRflV6Dj(43736), 1f);
                        fadingOut = false;
                        fadingIn = false;
                        fadeInComplete = true;
                    }
                    else
                    {
                        currentCue.SetVariable(FeatureSwitches.FeatureFlags.HsrxRflV6Dj(43760), 1f - fadeInRemaining / fadeInDuration);
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PauseMusic()
        {
            // Only these two categories are paused; musicCategory and extraCategory are not
            // touched here.
            firstPausableCategory.Pause();
            secondPausableCategory.Pause();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResumeMusic()
        {
            firstPausableCategory.Resume();
            secondPausableCategory.Resume();
        }

        public string CurrentTrack
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return currentTrackName;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PlayTrack(string name, bool restart)
        {
            // When this check returns false, the call does nothing and the current track keeps
            // playing.
            if (FeatureSwitches.FeatureFlags.ebBxRjYRKEy(1968))
            {
                // With restart set, the old cue is handed off and the name is started again from
                // the beginning; without it, asking for the name already playing returns early.
                if (restart)
                {
                    if (trackCue != null)
                    {
                        // The old cue is not stopped here; it goes into fadingCues with level 1
                        // and rate 1, so Update fades it over about one second and then disposes
                        // it, while the new cue starts at once.
                        FadingCue fading = new FadingCue();
                        fading.CueInstance = trackCue;
                        fading.FadeRemaining = 1f;
                        fading.FadeRate = 1f;
                        fadingCues.Add(fading);
                        trackCue = null;
                    }
                }
                else
                {
                    if (name != currentTrackName)
                    {
                        if (trackCue != null)
                        {
                            FadingCue fading = new FadingCue();
                            fading.CueInstance = trackCue;
                            fading.FadeRemaining = 1f;
                            fading.FadeRate = 1f;
                            fadingCues.Add(fading);
                            trackCue = null;
                        }
                    }
                    else
                    {
                        return;
                    }
                }
                // The cue comes from the SoundBank of the Music instance returned by GetInstance(),
                // not from this object's soundBank field.
                trackCue = AppHost.GameContext.GetInstance().Music.SoundBank.GetCue(name);
                trackCue.Play();
                currentTrackName = name;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StopTrack()
        {
            if (trackCue != null)
            {
                FadingCue fading = new FadingCue();
                fading.CueInstance = trackCue;
                fading.FadeRemaining = 1f;
                fading.FadeRate = 1f;
                fadingCues.Add(fading);
                trackCue = null;
            }
            // Clearing the name means the next PlayTrack with restart false starts any name,
            // including the one just stopped.
            currentTrackName = "";
        }
        /// <summary>
        /// Play and Stop forward to the track path, while PlayMusic and Stop(string) forward to the
        /// crossfade path.
        /// </summary>
        public void Play(string name, bool restart)
        {
            PlayTrack(name, restart);
        }

        public void Stop()
        {
            StopTrack();
        }

        public void PlayMusic(string cueName)
        {
            CrossfadeTo(cueName);
        }

        public void Stop(string cueName)
        {
            CrossfadeTo(cueName);
        }
        #region Play Cue

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CrossfadeTo(string cueName)
        {
            // The default fade is 0.5 for both the fade-out and the fade-in.
            CrossfadeTo(cueName, 0.5f);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CrossfadeTo(string cueName, float fadeTime)
        {
            CrossfadeTo(cueName, fadeTime, fadeTime);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CrossfadeTo(string cueName, float fadeOutTime, float fadeInTime)
        {
            CrossfadeTo(cueName, fadeOutTime, fadeInTime, true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CrossfadeTo(string cueName, float fadeOutTime, float fadeInTime, bool option)
        {
            if (FeatureSwitches.FeatureFlags.ebBxRjYRKEy(1972))
            {
                // A repeat request for the cue already targeted is ignored, even mid-fade, so
                // calling this every frame does not restart the fade.
                if (cueName == crossfadeCueName)
                {
                    return;
                }
                crossfadeCueName = cueName;
                crossfadeOption = option;
                // The empty name means fade to silence with no next cue.
                if (cueName == "")
                {
                    nextCue = null;
                }
                else
                {
                    nextCue = soundBank.GetCue(cueName);
                }
                // A new target restarts both timers at their full lengths.
                fadeOutRemaining = fadeOutTime;
                fadeOutDuration = fadeOutTime;
                fadeInDuration = fadeInTime;
                fadeInRemaining = fadeInTime;
                // If something is playing, it fades out first and Update starts nextCue
                // afterwards; otherwise nextCue starts now at level 0 and only the fade-in runs.
                if (currentCue != null)
                {
                    fadingOut = true;
                    fadingIn = false;
                }
                else
                {
                    fadingOut = false;
                    fadingIn = nextCue != null;
                    currentCue = nextCue;
                    if (currentCue != null)
                    {
                        currentCue.Play();
                        currentCue.SetVariable(FeatureSwitches.FeatureFlags.HsrxRflV6Dj(43784), 0f);
                    }
                }
            }
        }

        #endregion
        #endregion
        #region InnerTypes

        /// <summary>
        /// Holds a cue being faded out apart from the crossfade path: FadeRemaining is its current
        /// level, and FadeRate is the level lost per unit of elapsed time.
        /// </summary>
        class FadingCue
        {
            public Cue CueInstance;
            public float FadeRemaining;
            public float FadeRate;
        }

        #endregion
    }
}
