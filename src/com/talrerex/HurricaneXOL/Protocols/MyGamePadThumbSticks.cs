using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using System.Runtime.CompilerServices;

namespace com.talrerex.HurricaneXOL.Protocols
{
    /// <summary>
    /// Struct containing the positions of the thumbsticks on a gamepad.
    /// Each thumbstick's position is represented by a Vector2,
    /// with each axis contained within the -1 to 1 range.
    /// </summary>
    public struct MyGamePadThumbSticks
    {
        Vector2 left;
        Vector2 right;

        [MethodImpl(MethodImplOptions.NoInlining)]public MyGamePadThumbSticks(Vector2 leftThumbstick, Vector2 rightThumbstick)
        {
            left = leftThumbstick;
            right = rightThumbstick;
        }

        /// <summary>
        /// Gets the position of the thumbstick on the left side of the controller.
        /// </summary>
        public Vector2 Left
        {
            [MethodImpl(MethodImplOptions.NoInlining)]get
            {
                return left;
            }
        }

        /// <summary>
        /// Gets the position of the thumbstick on the right side of the controller.
        /// </summary>
        public Vector2 Right
        {
            [MethodImpl(MethodImplOptions.NoInlining)]get
            {
                return right;
            }
        }
    }
}
