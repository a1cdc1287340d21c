using com.galtaria.foundation.buffer;

namespace com.galtaria.foundation.channels.proxy
{
    /// <summary>
    /// Receive step of a proxy's local channel: every package goes on to the server and is
    /// consumed here.
    /// </summary>
    public class ProxyStepToServer : IPipelineStep
    {
        private readonly TcpChannelProxy proxy;

        public ProxyStepToServer(TcpChannelProxy proxy)
        {
            this.proxy = proxy;
        }

        public ByteArray DecodePackage(ByteArray buffer, IConnection target)
        {
            this.proxy.Forward(buffer, target);
            return null;
        }

        public ByteArray EncodePackage(ByteArray buffer, IConnection target)
        {
            return buffer;
        }
    }
}
