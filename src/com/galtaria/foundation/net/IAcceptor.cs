/*
 * A disposable network worker that raises OnAcceptNew with a new IReactor.
 */
using System;

using System.Net.Sockets;

namespace com.galtaria.foundation.net
{
    public interface IAcceptor : INetworkWorker, IDisposable
    {
        event ParamedDelegate<IReactor> OnAcceptNew;
    }
}
