/*
 * Per-particle value struct: position, speed and its increment, current, target and start color
 * and size, and lived and total lifetime as longs.
 */
using Microsoft.Xna.Framework;

namespace com.talrerex.HurricaneXOL.GameLogic
{
	public struct ParticleRecorder
	{
		public Vector3 Pos;
		public Vector3 Speed;
		public Vector3 SpeedAdd;
		public Vector4 Color;
		public Vector4 ToColor;
		public Vector4 StartColor;
		public float resc;
		public float size;
		public float toSize;
		public float startSize;
		public long livedTime;
		public long lifeTime;
	}
}
