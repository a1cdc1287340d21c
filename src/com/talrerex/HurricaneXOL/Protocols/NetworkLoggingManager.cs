using System;
using Engine.Base;

namespace com.talrerex.HurricaneXOL.Protocols
{
    /// <summary>
    /// Crash reports: written to the game's log (no report server is reached), until closed.
    /// </summary>
    public class NetworkLoggingManager
    {
        public static readonly NetworkLoggingManager Instance = new NetworkLoggingManager();

        private bool closed;

        public void ReportCrash(string title, Exception exception)
        {
            if (!this.closed)
            {
                Log.Instance.Error("{0}: {1}", title, exception);
            }
        }

        public void Close()
        {
            this.closed = true;
        }
    }
}
