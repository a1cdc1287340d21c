/*
 * Ten error stages, numbered 0 to 9 in the order they are declared.
 */
namespace com.galtaria.foundation.net
{
    public enum EErrorWhen:int
    {
        Connecting,
        Receiving,
        ReceiveCallback,
        Sending,
        SendCallback,
        Accepting,
        AcceptCallback,
        Processing,
        Closing,
        CreateAccepter,
    }
}
