/*
 * Keeps a current player state and one saved copy of it within a stage. PlayerState is a struct,
 * so each assignment copies all fields. AdvanceFrame carries Keys, Score and Kills forward into
 * the copy, raises its Generation and makes it current. Every other field in Current therefore
 * returns to its value at the last snapshot.
 */
namespace StateSnapshots {
	using System;

	using System.Xml.Serialization;
	using Engine.Base;
	using System.Runtime.CompilerServices;
	using com.talrerex.HurricaneXOL.Protocols;
	using com.talrerex.HurricaneXOL.GameLogic;
	using static com.talrerex.HurricaneXOL.GameLogic.UnitDB;
	using static com.talrerex.HurricaneXOL.GameLogic.StageData;

	/// <summary>   关卡内状态快照. </summary>
	[Serializable]
	class StateHistory {
		/// <summary>缓冲统计数据.</summary>
		public struct PlayerState {

			public int Health;

			public int MaxHealth;
			public int Coins;

			public int Keys;

			public int Generation;

			public int Kills;
			public int Lap;

			public int Stage;
			public int Score;
			public bool IsAlive;
			public bool IsPaused;
			public int Speed;
			public int Extra;
			public int Shield;
			public int Power;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Clear() {
				Health = 0;
				MaxHealth = 0;
				Coins = 0;
				Stage = 0;
				Keys = 0;
				Generation = 0;
				Kills = 0;
				Lap = 0;
				IsAlive = false;
				IsPaused = false;
				Score = 0;
				Speed = 0;
				Extra = 0;
				Shield = 0;
				Power = 0;
			}
		}
		public PlayerState Current;
		PlayerState snapshot;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ResetAndSnapshot() {
			Current.Clear();
			// The cleared values are copied, so a following AdvanceFrame restores a zeroed state
			// apart from the carried fields.
			snapshot = Current;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void TakeSnapshot() {
			snapshot = Current;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AdvanceFrame() {
			snapshot.Keys = Current.Keys;
			snapshot.Score = Current.Score;
			snapshot.Kills = Current.Kills;
			// Generation rises by one on each AdvanceFrame; ResetAndSnapshot sets both copies to
			// 0.
			++snapshot.Generation;
			Current = snapshot;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public StateHistory() {
		}
	}
}
