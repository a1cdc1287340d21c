using Gameplay;

namespace rKlaWkQ21M9Y3e1ievZ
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
