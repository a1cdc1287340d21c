using System;
using System.Net.Sockets;

using com.galtaria.foundation.buffer;
using com.galtaria.foundation.log;
using com.galtaria.foundation.net;

namespace com.galtaria.foundation.channels
{
    /**
     * this class represents one long-keep tcp connection, which is actually for some protocols.
     */
    public sealed class NetworkConnection : IConnection
    {
        #region CalcPerformance
        private int receivedPackages = 0;
        private int receivedBytes = 0;

        private int sentPackages = 0;
        private int sentBytes = 0;
        #endregion



        //
        //Channel to which this connection is bound
        //
        private IChannel boundChannel;
        public IChannel Channel
        {
            get { return this.boundChannel; }
            set { this.boundChannel = value; }
        }

        //
        //Reactor which can proceed byte data from low-layer
        //
        private IReactor reactor;
        public IReactor Reactor
        {
            get { return this.reactor; }
            set { this.reactor = value; }
        }

        //
        //in which we wanna do some things to take effect extra, like police.
        //
        private ISessionPolicy sessionPolicy;
        public ISessionPolicy SessionPolicy
        {
            get { return this.sessionPolicy; }
            set { this.sessionPolicy = value; }
        }

        //mark this connect should be closed.
        private bool proactiveClosure = false;
        public bool ProactiveClosure
        {
            get { return this.proactiveClosure; }
            set { this.proactiveClosure = value; }
        }

        //
        //for keeping the clock
        //
        private DateTime connectedTime;
        public DateTime ConnectedTime
        {
            get { return this.connectedTime; }
            set { this.connectedTime = value; }
        }

        //connection instance id
        public Guid Id
        {
            // Throws once Close has cleared the reactor, since the id comes from it.
            get { return this.reactor.InstanceID; }
        }

        #region Performace
        private double speedUpBps;
        private double speedDownBps;
        private double speedUpPps;
        private double speedDownPps;

        public double SpeedUpBps
        {
            get { return this.speedUpBps; }
            set { this.speedUpBps = value; }
        }

        public double SpeedDownBps
        {
            get { return this.speedDownBps; }
            set { this.speedDownBps = value; }
        }

        public double SpeedUpPps
        {
            get { return this.speedUpPps; }
            set { this.speedUpPps = value; }
        }

        public double SpeedDownPps
        {
            get { return this.speedDownPps; }
            set { this.speedDownPps = value; }
        }
        #endregion


        /**
         * construct with a reactor, the channel it belongs to and a session policy.
         */
        public NetworkConnection(IReactor reactor, IChannel channel, ISessionPolicy policy)
        {
            this.Reactor = reactor;
            this.Channel = channel;
            this.SessionPolicy = policy;
        }


        /**
         * this method must be called right after constructor,
         * because when channel creates a new connection from client's connect,
         * the actual status of connection is not prepared.
         * so, this method is final step to be done to make connection ready.
         */
        bool valid = false;
        public bool Valid
        {
            get { return this.valid; }
            set { this.valid = value; }
        }
        public bool Start()
        {
            // On a failed bind, no reactor events are attached and the reactor is never started,
            // so the connection stays invalid.
            if (!this.SessionPolicy.Bind(this.reactor))
            {
                LogService.Warn(this, "failed in binding ISessionPolicy");
                this.valid = false;
                return false;
            }

            // Handlers are attached before Reactor.Start so no received data, break or error is
            // lost.
            this.Reactor.OnReceive += OnReactorReceivedData;
            this.Reactor.OnConnectionBroken += OnConnectionBroken;
            this.Reactor.OnException += OnReactorException;


            //this is important, maybe all things dependent on it
            this.Valid = true;
            this.SessionPolicy.Connection = this;


            //clock, reset
            this.ConnectedTime = DateTime.Now;

            //start the reactor. let us go!!!!!
            this.Reactor.Start();

            return true;
        }

        private void OnReactorReceivedData(ByteArray data)
        {
            this.Channel.HandleIncome(data, this);
        }

