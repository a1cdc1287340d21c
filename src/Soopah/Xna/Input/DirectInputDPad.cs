using Microsoft.Xna.Framework.Input;

namespace Soopah.Xna.Input
{
    /// <summary>
    /// Converts a POV angle in hundredths of a degree, clockwise from up, into four button states.
    /// Diagonals press two directions.
    /// </summary>
    public struct DirectInputDPad
    {
        public ButtonState Up;
        public ButtonState Right;
        public ButtonState Down;
        public ButtonState Left;

        public DirectInputDPad(int direction)
        {
            Up    = ButtonState.Released;
            Right = ButtonState.Released;
            Down  = ButtonState.Released;
            Left  = ButtonState.Released;

            // The exact boundaries 9000, 18000 and 27000 press only one direction. For example,
            // 4500 gives Up and Right, and 9000 gives Right only.
            if (direction == -1) 
                return;  // No direction is pressed, this is the same as default.

            // Up is set
            if (direction > 27000 || direction < 9000)
                Up = ButtonState.Pressed;

            // Down is set
            if (9000 < direction && direction < 27000)
                Down = ButtonState.Pressed;

            // Right is set
            if (0 < direction && direction < 18000)
                Right = ButtonState.Pressed;

            // Left is set
            if (18000 < direction)
                Left = ButtonState.Pressed;
        }
    }
}
