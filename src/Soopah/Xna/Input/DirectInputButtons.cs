/*
 * Takes a snapshot of a DirectInput joystick's buttons as a list of XNA ButtonState values.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Input;
using Microsoft.DirectX.DirectInput;

namespace Soopah.Xna.Input
{
    public struct DirectInputButtons
    {
        public List<ButtonState> List;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DirectInputButtons(Device device)
        {
          // A zero byte means released and any nonzero value means pressed; list index i matches
          // device button i.
          byte[] buttons = device.CurrentJoystickState.GetButtons();
          int buttonCount = device.Caps.NumberButtons;

          List = new List<ButtonState>(buttonCount);
          for (int i = 0; i < buttonCount; i++)
          {
            List.Add( (buttons[i] == 0)?ButtonState.Released:ButtonState.Pressed );
          }
        }
    }
}
