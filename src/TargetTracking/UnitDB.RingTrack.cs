/*
 * Lets an owning actor lock onto the nearest outer-ring unit within range for a limited number of
 * frames. Assign sets the owner and frame budget. TryAcquire is offered candidates and keeps the
 * closest valid one. UpdateTarget refreshes the squared distance and facing-relative angle, or
 * drops a target that is no longer valid. The held target's LockMarkerEffect is activated and is
 * deactivated when ResetLockedElement releases it.
 */
namespace TargetTracking {
	using System;
	using Microsoft.Xna.Framework;
	using System.Runtime.CompilerServices;
	using Engine.Base;
	using com.talrerex.HurricaneXOL.Protocols;
	using com.talrerex.HurricaneXOL.GameLogic;
	using static com.talrerex.HurricaneXOL.GameLogic.StageData;
	using static com.talrerex.HurricaneXOL.GameLogic.UnitDB;
    using CombatAi;

	/// <summary>   管理外环的跟踪逻辑.                  </summary>
	[Serializable]
	class TargetTracker {
		public ActorBody Owner;
		public ActorBody Target;
		public float AngleDiff;
		/// <summary>
		/// Kept squared so comparisons need no square root; TryAcquire measures new candidates
		/// against it.
		/// </summary>
		public float TargetDistanceSquared;
		public int ElapsedFrames;
		public int MaxFrames;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TargetTracker() {
			ClearTarget();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ClearTarget() {
			// Target is dropped here without deactivating its marker, unlike ResetLockedElement.
			ElapsedFrames = 0;
			MaxFrames = 0;
			Owner = null;
			Target = null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Assign(int iBackupFrameCount, ActorBody emtLocked) {
			// The old target is deactivated before clearing so it is not left marked.
			ResetLockedElement();
			ClearTarget();
			MaxFrames = iBackupFrameCount;
			Owner = emtLocked;
		}

		public bool IsActive {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				if (Owner == null) {
					return false;
				}

				// MaxFrames is 0 after ClearTarget, so the tracker stays inactive until Assign
				// gives a positive frame count.
				if (ElapsedFrames >= MaxFrames) {
					return false;
				}

				return true;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateTarget() {
			if (!IsActive) {
				return;
			}
			if (Owner.Follower == null) {
				return;
			}
			if (Target == null) {
				return;
			}
			if (!IsCandidate(Target)) {
				ResetLockedElement();
				return;
			}
			Target.LockMarkerEffect.Activate();

			Vector3 p3Diff = Target.Position - Owner.Position;
			TargetDistanceSquared = p3Diff.X*p3Diff.X + p3Diff.Y
				*p3Diff.Y+p3Diff.Z*p3Diff.Z;

			// The angle uses only X and Y, while the distance above uses all three axes.
			AngleDiff = Common.AngleDiff(FastFunctions.FastAtan2(
				Target.Position.Y-Owner.Position.Y,
				Target.Position.X-Owner.Position.X),
				Owner.GetFacing()
			);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ResetLockedElement() {
			if (Target == null) {
				return;
			}
			Target.LockMarkerEffect.Deactivate();
			Target = null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsCandidate(ActorBody emtTarget) {
			if (!IsActive) {
				return false;
			}
			if (emtTarget == null) {
				return false;
			}
			if (ReferenceEquals(emtTarget, Owner)) {
				return false;
			}
			if (emtTarget.GetOrder() != UnitDB.Order.OutRing) {
				return false;
			}
			if (emtTarget.UnitInstance == null) {
				return false;
			}
			if (emtTarget.UnitInstance.kickOffProp == null) {
				return false;
			}
			Vector3 p3Diff = emtTarget.Position - Owner.Position;
			float fDistanceSqure = p3Diff.X*p3Diff.X + p3Diff.Y
				*
				p3Diff.Y
				+p3Diff.Z*p3Diff.Z;
			// 49 is 7 squared: a unit at distance 7 is still accepted, while one at 7.1 (50.41) is
			// not.
			if (fDistanceSqure > 49.0F) {
				return false;
			}

			return true;
		}

		/// <summary>   若候选外环更近则改为锁定它.                     </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool TryAcquire(ActorBody emtCandidate) {
			if (!IsCandidate(emtCandidate)) {
				return false;
			}
			Vector3 p3Diff;
			if (Target != null) {
				p3Diff = emtCandidate.Position - Owner.Position;
				float fDistanceSqure = p3Diff.X*p3Diff.X + p3Diff.Y*p3Diff.Y
					+p3Diff.Z*p3Diff.Z;
				// Only strictly closer candidates win: with a stored 25, a candidate at 25 is
				// refused.
				if (fDistanceSqure >= TargetDistanceSquared) {
					return false;
				}
				// The old target's marker is turned off before the new target's marker is turned
				// on below.
				ResetLockedElement();
			}

			Target = emtCandidate;
			p3Diff = Target.Position - Owner.Position;
			TargetDistanceSquared = p3Diff.X*p3Diff.X + p3Diff.Y*p3Diff.Y
				+p3Diff.Z*p3Diff.Z;

			AngleDiff = Common.AngleDiff(FastFunctions.FastAtan2(
				Target.Position.Y-Owner.Position.Y,
				Target.Position.X-Owner.Position.X),
				Owner.GetFacing()
			);
			Target.LockMarkerEffect.Activate();
			return true;
		}
	};
}
