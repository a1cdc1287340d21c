using Gameplay;

namespace ControllerMapping
{
    /// <summary>
    /// The controller-mapping screen; it has no page in this build.
    /// </summary>
    internal class ControllerMapper : ScreenBase
    {
        public ControllerMapper(MainGame owner)
            : base(owner)
        {
        }
    }
}
