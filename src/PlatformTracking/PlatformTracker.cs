/*
 * Remembers the platform and position of one tracked actor body and hands them back, falling back
 * to a separately stored last placement when tracking no longer holds. Track starts or renews
 * tracking and restarts the frame counter. AdvanceFrames adds elapsed frames and refreshes the
 * cached floor and position while the body's ID still matches. ResolvePlatform writes the chosen
 * platform and position into its ref parameters.
 */
namespace PlatformTracking {
	using System;
	using System.Xml.Serialization;
	using System.Runtime.CompilerServices;

	using Microsoft.Xna.Framework;

	using Engine.Base;

	using com.talrerex.HurricaneXOL.Protocols;
	using static com.talrerex.HurricaneXOL.GameLogic.UnitDB;
	using static com.talrerex.HurricaneXOL.GameLogic.StageData;

	using CombatAi;


	/// <summary>   跟踪对象所处的平台与位置.   </summary>
	[Serializable]
	class PlatformTracker {
		/// <summary>
		/// Set to -1 by ResetState; compared with the body's current ID to detect that the body no
		/// longer matches.
		/// </summary>
		int trackedId;
		/// <summary>
		/// Frames counted since the last Track call; above 500, ResolvePlatform stops using the
		/// cached data.
		/// </summary>
		int framesOnTrack;
		Platform trackedPlatform;
		ActorBody trackedBody;
		Vector3 trackedPosition;
		Platform lastPlatform;
		Vector3 lastPosition;

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public int GetTrackedId() {
			return trackedId;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public void SetTrackedId(int id) {
			trackedId = id;
		}

		/// <summary>
		/// Fallback placement returned by ResolvePlatform; Track and AdvanceFrames never change it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetLastPlacement(Platform platform, Vector3 position) {
			lastPlatform = platform;
			lastPosition = position;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public int GetFramesOnTrack() {
			return framesOnTrack;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public void SetFramesOnTrack(int frames) {
			framesOnTrack = frames;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PlatformTracker() {
			ResetState();
		}

		/// <summary>   清零缓存数据.    </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ResetState() {
			trackedId = -1;
			trackedBody = null;
			trackedPlatform = null;
			trackedPosition = Vector3.Zero;
			lastPlatform = null;
			lastPosition = Vector3.Zero;
			framesOnTrack = 0;
		}

		/// <summary>   标记一个Track取得的数据.    </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Track(ActorBody body) {
			if (body == null) {
				return;
			}
			trackedBody = body;
			framesOnTrack = 0;
			// Same ID as before: the body is kept and the counter restarted, but the cached
			// position and floor are not re-read here.
			if (trackedBody.ID == trackedId) {
				return;
			}
			trackedId = trackedBody.ID;
			trackedPosition = trackedBody.Position;
			trackedPlatform = trackedBody.Floor;
		}

		/// <summary>   返回缓冲数据.    </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ResolvePlatform(
			ref Platform platfOwner,
			ref Vector3 p3AtWorldOriginal
		) {
			// Example: Track followed by 501 calls of AdvanceFrames(1) gives framesOnTrack 501 >
			// 500, so the last placement is returned; at exactly 500 the cached data is still
			// used.
			if (trackedBody == null || trackedId != trackedBody.ID
				|| framesOnTrack > 500) {
				platfOwner = lastPlatform;
				p3AtWorldOriginal = lastPosition;
				return;
			}

			platfOwner = trackedPlatform;
			p3AtWorldOriginal = trackedPosition;
		}

		/// <summary>   标记当前对象已经跟丢.    </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AdvanceFrames(int frames) {
			// The counter grows even when no body is tracked or the ID differs.
			framesOnTrack += frames;

			if (trackedBody == null) {
				return;
			}
			if (trackedBody.ID != trackedId) {
				return;
			}
			trackedPlatform = trackedBody.Floor;
			trackedPosition = trackedBody.Position;
		}
	};
}