        internal void OnConnectionBroken()
        {
            LogService.Info(this, "tcp connection broken");
            // A break after Close is reported as proactive; otherwise the peer dropped it.
            this.OnClose(this.ProactiveClosure);
        }

        internal void OnReactorException(Exception e)
        {
            LogService.Info(this, "Raise exception while receiving");
            //pass to upper
            if (this.SessionPolicy != null && this.SessionPolicy.OnError != null)
            {
                this.SessionPolicy.OnError(e);
            }
        }




        /**
         * close the connection with tagging "proactive" true.
         * indicating "i am proactively dropping the connection."
         */
        public void Close()
        {
            // The flag is set before stopping so the broken event raised by the stop reports a
            // proactive closure.
            this.ProactiveClosure = true;

            // Only the close that stopped the reactor clears it, after the break it raised has
            // dropped the connection (a close raised by that break finds it already stopped).
            IReactor reactor = this.Reactor;
            if (reactor != null && reactor.Stop())
            {
                // Clearing the reactor makes Update and NextBufferSize skip it; Id throws from
                // here on.
                this.Reactor = null;
            }
        }

        /**
         * called by low-layer when legal break is happened, which means connection is dropped
         * by peer, even this natually-closed.
         */
        public void OnClose(bool proactive)
        {
            if (this.SessionPolicy != null && this.SessionPolicy.OnClose != null)
            {
                this.SessionPolicy.OnClose();
            }

            // The policy is told first, then the channel removes the connection.
            this.Channel.DropConnection(this, proactive);
        }




        /**
         * update the underlay Reactor and Policies.
         */
        public void Update()
        {
            // Reactor and policy may be null after Close, so each is checked.
            if (this.Reactor != null)
                this.Reactor.Update();

            if (this.SessionPolicy != null)
                this.SessionPolicy.Update();

            UpdatePerformanceMetrices();
        }

        private void UpdatePerformanceMetrices()
        {
            double duration = (DateTime.Now - this.ConnectedTime).TotalSeconds;
            // Duration is floored at one second so early rates are not inflated or divided by
            // zero; 300 bytes after 0.2 s gives 300 Bps, not 1500.
            duration = duration > 1 ? duration : 1;

            this.SpeedDownPps = this.receivedPackages / duration;
            // Rates are averages since ConnectedTime, not current speeds; 6000 bytes over 30 s
            // gives 200 Bps.
            this.SpeedDownBps = this.receivedBytes / duration;
            this.SpeedUpBps = this.sentBytes / duration;
            this.SpeedUpPps = this.sentPackages / duration;
        }







        /**
         * handle protocols packages
         */
        public bool HandlePackage(ByteArray buffer)
        {
            // Counted before dispatch, so packages refused or unhandled still add to the download
            // rate.
            this.UpdateReceivedBytes(buffer);

            if (this.SessionPolicy != null)
            {
                return this.SessionPolicy.HandleProtocol(buffer);
            }
            else
            {
                // With no policy, every package is reported as unhandled.
                return false;
            }
        }



        /**
         * represents the remainder of the buffer length.
         */
        public int NextBufferSize
        {
            get
            {
                // Zero once the reactor is cleared by Close.
                if (this.Reactor == null)
                    return 0;

                return this.Reactor.BufferRemainder;
            }
        }



        #region SEND
        /**
         * public interface to send a package.
         */
        public void Send(ByteArray buffer)
        {
            // The channel does the sending; UpdateSendBytes is not called here, so the upload
            // counters rely on the caller.
            this.Channel.Send(buffer, this);
        }
        #endregion




        public double DelayMs
        {
            get;
            set;
        }




        public void UpdateReceivedBytes(ByteArray buffer)
        {
            // Int counters can overflow on very long or heavy sessions, which would turn the rates
            // negative.
            this.receivedBytes += buffer.Length;
            this.receivedPackages++;
        }

        public void UpdateSendBytes(ByteArray buffer)
        {
            this.sentBytes += buffer.Length;
            this.sentPackages++;
        }
    }
}
