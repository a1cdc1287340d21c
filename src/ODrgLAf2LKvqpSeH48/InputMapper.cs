using Gameplay;

namespace ODrgLAf2LKvqpSeH48
{
    /// <summary>
    /// The input-binding screen; it has no page in this build.
    /// </summary>
    internal class InputMapper : ScreenBase
    {
        public InputMapper(MainGame owner)
            : base(owner)
        {
        }
    }
}
