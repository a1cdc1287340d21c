using System.Collections.Generic;
using com.talrerex.HurricaneXOL.Protocols.Input;
using Microsoft.Xna.Framework;

namespace Sessions
{
    /// <summary>
    /// The game's replay: the frames recorded during play (time stepped, game time stepped and
    /// the first player's stick); no replay is played back in this build.
    /// </summary>
    public class ReplaySystem
    {
        /// <summary>
        /// One recorded frame.
        /// </summary>
        public struct Frame
        {
            public float Elapsed;
            public float GameStep;
            public Vector2 Stick;
        }

        /// <summary>
        /// The recorded frames.
        /// </summary>
        public class ReplayRecord
        {
            private readonly List<Frame> frames = new List<Frame>();

            public List<Frame> Frames
            {
                get { return this.frames; }
            }

            public void AddFrame(float elapsed, float gameStep, VirtualGamePad pad)
            {
                this.frames.Add(new Frame { Elapsed = elapsed, GameStep = gameStep, Stick = pad.GetPadState().ThumbLeft });
            }
        }

        private ReplayRecord record = new ReplayRecord();

        public ReplayRecord Record
        {
            get { return this.record; }
        }

        /// <summary>
        /// The time the replay has run.
        /// </summary>
        public float Time { get; private set; }

        public void Advance(float elapsed)
        {
            this.Time += elapsed;
        }

        public bool IsPlayingBack()
        {
            return false;
        }

        /// <summary>
        /// A new, empty replay.
        /// </summary>
        public void Reset()
        {
            this.record = new ReplayRecord();
            this.Time = 0f;
        }
    }
}
