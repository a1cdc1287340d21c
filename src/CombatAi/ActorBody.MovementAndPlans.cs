/*
 * Drives one combat actor's AI each frame by choosing an action result, steering its body, and
 * running scripted skill sequences. Tick runs a fixed-priority chain: retreat, target validity,
 * battle-sign handling, running plans, evasion, surprise attacks, guarding, then plan limits or
 * attacking, and the first rule that fires returns. UpdateMovement picks a move style from the
 * order state and sets velocity, facing and the looping movement skill. StartActPlan and
 * AdvanceActPlan share the backup and active plans; the backup always wins and clears the active
 * one. Each step is issued through PerformStep, and a finished plan is cleared through
 * FinishActPlan.
 */
using System;
using System.Runtime.CompilerServices;
using Engine;
using Engine.Base;
using Microsoft.Xna.Framework;
using com.talrerex.HurricaneXOL.GameLogic;
using com.talrerex.HurricaneXOL.GameLogic.AI;
using com.talrerex.HurricaneXOL.Protocols;

namespace CombatAi
{
	internal partial class ActorBody : IDObject
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ActorBody.ActionResult Tick(int deltaTime)
		{
			// A retreating actor drops its active plan every tick and reports ReturnedHome once
			// the home port contains its position; otherwise retreat falls through to the normal
			// checks.
			if (this.OrderState == UnitDB.Order.Retreat)
			{
				this.ActivePlan.Clear();
				if (this.HomePort.In(this.Position))
				{
					return ActorBody.ActionResult.ReturnedHome;
				}
			}
			this.Movement.updateTimeCount += deltaTime;
			if (!this.IsTargetValid())
			{
				this.Movement.ClearTarget(this.GetFacing());
				return ActorBody.ActionResult.Idle;
			}
			// Refreshes the cached distance, direction and radius for the target, which the
			// battle-sign, plan and guard logic below read this same tick.
			this.Movement.SnapTarget(this.targetAgent.Position - this.Position, this.targetAgent.GetRadius());
			if (!this.HasBattleSign())
			{
				if (this.battleSign != null)
				{
					this.battleSign.Reset();
				}
			}
			else
			{
				if (this.battleSign.Cooldown > 0)
				{
					this.battleSign.Cooldown -= deltaTime;
				}
				// While the backup plan runs or the sign is cooling down, the rest of the tick is
				// skipped, so the sign never starts a second action mid-plan.
				if (this.BackupPlan.performing || this.battleSign.Cooldown > 0)
				{
					return ActorBody.ActionResult.Continue;
				}
				bool signActive = this.battleSign.Update(deltaTime, this.Position, this.GetFacing());
				if (!signActive)
				{
					if (this.battleSign.Data.autoDeploy)
					{
						this.battleSign.Deploy(this.Position, this.IsFlipped, this.GetFacing());
					}
				}
				else if (!this.battleSign.Contains(this.targetAgent.Position))
				{
					// Only after DecideDelay has run down does the sign pick a prop and try to
					// start its flow action. If the target does not fit that action's range, it
					// falls through and re-places the sign.
					if (this.battleSign.DecideDelay <= 0)
					{
						BattleSignDB.Prop prop = null;
						if (!this.battleSign.TryPickProp(ref prop))
						{
							return ActorBody.ActionResult.Continue;
						}
						if (this.BackupPlan.Decide(prop.flowActionIndex, this.IsAirborne, this.Movement.targetDistXY, this.Movement.targetRadius, this.Movement.targetDistZ, this.Movement.targetDirectXY - this.GetFacing()))
						{
							this.battleSign.MarkUsed(this.LocalTime);
							return ActorBody.ActionResult.SignAction;
						}
					}
					else if (this.battleSign.State != BattleSignDB.State.Appear)
					{
						this.battleSign.DecideDelay -= deltaTime;
					}
					this.battleSign.Place(this.battleSign.AnchorPosition, this.targetAgent.Position);
				}
				else
				{
					this.battleSign.Refresh();
					if (this.battleSign.IsNear(this.targetAgent.Position))
					{
						this.battleSign.Place(this.battleSign.AnchorPosition, this.targetAgent.Position);
					}
					else
					{
						this.battleSign.Refresh();
						// Once HoldTime reaches zero the sign is repositioned, and that call may
						// rewrite keepTargetDistance. Until then it stays at its fallback
						// position.
						if (this.battleSign.HoldTime <= 0)
						{
							this.battleSign.Reposition(this.targetAgent.Position, ref this.Movement.keepTargetDistance, 0f);
						}
						else
						{
							this.battleSign.HoldTime -= deltaTime;
							this.battleSign.Place(this.battleSign.FallbackPosition, this.targetAgent.Position);
						}
					}
				}
			}
			if (this.BackupPlan.performing || this.ActivePlan.performing)
			{
				return ActorBody.ActionResult.Continue;
			}
			if (this.ShouldDodge())
			{
				return ActorBody.ActionResult.Evade;
			}
			if (this.CanSurpriseAttack())
			{
				return ActorBody.ActionResult.SurpriseAttack;
			}
			this.UpdateAiming(deltaTime);
			this.UpdateMoveGoal();
			if (this.TryHurtAttack())
			{
				return ActorBody.ActionResult.Continue;
			}
			Skill skill = this.CurrentSkill.skill;
			// While holding any guard skill, the actor only adjusts its spacing, and only when the
			// target is locked onto this actor with a skill that allows guarding. Beyond 0.75 plus
			// its own radius (by Common.DistanceIn) it closes in at the target's velocity plus
			// four times the offset. Inside 0.1 plus both radii it backs off. Between the two,
			// velocity is left unchanged.
			if (skill == Skill.UpperGuard || skill == Skill.MidGuard || skill == Skill.LowerGuard || skill == Skill.StrongHold || skill == Skill.BlindGuard || skill == Skill.AirBlindGuard || skill == Skill.AirUpperGuard || skill == Skill.AirMidGuard || skill == Skill.AirLowerGuard)
			{
				if (this.targetAgent == null || !this.targetAgent.IsLockingTarget || this.targetAgent.LockedTargetId != this.ID || this.targetAgent.CurrentSkill.noUseToGuard)
				{
					return ActorBody.ActionResult.Continue;
				}
				Vector3 offset = this.targetAgent.Position - this.Position;
				if (!Common.DistanceIn(0.75f + this.GetRadius(), offset.X, offset.Y))
				{
					this.Velocity.X = this.targetAgent.Velocity.X + offset.X * 4f;
					this.Velocity.Y = this.targetAgent.Velocity.Y + offset.Y * 4f;
				}
				else if (Common.DistanceIn(0.1f + this.GetRadius() + this.targetAgent.GetRadius(), offset.X, offset.Y))
				{
					this.Velocity.X = this.targetAgent.Velocity.X - offset.X * 4f;
					this.Velocity.Y = this.targetAgent.Velocity.Y - offset.Y * 4f;
				}
				return ActorBody.ActionResult.Continue;
			}
			if (this.ActivePlan.Got())
			{
				// The plan fails and is terminated when its time limit runs out or the target is
				// gone.
				if (this.ActivePlan.CheckTimeLimit(deltaTime) || this.targetAgent == null)
				{
					this.ActivePlan.Fail();
					this.ActivePlan.Terminate();
					return ActorBody.ActionResult.Continue;
				}
				if (this.GetMoveState() == MoveStateData.Unlock || this.HasFightState(FightState.Unlock))
				{
					if (this.IsTargetInRange())
					{
						return ActorBody.ActionResult.TargetInRange;
					}
					// Near the target, a long remaining time limit is cut to 1000, so a plan that
					// cannot reach range gives up sooner.
					if (this.IsInCautionRange() && this.ActivePlan.timeLimit > 1000)
					{
						this.ActivePlan.timeLimit = 1000;
					}
				}
			}
			else if (this.targetAgent != null)
			{
				// Aiming only counts down while the target is using a Snap-class skill. An attack
				// is tried once aiming reaches zero or below.
				if (this.targetAgent.CurrentSkill.type == SkillClass.Snap)
				{
					this.Movement.aiming -= deltaTime;
				}
				if (this.Movement.aiming <= 0)
				{
					return this.TryAttack() ? ActorBody.ActionResult.Continue : ActorBody.ActionResult.Idle;
				}
			}
			return ActorBody.ActionResult.Idle;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateMovement(int deltaTime)
		{
			// OutRing actors are left untouched. Camp orders use the camp move style, and every
			// other order uses the normal one.
			if (this.OrderState == UnitDB.Order.OutRing)
			{
				return;
			}
			if (this.OrderState == UnitDB.Order.Camp)
			{
				this.Movement.cubeID = this.UnitInstance.fightProp.index_CampMoveStyle;
			}
			else
			{
				this.Movement.cubeID = this.UnitInstance.fightProp.index_MoveStyle;
			}
			// Retreating or restricted actors move straight ahead and ignore any confirmed target.
			if (this.OrderState == UnitDB.Order.Retreat || this.Status.IsRestricted)
			{
				this.ApplyFrontMove();
				return;
			}
			if (this.IsTargetConfirmed())
			{
				this.ApplyDirectionalMove(deltaTime);
				return;
			}
			this.IsReady();
			this.ApplyFrontMove();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ApplyFrontMove()
		{
			// The move data is fetched before the lock check. Nothing moves unless the move state
			// is Unlock.
			MoveDB.Data moveData = Move.DB.datas[this.Movement.cubeID];
			if (this.GetMoveState() != MoveStateData.Unlock)
			{
				return;
			}
			float direction = this.Movement.targetDirectXY;
			this.Movement.moveSkill = Skill.Stand;
			// With zero desire, moveSkill stays Stand and velocity keeps its previous value.
			// Otherwise the front-move table returns the skill and speed, and may also change the
			// desire.
			if (this.Movement.moveDesire != 0f)
			{
				moveData.frontMove.Get(ref this.Movement.moveDesire, ref this.Movement.moveSkill, ref this.Movement.speed);
				if (this.Movement.moveSkill == Skill.Stand)
				{
					this.Velocity.X = 0f;
					this.Velocity.Y = 0f;
				}
				else
				{
					this.SetFacing(this.Movement.forceDirect);
					this.Velocity.X = this.Movement.speed * FastFunctions.Instance.FastCos(this.Movement.forceDirect);
					this.Velocity.Y = this.Movement.speed * FastFunctions.Instance.FastSin(this.Movement.forceDirect);
				}
			}
			this.PlayMoveSkill(direction);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ApplyDirectionalMove(int deltaTime)
		{
			MoveDB.Data moveData = Move.DB.datas[this.Movement.cubeID];
			// Each time the move-style timer expires, the circling angle is re-rolled. Units
			// flagged noCircleMove get zero. Others get a fixed angle with a random sign, at a
			// rate_CircleMove percent chance.
			if (this.Movement.MoveStyleTickingOver(deltaTime))
			{
				if (this.UnitInstance.baseProp.noCircleMove)
				{
					this.Movement.cricleMoveAngle = 0f;
				}
				else if (FastFunctions.Instance.FastRandInt() % 100 < moveData.rate_CircleMove)
				{
					this.Movement.cricleMoveAngle = 1.4137167f;
					if (FastFunctions.Instance.FastRandInt() % 2 == 0)
					{
						this.Movement.cricleMoveAngle = -this.Movement.cricleMoveAngle;
					}
				}
				else
				{
					this.Movement.cricleMoveAngle = 0f;
				}
			}
			if (this.GetMoveState() != MoveStateData.Unlock)
			{
				return;
			}
			float direction = this.Movement.targetDirectXY;
			this.Movement.moveSkill = Skill.Stand;
			// With no desire to move, the actor only turns to face the target, and forceDirect is
			// aligned to that direction.
			if (this.Movement.moveDesire == 0f)
			{
				this.SetFacing(this.Movement.targetDirectXY);
				this.Movement.forceDirect = this.Movement.targetDirectXY;
			}
			else
			{
				// The angle between the target direction and the travel direction selects the
				// table. For example, 90 degrees picks side movement, while exactly 45 picks front
				// and 135 picks back.
				float angleDiff = Common.AngleDiffToDegree(this.Movement.targetDirectXY, this.Movement.forceDirect);
				if (angleDiff >= 135f)
				{
					moveData.backMove.Get(ref this.Movement.moveDesire, ref this.Movement.moveSkill, ref this.Movement.speed);
				}
				else if (angleDiff > 45f)
				{
					moveData.sideMove.Get(ref this.Movement.moveDesire, ref this.Movement.moveSkill, ref this.Movement.speed);
				}
				else
				{
					moveData.frontMove.Get(ref this.Movement.moveDesire, ref this.Movement.moveSkill, ref this.Movement.speed);
				}
				if (this.Movement.moveSkill == Skill.Stand)
				{
					direction = this.Movement.targetDirectXY;
					this.Velocity.X = 0f;
					this.Velocity.Y = 0f;
				}
				else
				{
					Skill moveSkill = this.Movement.moveSkill;
					// Backing away faces the opposite of travel, so the actor keeps looking toward
					// the target while moving away from it.
					if (moveSkill == Skill.BackCross || moveSkill == Skill.BackMove)
					{
						direction = this.Movement.forceDirect + MathHelper.Pi;
					}
					else if (moveSkill == Skill.SideCross || moveSkill == Skill.SideMove)
					{
						// Side moves switch to their R variants when the target's side matches
						// IsFlipped. Facing is set at a right angle to the travel direction.
						bool targetOnRight = Common.NormalizeAngleLR(this.Movement.targetDirectXY - this.Movement.forceDirect) < 0f;
						if (targetOnRight == this.IsFlipped)
						{
							if (moveSkill == Skill.SideCross)
							{
								this.Movement.moveSkill = Skill.SideCrossR;
							}
							else
							{
								this.Movement.moveSkill = Skill.SideMoveR;
							}
						}
						direction = targetOnRight ? this.Movement.forceDirect - MathHelper.PiOver2 : this.Movement.forceDirect + MathHelper.PiOver2;
					}
					else
					{
						direction = this.Movement.forceDirect;
					}
					// Velocity always follows forceDirect, while facing uses direction, so the two
					// can differ for back and side moves.
					this.Velocity.X = this.Movement.speed * FastFunctions.Instance.FastCos(this.Movement.forceDirect);
					this.Velocity.Y = this.Movement.speed * FastFunctions.Instance.FastSin(this.Movement.forceDirect);
				}
				this.SetFacing(direction);
			}
			this.PlayMoveSkill(direction);
		}

		private void PlayMoveSkill(float direction)
		{
			Skill moveSkill = this.Movement.moveSkill;
			// Looping walk skills are only reissued when they are not already current. Any other
			// movement skill, such as a cross, is reissued on every call.
			bool isWalking = moveSkill == Skill.Move || moveSkill == Skill.RunMove || moveSkill == Skill.SideMove || moveSkill == Skill.SideMoveR || moveSkill == Skill.BackMove || moveSkill == Skill.Stand;
			if (!isWalking || this.CurrentSkill.skill != moveSkill)
			{
				this.UseSkill(moveSkill, 0, direction, false, 0f, null);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateMoveGoal()
		{
			Vector3 goal;
			StageData.Platform platform;
			// Camp uses the stored camp position, and retreat uses the home region's center.
			// Otherwise the goal is the target's position, if the target stands on a platform;
			// with no platform the goal is cleared.
			if (this.OrderState == UnitDB.Order.Camp && this.UnitInstance.posProp != null)
			{
				goal = this.UnitInstance.posProp.campPos;
				platform = this.UnitInstance.posProp.onPlatform;
			}
			else if (this.OrderState == UnitDB.Order.Retreat)
			{
				goal = this.HomePort.region.Center();
				platform = this.HomePort.belongPlatform;
			}
			else if (this.targetAgent.Floor != null)
			{
				goal = this.targetAgent.Position;
				platform = this.targetAgent.Floor;
			}
			else
			{
				this.Movement.moveGoal.Clear();
				return;
			}
			this.Movement.moveGoal.Set(goal, platform);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool StartActPlan()
		{
			ActPlan plan;
			// The backup plan takes priority and clears the active plan. A plan that starts from
			// an abnormal posture first resets the body to Normal.
			if (this.BackupPlan.Start())
			{
				plan = this.BackupPlan;
				this.ActivePlan.Clear();
			}
			else if (this.ActivePlan.Start())
			{
				plan = this.ActivePlan;
			}
			else
			{
				return false;
			}
			if (this.Posture.IsAbnormal())
			{
				this.SetBodyState(BodyState.Normal, true);
			}
			this.PerformStep(plan);
			return true;
		}

		private void PerformStep(ActPlan plan)
		{
			var step = plan.flowAction.steps[plan.curStep];
			float direction = this.GetFacing();
			// Tracing steps re-snap to the target's current position, so both the step's direction
			// offset and its dash speed use fresh distances.
			if (step.traceTarget && this.targetAgent != null)
			{
				this.TracePosition = this.targetAgent.Position;
				this.Movement.SnapTarget(this.TracePosition - this.Position, this.targetAgent.GetRadius());
				direction = this.Movement.targetDirectXY;
			}
			this.UseSkill(step.useSkill, step.startFrame, direction + step.direct, step.reverse, step.DashSpeed(this.Movement.targetDistXY, this.Movement.targetDistZ), null);
			// Skills whose data sets lockTarget record the target's ID. Tick's guard spacing
			// checks this on the opposing actor.
			if (HurricaneDB.skills[(int)step.useSkill].lockTarget && this.targetAgent != null)
			{
				this.IsLockingTarget = true;
				this.LockedTargetId = this.targetAgent.ID;
			}
			// A special voice is played if one is available; otherwise the regular voice is used,
			// unless it is Voice.Max.
			if (!this.PlaySpecialVoice(step.specialVoice) && step.voice != Voice.Max)
			{
				this.PlayVoice(step.voice);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AdvanceActPlan()
		{
			ActPlan plan;
			if (this.BackupPlan.performing)
			{
				plan = this.BackupPlan;
				this.ActivePlan.Clear();
			}
			else if (this.ActivePlan.performing)
			{
				plan = this.ActivePlan;
			}
			else
			{
				return;
			}
			var step = plan.flowAction.steps[plan.curStep];
			// A tracing step whose target has an empty hit area drops the whole plan.
			if (this.targetAgent != null && this.targetAgent.GetHitArea().IsEmpty && step.traceTarget)
			{
				plan.Clear();
				return;
			}
			// If the current skill is no longer the step's skill, the plan is terminated and the
			// skill effect deactivated.
			if (this.CurrentSkill.skill != step.useSkill)
			{
				plan.Terminate();
				this.SkillEffect.Deactivate();
				return;
			}
			// A step may branch to another flow action. All of its touch, hit and frame conditions
			// must hold, and the target must fit that action's range, before the plan restarts
			// with the new action.
			if (step.changeToFlowActionID >= 0)
			{
				bool canChange = true;
				if (step.changeToFlowAction_Touch && !this.HasTouched(0))
				{
					canChange = false;
				}
				if (step.changeToFlowAction_Hit && !this.HasHit())
				{
					canChange = false;
				}
				if (step.changeToFlowAction_AfterFrame > this.SkillFrame)
				{
					canChange = false;
				}
				if (canChange && ActPlan.DB.items[step.changeToFlowActionID].TargetInRange(this.IsAirborne, this.Movement.targetDistXY, this.Movement.targetRadius, this.Movement.targetDistZ, this.Movement.targetDirectXY - this.GetFacing()))
				{
					plan.Input(step.changeToFlowActionID);
					this.StartActPlan();
					return;
				}
			}
			// The step keeps playing until its end frame is reached, and only then moves on.
			if (this.SkillFrame < step.endinFrame)
			{
				return;
			}
			if (step.continueWithHitTarget && !this.hitVictims[this.ID])
			{
				this.FinishActPlan(plan);
				return;
			}
			// Steps advance by one unless skipToStepIndex is set. For example, with three steps,
			// moving past index 2 finishes the plan instead of performing another step.
			if (step.skipToStepIndex < 0)
			{
				plan.curStep++;
			}
			else
			{
				plan.curStep = step.skipToStepIndex;
			}
			if (plan.curStep >= plan.flowAction.steps.Length)
			{
				this.FinishActPlan(plan);
				return;
			}
			this.PerformStep(plan);
		}

		private void FinishActPlan(ActPlan plan)
		{
			// Clearing the plan, making movement ready to update and deactivating the effect hands
			// control back to Tick and UpdateMovement.
			plan.Clear();
			this.Movement.ReadyToUpdate();
			this.SkillEffect.Deactivate();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool ShouldGuardWithStamina()
		{
			if (this.targetAgent == null || this.targetAgent.CurrentSkill.noUseToGuard)
			{
				return false;
			}
			// The chance grows with missing stamina. For example, 3 missing with a guard rate of
			// 0.5 gives 3 × 15 = 45, and the result is true when a draw from Frand(100) falls
			// below 45. A gap of 2 or less never guards, and the chance is capped at 80.
			float chance = this.Stamina.Max - this.Stamina.Current;
			if (chance <= 2f)
			{
				return false;
			}
			chance *= 10f + 10f * this.GetGuardRate();
			chance = MathHelper.Min(chance, 80f);
			return Common.Frand(100f) < chance;
		}
	}
}
