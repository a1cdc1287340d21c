/*
 * Holds the timing shared by the effect controls: a start time, a duration and an optional repeat,
 * with the start and the duration each jittered by a seeded random draw. ComputeLifetime turns the
 * current time into the ticks left in the active window, or -1 when the window is not active. Each
 * derived control calls it first in Update and acts only on a positive result.
 */
using System.Runtime.CompilerServices;

using Engine.Base;
using Engine.Scene;

using Microsoft.Xna.Framework;

namespace App.Sfx.Core
{
    internal class SfxControlBase : ISFXControl
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SfxControlBase(int startTime, int startTimeRandom, int duration, int durationRandom, int repeatInterval)
        {
            // One repeat cycle is the active duration plus the gap, using the unjittered duration;
            // unless both are positive the timing runs once.
            if (duration > 0 && repeatInterval > 0)
            {
                this.period = repeatInterval + duration;
            }
            else
            {
                this.period = -1;
            }
            this.startTime = startTime;
            this.startTimeRandom = startTimeRandom;
            this.duration = duration;
            this.durationRandom = durationRandom;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Update(SFXDataTable table, ref float alpha, ref Vector4 color, ref Vector3 scale, ref Quaternion rotation, ref Vector3 position, int time, int index, int count, int seed, int flags)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int ComputeLifetime(int time, int seed)
        {
            int start = this.startTime;
            if (this.startTimeRandom != 0)
            {
                // Offsets seed-2 and seed-1 keep these draws apart from the seed to seed+5 draws
                // that derived controls take.
                float startRandom = FastFunctions.Instance.FastRand(seed - 2);
                start = this.startTime + (int)((float)this.startTimeRandom * startRandom);
            }
            if (time < start)
            {
                return -1;
            }
            if (this.period > 0)
            {
                // Folds time into the current cycle; with start 100, duration 50 and interval 30
                // the period is 80, so time 200 maps to 20 and leaves 30 ticks.
                time = (time - start) % this.period;
            }
            else
            {
                time -= start;
            }
            int length = this.duration;
            if (this.durationRandom != 0)
            {
                float lengthRandom = FastFunctions.Instance.FastRand(seed - 1);
                length = this.duration + (int)((float)this.durationRandom * lengthRandom);
            }
            // A zero or negative length means the control stays active forever once it has
            // started.
            if (length > 0)
            {
                if (time >= length)
                {
                    return -1;
                }
                return length - time;
            }
            else
            {
                int result = int.MaxValue;
                return result;
            }
        }

        private int period;

        private int startTime;

        private int startTimeRandom;

        private int duration;

        private int durationRandom;
    }
}
