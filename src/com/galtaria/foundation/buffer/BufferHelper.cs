/*
 * Tests and sets bits of BufferFlag values. TestFlag is true only when every bit of flag is set,
 * and SetFlag returns a new value without changing any stored state.
 */
namespace com.galtaria.foundation.buffer
{
    /// <summary>
    /// Bit operations on package flags.
    /// </summary>
    public static class BufferHelper
    {
        public static bool TestFlag(BufferFlag flags, BufferFlag flag)
        {
            return (flags & flag) == flag;
        }

        public static BufferFlag SetFlag(BufferFlag flags, BufferFlag flag, bool on)
        {
            return on ? flags | flag : flags & ~flag;
        }
    }
}
