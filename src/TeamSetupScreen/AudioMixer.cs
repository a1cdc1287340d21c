using Gameplay;

namespace TeamSetupScreen
{
    /// <summary>
    /// The team-setup screen: marked pending before its phase is queued and shown when the phase is entered.
    /// </summary>
    internal class AudioMixer : ScreenBase
    {
        public AudioMixer(MainGame owner)
            : base(owner)
        {
        }

        /// <summary>
        /// Set when the team setup is asked for; cleared when it is shown.
        /// </summary>
        public bool IsPending;

        public override void Activate()
        {
            this.IsPending = false;
            base.Activate();
        }
    }
}
