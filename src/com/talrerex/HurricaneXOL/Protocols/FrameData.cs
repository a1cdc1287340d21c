/*
 * Holds two height ranges, overall and body, each as a maximum and minimum pair.
 */
namespace com.talrerex.HurricaneXOL.Protocols
{
	public struct FrameData
	{
		public float maxHeight;
		public float minHeight;
		public float maxBodyHeight;
		public float minBodyHeight;
	}
}
