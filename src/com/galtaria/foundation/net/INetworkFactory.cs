/*
 * Creates acceptors and connectors; Initialize takes a Hashtable of parameters and returns whether
 * it succeeded.
 */
using System.Collections;

namespace com.galtaria.foundation.net
{
    public interface INetworkFactory
    {
        IAcceptor CreateAcceptor( );
        IConnector CreateConnector( );

        bool Initialize
            (
              Hashtable param
            );
    }
}
