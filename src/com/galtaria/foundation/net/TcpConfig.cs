using System.Net;

namespace com.galtaria.foundation.net
{
    /// <summary>
    /// The server a proxy dials.
    /// </summary>
    public class TcpClientConfig
    {
        public string Host;
        public int Port;

        public IPEndPoint ToEndPoint()
        {
            return new IPEndPoint(Dns.GetHostAddresses(this.Host)[0], this.Port);
        }
    }

    /// <summary>
    /// Where a channel listens.
    /// </summary>
    public class TcpServerConfig : TcpClientConfig
    {
    }
}
