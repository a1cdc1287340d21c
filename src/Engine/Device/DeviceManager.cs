namespace Engine.Device
{
    /// <summary>
    /// The engine's graphics device owner; lights upload their constants through it.
    /// </summary>
    public class DeviceManager
    {
    }
}
