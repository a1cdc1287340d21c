/*
 * Tests thin platform wrappers: gamer sign-in, and the DirectInput hat and buttons of a joystick
 * turned into XNA button states.
 */
using System.Collections.Generic;
using System.Linq;
using Engine.Network;
using Microsoft.DirectX.DirectInput;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Soopah.Xna.Input;
using Xunit;
using JoystickState = Microsoft.DirectX.DirectInput.JoystickState;

namespace Hurricane.Tests
{
    public class PlatformTests
    {
        [Fact]
        public void SignInIsOpenedWhileNobodyIsSignedIn()
        {
            GamerSession session = new GamerSession();
            // With nobody signed in the call returns false and opens the sign-in guide.
            Assert.False(session.EnsureSignedIn());
            Assert.True(Guide.IsVisible);
        }

        [Theory]
        [InlineData(-1, false, false, false, false)]
        [InlineData(0, true, false, false, false)]
        [InlineData(4500, true, true, false, false)]
        [InlineData(9000, false, true, false, false)]
        [InlineData(22500, false, false, true, true)]
        public void DPadTurnsTheHatAngleIntoDirections(int angle, bool up, bool right, bool down, bool left)
        {
            DirectInputDPad pad = new DirectInputDPad(angle);
            Assert.Equal(new[] { up, right, down, left },
                new[] { pad.Up, pad.Right, pad.Down, pad.Left }.Select(state => state == ButtonState.Pressed));
        }

        [Fact]
        public void ButtonsReportThePressedButtonsOfADevice()
        {
            Device device = new Device
            {
                CurrentJoystickState = new JoystickState(new byte[] { 0, 128, 0, 1, 255 }),
                Caps = new DeviceCaps { NumberButtons = 4 },
            };
            Assert.Equal(new List<ButtonState> { ButtonState.Released, ButtonState.Pressed, ButtonState.Released, ButtonState.Pressed },
                new DirectInputButtons(device).List);
        }
    }
}
