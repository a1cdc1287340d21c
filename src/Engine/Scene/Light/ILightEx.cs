using Engine.Device;

namespace Engine.Scene.Light
{
    /// <summary>
    /// The engine side of a light: uploads its constants for drawing.
    /// </summary>
    public interface ILightEx
    {
        void UploadParameters(DeviceManager deviceManager);
    }
}
