/*
 * Contract for a channel that keeps its connections in a dictionary keyed by Guid and has separate
 * receive and send pipelines. It creates session policies through a factory and takes a session
 * manager policy. Start takes a flag for using a dedicated thread, Update returns an int, and open
 * failures, exceptions and new connections are reported through events.
 */
using System;
using System.Collections.Generic;

using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;

using com.galtaria.foundation.buffer;
using com.galtaria.foundation.threads;
using com.galtaria.foundation.collection;
using com.galtaria.foundation.util;
using com.galtaria.foundation.diagnostics;
using com.galtaria.foundation.net;

namespace com.galtaria.foundation.channels
{
    public interface IChannel : IDisposable
    {
        Dictionary<Guid, IConnection> Connections { get; }
        IPipeline ReceivePipeline { get; set; }
        IPipeline SendPipeline { get; set; }
        IFactory<ISessionPolicy> SessionFactory { get; set; }

        bool Start( bool dedicatedThread );

        int Update();

        void Close();

        bool Send(ByteArray buffer, IConnection target);

        void HandleIncome(ByteArray buffer, IConnection session);

        void BroadCast( bool validOnly, ByteArray buffer );

        event ParamedDelegate<Exception, string> OnOpenFailed;

        event ParamedDelegate<Exception> OnException;

        event ParamedDelegate<IConnection> OnOpen;

        IConnection GetConnection(Guid id);

        EndPoint GetRemoteEndPoint(Guid id);

        bool Disconnect(Guid id);

        
        /// <summary>
        /// Takes the concrete NetworkConnection rather than IConnection, along with the proactive
        /// flag.
        /// </summary>
        void DropConnection(NetworkConnection tcpConnection, bool proactive);

        session.ISessionManagerPolicy SessionManagerPolicy { get; set; }
    }    
}
