/*
 * Service states with fixed explicit int values; _WRONG_INPUT is -1.
 */
namespace com.talrerex.Deamon.Protocols.client
{
    public enum ServiceState
    {
        _WRONG_INPUT = -1,
        RUNNING = -983654566,
        PENDING = -206528740
    }
}
