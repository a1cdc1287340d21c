/*
 * Accumulates one player's performance, combo, hurt and time figures during play and turns them
 * into scores through GameSaveData.ClearRecord. Performance builds up in a private float and
 * reaches TotalScore only when flushed. ComputeScores flushes, then adds the combo score to
 * TotalScore and the time and hurt scores to their own totals. The reset methods differ:
 * ResetCounters keeps the three score totals, ResetAll clears them too, and SoftReset clears only
 * a few fields.
 */
namespace PlayerScoring {
	using System;
	using System.Xml.Serialization;
	using Engine.Base;
	using System.Runtime.CompilerServices;
	using com.talrerex.HurricaneXOL.Protocols;

	/// <summary>   游戏表现.   </summary>
	[Serializable]
	class PlayerScoreState {
		public float ScoreMultiplier = 1;
		public float Progress = 0;
		public int HitCount = 0;
		public int MissCount = 0;
		/// <summary>
		/// Unflushed performance, kept as a float so fractional amounts add up before truncation.
		/// </summary>
		float pendingPerformance = 0;
		public int MaxCombo = 0;
		public int ComboCount = 0;
		public float HurtPoints = 0;
		public int Bonus = 0;
		public int Retries = 0;
		public int ElapsedTime = 0;
		public int TotalScore = 0;

		public int HurtScore = 0;
		public int TimeScore = 0;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PlayerScoreState() {
			ResetAll();
		}

		/// <summary>   重置局部的表现数据.  </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ResetCounters() {
			ScoreMultiplier = 1;
			Progress = 0;
			HitCount = 0;
			MissCount = 0;
			MaxCombo = 0;
			ComboCount = 0;
			HurtPoints = 0;
			Bonus = 0;
			Retries = 0;
			pendingPerformance = 0;
			ElapsedTime = 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void FlushPerformance() {
			// The cast truncates toward zero: 2.7 pending adds 2, and the 0.7 is lost when the
			// field is zeroed.
			TotalScore += (int)pendingPerformance;
			pendingPerformance = 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ComputeScores(GameSaveData.ScoreSetting setting) {
			FlushPerformance();
			TotalScore += GameSaveData.ClearRecord.CountPlayerPerformanceScore(
				(int)pendingPerformance, setting);
			// The combo score uses the highest recorded combo, not ComboCount.
			TotalScore += GameSaveData.ClearRecord.CountPlayerComboScore(MaxCombo);
			// Time and hurt scores go into their own totals, not TotalScore; HurtPoints is
			// truncated to int first.
			TimeScore += GameSaveData.ClearRecord.CountPlayerTimeScore(ElapsedTime, setting);
			HurtScore += GameSaveData.ClearRecord.CountPlayerHurtScore((int)HurtPoints, setting);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void FlushAndResetCounters() {
			FlushPerformance();
			ResetCounters();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ResetAll() {
			ResetCounters();
			TotalScore = 0;
			HurtScore = 0;
			TimeScore = 0;
		}

		/// <summary>
		/// Leaves HurtScore, TimeScore, progress, hit and miss counts, hurt, bonus, retries and
		/// elapsed time untouched.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SoftReset() {
			ScoreMultiplier = 1;
			TotalScore = 0;
			MaxCombo = 0;
			ComboCount = 0;
			pendingPerformance = 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnEnter() {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnUpdate() {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnExit() {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddPerformance(float performance, GameSaveData.ScoreSetting setting) {
			// The check is strictly greater, so performance arriving when ElapsedTime equals the
			// limit still counts.
			if (ElapsedTime > setting.timeLimit_GetPerformanceScore) {
				return;
			}
			pendingPerformance += performance;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RecordCombo(int combo) {
			// Keeps the maximum; smaller or equal values are ignored.
			if (combo > MaxCombo) {
				MaxCombo = combo;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void IncrementCombo() {
			ComboCount++;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddHurt(float hurt) {
			HurtPoints += hurt;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddBonus(int bonus) {
			Bonus += bonus;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void IncrementRetries() {
			Retries++;
		}
	};
}
