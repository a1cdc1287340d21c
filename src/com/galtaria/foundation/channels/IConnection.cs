using com.galtaria.foundation.buffer;
using System;
using com.galtaria.foundation.net;

namespace com.galtaria.foundation.channels
{
    /// <summary>
    /// One remote peer in a channel: it carries traffic counters, the underlying reactor, and the
    /// session policy that decides verification and closing.
    /// </summary>
    public interface IConnection
    {
        Guid Id { get; }

        double SpeedUpBps { get; set; }
        double SpeedDownBps { get; set; }

        double SpeedUpPps { get; set; }
        double SpeedDownPps { get; set; }

        double DelayMs{ get;set;}// the delay as millisecond.

        DateTime ConnectedTime { get; set; }

        bool Valid { get; set; }

        IReactor Reactor { get; set; }

        IChannel Channel { get; set; }
        ISessionPolicy SessionPolicy { get; set; }
        bool ProactiveClosure { get; set; }

        bool Start();

        void Close();

        /// <summary>
        /// The initor argument tells whether this side started the close.
        /// </summary>
        void OnClose(bool initor);
        void Update();

        /// <summary>
        /// Byte count the connection expects before it can parse its next packet.
        /// </summary>
        int NextBufferSize{ get;}
        /// <summary>
        /// Handle the coming bytes, return false if buffer is poor(lack of bytes of a packet)
        /// </summary>
        /// <param name="buffer"></param>
        bool HandlePackage(ByteArray buffer);
		
		/// <summary>
		/// Feeds the speed counters with the size of each buffer sent or received.
		/// </summary>
		void UpdateSendBytes(ByteArray buffer);
        void UpdateReceivedBytes(ByteArray buffer);
        /// <summary>
        /// Send me a bytes sequence, and the underlay layer would manage all about it.(including the package split)
        /// </summary>
        /// <param name="buffer"></param>
        void Send(ByteArray buffer);
    }
}
