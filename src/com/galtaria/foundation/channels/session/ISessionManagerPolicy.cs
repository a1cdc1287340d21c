/*
 * For each connection, answers whether it is allowed and whether it verifies.
 */
namespace com.galtaria.foundation.channels.session
{
    public interface ISessionManagerPolicy
    {
        bool ConnectionAllowed(IConnection connection);

        bool Verify(IConnection connection);
    }
}
