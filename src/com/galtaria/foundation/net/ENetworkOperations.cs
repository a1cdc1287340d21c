/*
 * Six operation kinds, numbered 0 to 5 in the order they are declared.
 */
namespace com.galtaria.foundation.net
{
    public enum ENetworkOperations : int
    {
        ACCEPT,
        CONNECT,

        READ_STREAM,
        WRITE_STREAM,

        READ_DIAGRAM,
        WRITE_DIAGRAM
    }
}
