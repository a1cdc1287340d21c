using System.Collections.Generic;
using Gameplay;

namespace CutsceneQueue
{
    /// <summary>
    /// The cutscenes queued to play one after another (a level's intro and outro clips).
    /// </summary>
    internal class CutsceneTrack : ScreenBase
    {
        private readonly Queue<string> clips = new Queue<string>();

        public CutsceneTrack(MainGame owner)
            : base(owner)
        {
        }

        /// <summary>
        /// Queues the clip ("" or null: none) and starts the track.
        /// </summary>
        public void Enqueue(string clip)
        {
            if (!string.IsNullOrEmpty(clip))
            {
                this.clips.Enqueue(clip);
                this.Activate();
            }
        }

        /// <summary>
        /// Plays the next queued clip once the one before it has ended.
        /// </summary>
        public override void Update(float elapsed)
        {
            if (this.clips.Count == 0)
            {
                this.Deactivate();
                return;
            }
            if (!this.Owner.IsCutscenePlaying())
            {
                this.Owner.PlayStandardCutscene(this.clips.Dequeue(), this.Owner.OnIdle);
            }
        }
    }
}
