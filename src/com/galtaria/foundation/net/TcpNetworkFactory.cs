using System.Collections;

namespace com.galtaria.foundation.net
{
    /// <summary>
    /// Creates TCP acceptors and connectors; the caller sets their end points.
    /// </summary>
    public class TcpNetworkFactory : INetworkFactory
    {
        public TcpAcceptor CreateAcceptor()
        {
            return new TcpAcceptor();
        }

        public TcpConnector CreateConnector()
        {
            return new TcpConnector();
        }

        IAcceptor INetworkFactory.CreateAcceptor()
        {
            return CreateAcceptor();
        }

        IConnector INetworkFactory.CreateConnector()
        {
            return CreateConnector();
        }

        /// <summary>
        /// TCP needs no settings beyond each worker's end point.
        /// </summary>
        public bool Initialize(Hashtable param)
        {
            return true;
        }
    }
}
