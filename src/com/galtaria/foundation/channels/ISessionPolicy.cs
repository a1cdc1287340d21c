/*
 * Disposable per-connection session contract with verified and connected flags, binding to a
 * reactor, protocol handling of a buffer and an int-returning Update. The close and error
 * callbacks are settable properties rather than events.
 */
using System;

using com.galtaria.foundation.net;
using com.galtaria.foundation.buffer;

namespace com.galtaria.foundation.channels
{
    public interface ISessionPolicy : IDisposable
    {
        bool Verified { get; set; }
        bool Connected { get; set; }
        bool Bind(IReactor reactor);

        bool ShouldClose(IReactor reactor);

        IConnection Connection { get; set; }

        bool HandleProtocol(ByteArray buffer);

        int Update();

        VoidDelegate OnClose { get; set; }

        ParamedDelegate<Exception> OnError { get; set; }

        void PostInit();
    }
}
