/*
 * One timed step of a plan, whose StartUp reports the single call on which startTime crosses zero.
 */
using System.Runtime.CompilerServices;
using Microsoft.Xna.Framework;

namespace com.talrerex.HurricaneXOL.GameLogic
{
    public struct BattleTask
    {
        public bool active;
        public int result;

        public int lineID;
        public int posID;
        public int unitID;              // 所屬名部隊單位

        public bool updateAim;
        public Skill performSkill;
        public Vector3 toPos;

        public long reachInTime;
        public long startTime;

        public bool slowerGear;
        public ProjectPhase phase;

        /// <summary>
        /// Example: startTime 100, reachInTime 300, steps of 150: the first call returns true, and
        /// the third leaves -350 + 300 &lt; 0, so active turns false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]public bool StartUp(long timePassed)
        {
            if (!active)
            {
                return false;
            }

            bool jobStart = false;
            if (startTime > 0)
            {
                if (startTime - timePassed <= 0)
                {
                    jobStart = true;
                }
            }
            startTime -= timePassed;

            if (startTime + reachInTime <= 0)
            {
                active = false;
            }

            return jobStart;
        }
    }
}
