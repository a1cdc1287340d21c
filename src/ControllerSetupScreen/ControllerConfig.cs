using Gameplay;

namespace ControllerSetupScreen
{
    /// <summary>
    /// The controller-setup screen; it has no page in this build.
    /// </summary>
    internal class ControllerConfig : ScreenBase
    {
        public ControllerConfig(MainGame owner)
            : base(owner)
        {
        }
    }
}
