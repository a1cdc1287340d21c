using Microsoft.Xna.Framework.Net;



namespace com.talrerex.HurricaneXOL.Engine
{
	// To make the network libary as simple as possible ,assume two players,the network data is sent to the same target.
	public interface INetworkPlayer
	{
		/// <summary>
		/// Sends one packet to the single remote peer.
		/// </summary>
		void Send(PacketWriter pack);
	}
}
