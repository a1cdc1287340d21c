using Gameplay;

namespace InputBinding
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
