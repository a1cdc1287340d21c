/*
 * Base contract for network workers: a Guid instance id, Start and Stop returning bools, and
 * Update. Events report a broken connection, exceptions and received bytes.
 */
using System;

using com.galtaria.foundation.diagnostics;
using com.galtaria.foundation.buffer;

namespace com.galtaria.foundation.net
{
    public interface INetworkWorker : IDisposable
    {
        Guid InstanceID { get; }

        bool Start();

        bool Stop();

        void Update();

        event VoidDelegate OnConnectionBroken;
        event ParamedDelegate< Exception > OnException;
        event ParamedDelegate<ByteArray> OnReceive;
    }
}
