/*
 * A network worker that exposes its connected state, a Connect call and its reactor, and raises
 * events on connection or on failure.
 */
using System;

namespace com.galtaria.foundation.net
{
    public interface IConnector : INetworkWorker , IDisposable
    {
        bool Connected { get;}

        bool Connect( );

        IReactor Reactor { get; }

        event VoidDelegate OnConnected;

        event ParamedDelegate<Exception> OnConnectFailed;
    }
}
