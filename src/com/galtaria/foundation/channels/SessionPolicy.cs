/*
 * Gives each connection a policy that binds to any reactor, never asks to close, accepts every
 * package and does nothing on PostInit or Dispose. Subclasses override the virtual members to
 * change any of this.
 */
using System;
using com.galtaria.foundation.buffer;
using com.galtaria.foundation.net;

namespace com.galtaria.foundation.channels
{
    /// <summary>
    /// The default per-connection policy: binds to any reactor, never asks to close and accepts
    /// every package.
    /// </summary>
    public class SessionPolicy : ISessionPolicy
    {
        public bool Verified { get; set; }

        public bool Connected { get; set; }

        public IConnection Connection { get; set; }

        public VoidDelegate OnClose { get; set; }

        public ParamedDelegate<Exception> OnError { get; set; }

        public virtual bool Bind(IReactor reactor)
        {
            // Binding always succeeds and marks the policy connected, while Verified is left as it
            // was.
            this.Connected = true;
            return true;
        }

        public virtual bool ShouldClose(IReactor reactor)
        {
            return false;
        }

        public virtual bool HandleProtocol(ByteArray buffer)
        {
            return true;
        }

        public virtual int Update()
        {
            return 0;
        }

        public virtual void PostInit()
        {
        }

        public virtual void Dispose()
        {
        }
    }
}
