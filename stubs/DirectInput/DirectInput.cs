// Stand-in for Managed DirectX's DirectInput joystick device, which .NET on Linux lacks: a plain
// device whose button states and capabilities are set by its owner.
namespace Microsoft.DirectX.DirectInput
{
    public struct JoystickState
    {
        private readonly byte[] buttons;

        public JoystickState(byte[] buttons)
        {
            this.buttons = buttons;
        }

        public byte[] GetButtons()
        {
            return this.buttons ?? new byte[0];
        }
    }

    public struct DeviceCaps
    {
        public int NumberButtons { get; set; }
    }

    public class Device
    {
        public JoystickState CurrentJoystickState { get; set; }

        public DeviceCaps Caps { get; set; }
    }
}
