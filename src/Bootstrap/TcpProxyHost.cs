/*
 * Runs a TCP proxy: a network channel is built from the server config and a TcpChannelProxy is
 * built from the client config. A pipeline step on the channel passes received data to the proxy,
 * and each opened channel connection goes to the proxy through ConnectNew. StartProxy must run
 * before Shutdown, which uses the fields it sets.
 */
using com.galtaria.foundation;
using com.galtaria.foundation.channels;
using com.galtaria.foundation.channels.proxy;
using com.galtaria.foundation.log;
using com.galtaria.foundation.net;

namespace Bootstrap
{
    internal class TcpProxyHost
    {
        private IChannel pipeChannel;
        private TcpChannelProxy pipeProxy;

        /// <summary>
        /// The application singleton is initialized here because StartProxy creates its channel
        /// through it.
        /// </summary>
        public TcpProxyHost()
        {
            IdeaApplication.Instance.Initialize();
        }

        public void StartProxy(TcpClientConfig client, TcpServerConfig server)
        {
            this.pipeChannel = IdeaApplication.Instance.CreateChannel(typeof(NetworkChannel).FullName, server);
            this.pipeProxy = new TcpChannelProxy(this.pipeChannel, client);
            // The step is registered and the open handler attached before Start, so both are in
            // place when the channel begins running.
            this.pipeChannel.ReceivePipeline.AddStep(new ProxyStepToServer(this.pipeProxy));

            this.pipeChannel.OnOpen += new ParamedDelegate<IConnection>(OnPipeChannelConnected);
            this.pipeChannel.Start(true);
            this.pipeProxy.Run();
        }

        private void OnPipeChannelConnected(IConnection target)
        {
            LogService.Info(this, "hurricane connection established");
            this.pipeProxy.ConnectNew(target);
        }

        public void Shutdown()
        {
            this.pipeChannel.Dispose();
            this.pipeProxy.Stop();
        }
    }
}
