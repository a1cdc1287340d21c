/*
 * Three thread states, BUSY, IDLE and INVALID, stored as int 0 to 2.
 */
namespace com.galtaria.foundation.threads
{
    public enum ThreadExState:int
    {
        BUSY,
        IDLE,
        INVALID
    }
}
