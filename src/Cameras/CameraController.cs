/*
 * Passes a camera's pose to the shared audio listener, first tilting the look direction downward
 * and lifting the position.
 */
using System;
using System.Runtime.CompilerServices;
using Microsoft.Xna.Framework;
using com.talrerex.HurricaneXOL.Protocols;

namespace Cameras
{
    internal class CameraController : IGameListener
    {
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetState(ref Vector3 position, ref Vector3 forward, ref Vector3 velocity)
		{
			// Zeroing Z and normalizing gives a unit horizontal heading, so forward needs a
			// nonzero X or Y. Setting Z to -tan(30°) ≈ -0.577 and normalizing again points it 30°
			// below the horizon. The parameters are ref, so the caller's forward and position
			// change too.
			forward.Z = 0f;
			double angle = (double)MathHelper.ToRadians(30f);
			float value = (float)Math.Tan(angle);
			forward.Normalize();
			forward.Z = -value;
			forward.Normalize();
			position.Z = position.Z + 2f;
			AppHost.GameContext.GetInstance().GetAudioListener().Position = position;
			AppHost.GameContext.GetInstance().GetAudioListener().Forward = forward;
			AppHost.GameContext.GetInstance().GetAudioListener().Up = Vector3.UnitZ;
			AppHost.GameContext.GetInstance().GetAudioListener().Velocity = velocity;
		}
    }
}
