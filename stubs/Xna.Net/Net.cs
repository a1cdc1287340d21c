// Stand-in for XNA 4.0 Net (system-link sessions), which MonoGame lacks. Searches complete at once
// and find no session; creating or joining one is not supported. Packets are written and read
// with the binary writer and reader they are built on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
    public enum NetworkSessionType
    {
        Local,
        SystemLink,
    }

    public enum SendDataOptions
    {
        None,
        Reliable,
        InOrder,
        ReliableInOrder,
        Chat,
    }

    public class NetworkSessionProperties
    {
    }

    public class AvailableNetworkSession
    {
    }

    public class AvailableNetworkSessionCollection : List<AvailableNetworkSession>
    {
    }

    public class NetworkGamer : Gamer
    {
        public bool IsLocal { get; protected set; }
    }

    public class LocalNetworkGamer : NetworkGamer
    {
        public bool IsDataAvailable
        {
            // Always false in this stub, so a polling loop never reads a packet; in XNA it reports
            // whether packets are waiting for this gamer.
            get { return false; }
        }

        public int ReceiveData(PacketReader data, out NetworkGamer sender)
        {
            sender = null;
            return 0;
        }

        /// <summary>
        /// Drops the packet; XNA sends it to the session's other gamers.
        /// </summary>
        public void SendData(PacketWriter data, SendDataOptions options)
        {
        }
    }

    public class GamerJoinedEventArgs : EventArgs
    {
        public NetworkGamer Gamer { get; set; }
    }

    public class GamerLeftEventArgs : EventArgs
    {
        public NetworkGamer Gamer { get; set; }
    }

    public class HostChangedEventArgs : EventArgs
    {
    }

    public class PacketReader : BinaryReader
    {
        public PacketReader(int capacity) : base(new MemoryStream(capacity))
        {
        }
    }

    public class PacketWriter : BinaryWriter
    {
        public PacketWriter() : base(new MemoryStream())
        {
        }
    }

    public class NetworkSession
    {
        private NetworkSession()
        {
        }

        public bool AllowHostMigration { get; set; }

        public bool AllowJoinInProgress { get; set; }

        public List<LocalNetworkGamer> LocalGamers { get; } = new List<LocalNetworkGamer>();

        public event EventHandler<GamerJoinedEventArgs> GamerJoined;

        public event EventHandler<GamerLeftEventArgs> GamerLeft;

        public event EventHandler<HostChangedEventArgs> HostChanged;

        public static IAsyncResult BeginCreate(NetworkSessionType sessionType, int maxLocalGamers, int maxGamers, AsyncCallback callback, object asyncState)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// The callback is never invoked here, unlike XNA, which calls it when the search ends.
        /// </summary>
        public static IAsyncResult BeginFind(NetworkSessionType sessionType, int maxLocalGamers, NetworkSessionProperties searchProperties, AsyncCallback callback, object asyncState)
        {
            return Task.CompletedTask;
        }

        public static IAsyncResult BeginJoin(AvailableNetworkSession availableSession, AsyncCallback callback, object asyncState)
        {
            return Task.CompletedTask;
        }

        public static NetworkSession EndCreate(IAsyncResult result)
        {
            throw new NotSupportedException("system link is not available");
        }

        public static AvailableNetworkSessionCollection EndFind(IAsyncResult result)
        {
            return new AvailableNetworkSessionCollection();
        }

        public static NetworkSession EndJoin(IAsyncResult result)
        {
            throw new NotSupportedException("system link is not available");
        }
    }
}
