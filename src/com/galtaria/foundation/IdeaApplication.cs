using System;
using System.Collections;
using com.galtaria.foundation.channels;
using com.galtaria.foundation.net;

namespace com.galtaria.foundation
{
    /// <summary>
    /// The process's network host: it holds the TCP factory and creates channels by type name.
    /// </summary>
    public class IdeaApplication
    {
        public static readonly IdeaApplication Instance = new IdeaApplication();

        private TcpNetworkFactory networkFactory;

        public TcpNetworkFactory NetworkFactory
        {
            get { return this.networkFactory; }
        }

        /// <summary>
        /// Builds the network factory; later calls keep the first one.
        /// </summary>
        public void Initialize()
        {
            if (this.networkFactory != null)
                return;
            TcpNetworkFactory factory = new TcpNetworkFactory();
            if (factory.Initialize(new Hashtable()))
                this.networkFactory = factory;
        }

        /// <summary>
        /// Creates the channel named by its type and gives it an acceptor on the server's end point.
        /// </summary>
        public IChannel CreateChannel(string typeFullName, TcpServerConfig server)
        {
            NetworkChannel channel = (NetworkChannel)Activator.CreateInstance(Type.GetType(typeFullName));
            TcpAcceptor acceptor = this.networkFactory.CreateAcceptor();
            acceptor.EndPoint = server.ToEndPoint();
            channel.Acceptor = acceptor;
            return channel;
        }
    }
}
