/*
 * Can be enabled or disabled, verifies a connection, and exposes a settable failure callback.
 */
namespace com.galtaria.foundation.channels
{
    public interface IVerifyRoutine
    {
        bool Enable { get; set; }
        void Verify(IConnection connection);

        ParamedDelegate<IConnection> VerificationFailed { get; set; }
    }
}
