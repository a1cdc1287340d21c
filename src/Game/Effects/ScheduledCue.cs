/*
 * Schedules a cue against a frame counter. CheckTrigger calls ChangeTo on exactly the Start frame.
 * Tick passes OnPlay a frame measured from Start, either within one Duration window or within
 * windows repeating every Period frames, up to Repeats times.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace Game.Effects
{
    abstract internal class ScheduledCue
    {
        #region Fields
        public int Start;
        
        public int Duration;
        
        public int Period;
        
        public int Repeats;
        
        /// <summary>
        /// Counts finished repeat windows; Tick stops repeat playback once it reaches Repeats, and
        /// nothing here resets it.
        /// </summary>
        public int PlayedCount;

        /// <summary>
        /// The start frame under the name the cutscene loaders set it by.
        /// </summary>
        public int StartCycle
        {
            get { return this.Start; }
            set { this.Start = value; }
        }
        #endregion
        
        #region Playback
        protected abstract void OnPlay(int frame, ref Cue cue, float time);
        #endregion
        
        #region Trigger
        public abstract void ChangeTo();
        #endregion
        
        #region CheckTrigger
        public void CheckTrigger(int frame)
        {
            if (Start == frame)
            {
                ChangeTo();
            }
        }
        #endregion

        #region Tick
        public void Tick(int frame, float time, ref Cue cue)
        {
            // Nothing plays unless this feature switch is enabled.
            if (FeatureSwitches.FeatureFlags.IsEnabled(3528))
            {
                // Repeat mode needs more than one repeat and a positive Period, which also keeps
                // the modulo below from dividing by zero.
                if (Repeats > 1 && Period > 0)
                {
                    if (PlayedCount >= Repeats || frame < Start)
                    {
                        return;
                    }

                    // With Start 10, Period 30 and Duration 5, frame 42 gives 32 % 30 = 2, so
                    // OnPlay gets 2.
                    frame = (frame - Start) % Period;
                    if (frame >= Duration)
                    {
                        return;
                    }

                    OnPlay(frame, ref cue, time);
                    if (frame != Duration - 1)
                    {
                        return;
                    }

                    // A window counts only when its last frame is ticked; if that frame is
                    // skipped, the count stays unchanged.
                    PlayedCount++;
                }
                else if (frame >= Start && frame < Start + Duration)
                {
                    // With Start 10 and Duration 5, frames 10 to 14 reach OnPlay as 0 to 4.
                    OnPlay(frame - Start, ref cue, time);
                }
            }
        }
        #endregion
    }
}
