/*
 * Decides how a combat actor reacts when it is struck, and what it does on each AI tick.
 * ReceiveHit takes a hit direction, a relative hit height and a damage value from the first source
 * it is given: quake, then missile, then attacker. It then branches on the reaction kind to set
 * the body state, velocity and a reaction skill. Think is the per-tick decision path: retreat and
 * clone/unlock checks, the aiming countdown, a hurt-triggered plan, target validation, then either
 * running the current plan or trying a new attack. CanMove and TickCooldown are separate gates
 * driven by counters that drop by the elapsed time a, and Movement.aiming and targetAgent are
 * shared across these steps.
 */
using System;
using System.Runtime.CompilerServices;
using static com.talrerex.HurricaneXOL.GameLogic.UnitDB;
using Engine.Base;
using com.talrerex.HurricaneXOL.GameLogic.AI;
using static com.talrerex.HurricaneXOL.GameLogic.StageData;
using com.talrerex.HurricaneXOL.GameLogic;
using com.talrerex.HurricaneXOL.Protocols;
using static com.talrerex.HurricaneXOL.GameLogic.HurricanePhysics;
using Microsoft.Xna.Framework;

namespace CombatAi
{
	internal partial class ActorBody : Engine.Base.IDObject
	{
		/// <summary>
		/// 伤害角色
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool ReceiveHit(ReactionKind kind, ActorBody attacker, MissileFlight.MissileInstance missile, QuakeHits.QuakeHitRecord quake)
		{
			// With neither an attacker nor a missile the hit is ignored, so a quake record alone
			// never gets past this check.
			if (attacker == null && missile == null) return false;
			float angle = 0, damage = 0;
			float heightRatio;
			Vector3 push;
			float guardRise;
			bool guardFlag;
			float backSpeed;
			BumpProp bump;
			float blindRise;
			damage = 0;
			// Only the first non-null source sets angle, heightRatio and damage, in the order
			// quake, missile, attacker. heightRatio places the hit point within the frame's height
			// band: with minHeight 0 and maxHeight 2, a hit 1.5 above Position.Z gives 0.75.
			if (quake != null)
			{
				angle = Engine.Base.FastFunctions.FastAtan2(quake.QuakePosition.Y - Position.Y, quake.QuakePosition.X - Position.X);
				heightRatio = (quake.QuakePosition.Z - Position.Z - Frame.minHeight) / (Frame.maxHeight - Frame.minHeight);
				damage = quake.QuakeDamage;
			}
			else if (missile != null)
			{
				// A missile with no horizontal speed points the angle toward its position. A
				// moving missile points it back against its travel direction.
				if (missile.speed.X == 0 && missile.speed.Y == 0)
					angle = Engine.Base.FastFunctions.FastAtan2(missile.position.Y - Position.Y, missile.position.X - Position.X);
				else
					angle = Engine.Base.FastFunctions.FastAtan2(-missile.speed.Y, -missile.speed.X);
				heightRatio = (missile.position.Z - Position.Z - Frame.minHeight) / (Frame.maxHeight - Frame.minHeight);
				if (missile.missileProp.hitProp != null) damage = missile.missileProp.hitProp.damage;
			}
			else if (attacker != null)
			{
				angle = Engine.Base.FastFunctions.FastAtan2(attacker.Position.Y - Position.Y, attacker.Position.X - Position.X);
				heightRatio = (attacker.GetAttackHeight() - Position.Z - Frame.minHeight) / (Frame.maxHeight - Frame.minHeight);
				if (attacker.HitData != null) damage = attacker.HitData.damage;
			}
			else return false;
			// push starts as the current velocity. The FriendKnock and RavageBreak branches
			// overwrite it through ComputeBumpPush.
			push = Velocity;
			switch (kind)
			{
				// FriendKnock switches to StrongHold and returns false while airborne. Quake and
				// missile hits stop horizontal motion, and an attacker hit takes the horizontal
				// part of the bump push.
				case ReactionKind.FriendKnock:
					if (CurrentBodyState != BodyState.StrongHold) uBreRIDDWbi(BodyState.StrongHold);
					if (IsAirborne) return false;
					if (quake != null)
					{
						Velocity.X = Velocity.Y = 0;
					}
					else if (missile != null)
					{
						Velocity.X = Velocity.Y = 0;
					}
					else
					{
						attacker.ApplyHitPhysics();
						attacker.ComputeBumpPush(ref push, Position, 0, UnitInstance.baseProp.bodyType);
						Velocity.X = push.X;
						Velocity.Y = push.Y;
					}
					UseSkill(Skill.StrongHold, 0, angle);
					// The threshold is strict: damage 14 skips the hit timer and damage 15 starts
					// it at 0.5.
					if (damage < 15) break;
					HitTimer.Init(0.5f);
					break;
				// The body state is switched to Shadow before the missile check, so a missile hit
				// still changes state and then returns false. True is returned only when the
				// shadow-attack plan is both decided and started.
				case ReactionKind.GoThroughShadow_Hit:
					{
						if (GetHealth().IsEmpty) return false;
						if (CurrentBodyState != BodyState.Shadow) uBreRIDDWbi(BodyState.Shadow);
						if (missile != null) return false;
						targetAgent = attacker;
						// The plan is checked with the target's direction taken relative to this
						// fighter's own heading from GetFacing.
						if (ActivePlan.Decide(UnitInstance.fightProp.index_ShadowAttack, IsAirborne, Movement.targetDistXY,
							Movement.targetRadius, Movement.targetDistZ, Movement.targetDirectXY - GetFacing()))
						{
							if (StartActPlan())
							{
								ApplyFightProps();
								return true;
							}
							return false;
						}
						else return false;
					}
				// This case mirrors the shadow hit, but it leaves the body state and targetAgent
				// untouched and does not reject missile hits.
				case ReactionKind.GoThroughBrave_Hit:
					{
						if (GetHealth().IsEmpty) return false;
						if (ActivePlan.Decide(UnitInstance.fightProp.index_BraveAttack, IsAirborne, Movement.targetDistXY,
							Movement.targetRadius, Movement.targetDistZ, Movement.targetDirectXY - GetFacing()))
						{
							if (StartActPlan())
							{
								ApplyFightProps();
								return true;
							}
							return false;
						}
						else return false;
					}
				case ReactionKind.HitDodge:
					// The angle is reversed to point away from the attacker, so this case needs a
					// non-null attacker.
					angle = Engine.Base.FastFunctions.FastAtan2(Position.Y - attacker.Position.Y, Position.X - attacker.Position.X);
					UseSkill(Skill.BackDodge, 0, angle);
					com.talrerex.HurricaneXOL.Protocols.Common.GetSpeed(ref Velocity, angle, 0, 8, true, false);
					// The direction is turned by one to three steps of 45 degrees, either way. For
					// example, a random value of 2 from % 3 gives a turn of plus or minus 135
					// degrees.
					if ((Engine.Base.FastFunctions.Instance.FastRandInt() % 2) == 0) angle += 0.7853982f * (1 + (Engine.Base.FastFunctions.Instance.FastRandInt() % 3));
					else angle -= 0.7853982f * (1 + (Engine.Base.FastFunctions.Instance.FastRandInt() % 3));
					// push now holds the point 3 units from the attacker along the turned angle.
					push = attacker.Position;
					push.X += 3f * Engine.Base.FastFunctions.Instance.FastCos(angle);
					push.Y += 3f * Engine.Base.FastFunctions.Instance.FastSin(angle);
					break;
				case ReactionKind.Guard:
					{
						if (CurrentBodyState != BodyState.Guard) uBreRIDDWbi(BodyState.Guard);
						// BumpVictim is tried first whenever an attacker is present, even if a
						// quake or missile was given. The quake and missile branches below are
						// reached only when it returns false or there is no attacker.
						if (attacker != null && attacker.BumpVictim(ref Facing.currentDirect, ref Velocity, Position, IsAirborne, GetRadius(), Floor.Gravity, BodyType.Guarder))
						{
							attacker.ApplyHitPhysics();
							if (IsAirborne || Velocity.Z > 0)
								Launch(Velocity.Z, true);
						}
						else if (quake != null)
						{
							Velocity.X = 0; Velocity.Y = 0;
						}
						else if (missile != null)
						{
							Velocity.X = 0; Velocity.Y = 0;
						}
						else
						{
							attacker.ApplyHitPhysics();
							// The lift is the attacker's vertical speed plus the height gap
							// divided by 0.5. An attacker 1 unit higher with Z speed 2 gives 2 + 2
							// = 4.
							guardRise = attacker.Velocity.Z;
							guardRise += (attacker.Position.Z - Position.Z) / 0.5f;
							Launch(guardRise, true);
							Velocity.X = attacker.Velocity.X;
							Velocity.Y = attacker.Velocity.Y;
						}
						// guardFlag is set to false here and passed unchanged to every guard skill
						// below.
						guardFlag = false;
						// The guard skill is chosen by heightRatio: 0.7 and up is upper, 0.3 and
						// up is mid, anything lower is low. A ratio of 0.5 picks MidGuard, or
						// AirMidGuard while airborne.
						if (IsAirborne)
						{
							if (heightRatio >= 0.7f)
							{
								UseSkill(Skill.AirUpperGuard, 0, angle, guardFlag);
							}
							else if (heightRatio >= 0.3f)
							{
								UseSkill(Skill.AirMidGuard, 0, angle, guardFlag);
							}
							else
							{
								UseSkill(Skill.AirLowerGuard, 0, angle, guardFlag);
							}
						}
						else
						{
							if (heightRatio >= 0.7f)
							{
								UseSkill(Skill.UpperGuard, 0, angle, guardFlag);
							}
							else if (heightRatio >= 0.3f)
							{
								UseSkill(Skill.MidGuard, 0, angle, guardFlag);
							}
							else
							{
								UseSkill(Skill.LowerGuard, 0, angle, guardFlag);
							}
						}
						// The threat level is only taken over when an attacker is set.
						if (attacker != null) threatLevel = MathHelper.Min(threatLevel, attacker.threatLevel);
						break;
					}
				case ReactionKind.BlindGuard:
					{
						// Blind guard follows the Guard physics with the BlindGuarder body type,
						// but uses one skill whatever the hit height.
						if (CurrentBodyState != BodyState.BlindGuard) uBreRIDDWbi(BodyState.BlindGuard);
						if (attacker != null && attacker.BumpVictim(ref Facing.currentDirect, ref Velocity, Position, IsAirborne, GetRadius(), Floor.Gravity, BodyType.BlindGuarder))
						{
							attacker.ApplyHitPhysics();
							if (IsAirborne || Velocity.Z > 0)
								Launch(Velocity.Z, true);
						}
						else if (quake != null)
						{
							Velocity.X = 0; Velocity.Y = 0;
						}
						else if (missile != null)
						{
							Velocity.X = 0; Velocity.Y = 0;
						}
						else
						{
							attacker.ApplyHitPhysics();
							blindRise = attacker.Velocity.Z;
							blindRise += (attacker.Position.Z - Position.Z) / 0.5f;
							Launch(blindRise, true);
							Velocity.X = attacker.Velocity.X;
							Velocity.Y = attacker.Velocity.Y;
						}
						if (IsAirborne)
						{
							UseSkill(Skill.AirBlindGuard, 0, angle);
						}
						else
						{
							UseSkill(Skill.BlindGuard, 0, angle);
						}
						// Damage of 15 or more also slows the action speed to 0.5, on top of the
						// 0.5 hit timer.
						if (damage < 15) break;
						HitTimer.Init(0.5f);
						Character.SetActionSpeed(0.5f);
						break;
					}
				case ReactionKind.RavageBreak:
					// Each break adds one to stunCount and resets guardCooldown to the unit's
					// guard-level cooldown time.
					stunCount++;
					guardCooldown = UnitInstance.fightProp.guardLevelCoolDownTime;
					bump = null;
					backSpeed = -2;
					if (missile == null && attacker.HitData != null)
					{
						attacker.HitData.GetBumpProp(UnitInstance.baseProp.bodyType, ref bump);
						attacker.ComputeBumpPush(ref push, Position, 3, BodyType.Default);
						angle = (float)Math.PI + Engine.Base.FastFunctions.FastAtan2(push.Y, push.X);
					}
					else if (missile != null)
					{
						missile.missileProp.GetBumpProp(UnitInstance.baseProp.bodyType, ref bump);
					}
					// backSpeed defaults to -2 and is replaced only by a negative bump speed. A
					// speedXY of -5 replaces it, while 3 is ignored.
					if (bump != null && bump.speedXY < 0) backSpeed = bump.speedXY;
					// A fighter broken while in StrongHold is stunned for 2000, and any other
					// state for 500.
					if (CurrentBodyState == BodyState.StrongHold)
					{
						StunFor(2000);
						uBreRIDDWbi(BodyState.Stun, false);
					}
					else
					{
						StunFor(500);
						uBreRIDDWbi(BodyState.Stun, false);
					}
					if (IsAirborne)//判断落地或非落地
					{
						UseSkill(Skill.LightAirHurt, 0, angle, false, backSpeed);
						// For an attacker hit, push.Z comes from ComputeBumpPush. For a missile
						// hit it is still the starting Velocity.Z.
						if (push.Z != 0)
							Launch(push.Z, true);
					}
					else
					{
						UseSkill(Skill.Break, 0, angle, false, backSpeed);
					}
					break;
				case ReactionKind.DodgeFailed:
					// The block-success skill plays with backSpeed 0.1, the guard is counted, and
					// the state returns to Normal.
					if (IsAirborne)
						UseSkill(Skill.AirBlockSuccess, 0, angle, false, 0.1f);
					else
						UseSkill(Skill.BlockSuccess, 0, angle, false, 0.1f);
					CountGuard();
					uBreRIDDWbi(BodyState.Normal, true);
					// A rank above 0 plays the Deflect voice, and rank 0 or below plays the Attack
					// voice.
					if (UnitInstance.baseProp.rank > 0)
						PlayVoice(Voice.Deflect);
					else
						PlayVoice(Voice.Attack);
					break;
			}
			// Every case that reaches break, and any kind not listed, reports the hit as handled.
			return true;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnTick(int a)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ActionResult Think(int a)
		{
			// A retreat order always clears the plan. Parting is returned only once Position is
			// inside HomePort, and until then thinking goes on.
			if (OrderState == Order.Retreat)
			{
				ActivePlan.Clear();
				if (HomePort.In(Position)) return ActionResult.Parting;
			}
			if (CanClone()) return ActionResult.Clone;
			if (CanSurpriseAttack()) return ActionResult.Unlock;
			// updateTimeCount adds up the elapsed time on every tick that gets this far.
			Movement.updateTimeCount += a;
			UpdateAiming(a);
			// TryHurtAttack runs before SnapTarget below, so its Decide call sees the movement
			// values from the previous snap.
			if (TryHurtAttack()) return ActionResult.None;
			if (IsReady())
			{
				if (IsTargetValid())
				{
					// Snapping refreshes Movement's target distance, radius and direction. Decide
					// and the range checks later in this tick read those values.
					Movement.SnapTarget(targetAgent.Position - Position, targetAgent.GetRadius());
				}
				else
				{
					OnIdle();
					return ActionResult.None;
				}
			}
			else
			{
				Idle(a);
				return ActionResult.None;
			}
			if (IsTargetConfirmed())
			{
				// A plan already held comes first. In range it is started and Attack is returned;
				// out of range Hesitate moves the fighter and None is returned.
				if (HasPlan())
				{
					if (IsTargetInRange())
					{
						StartActPlan();
						return ActionResult.Attack;
					}
					else if (Hesitate(a)) return ActionResult.None;
					else return ActionResult.None;
				}
				// A new attack is tried only after the aiming countdown has reached 0 or below.
				// Until then Wait moves the fighter and Think is returned.
				if (IsAimingClear())
				{
					if (TryAttack()) return ActionResult.None;
					else return ActionResult.Think;
				}
				else
				{
					Wait(a);
					return ActionResult.Think;
				}
			}
			else
			{
				OnLostTarget();
				return ActionResult.None;
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsUnlocked()
		{
			// Either the Unlock fight state or the Unlock move state is enough.
			if (HasFightState(FightState.Unlock) || IsInMoveState(MoveStateData.Unlock)) return true;
			return false;
		}
		/// <summary>
		/// 角色处于进入退出环？
		/// 1.使命退出 --- 无视AI
		/// 2.角色为岩石状态
		/// 3.正在撤退
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool ShouldRetreat()
		{
			// Any of these conditions triggers a retreat: leaving the ring, the Stone or
			// PerformRetreat body states, being no longer alive, or GetStrongLife below -1.
			if (OrderState == Order.OutRing) return true;
			if (CurrentBodyState == BodyState.Stone) return true;
			if (CurrentBodyState == BodyState.PerformRetreat) return true;
			if (!IsLiving()) return true;
			// Retreating is also triggered by a value below -1 from GetStrongLife. It is compared
			// the same way in TryHurtAttack (> 0) and UpdateAiming (<= 0).
			if (GetStrongLife() < -1) return true;
			return false;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		bool IsDisabled()
		{
			return false;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		bool IsTargetValid()
		{
			// The fighter itself is rejected as a target by comparing IDs.
			if (targetAgent == null || targetAgent.ID == ID) return false;
			// A target whose GetHealth result is empty is dropped here, so later calls see no
			// target.
			if (targetAgent.GetHealth().IsEmpty)
			{
				targetAgent = null;
				return false;
			}
			return true;
		}
		/// <summary>
		/// 是否使用“攻击”生成幻影
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		bool CanClone()
		{
			// Cloning is allowed while DuplicateCount is below level_Clone and the last snapped
			// target distance is 5 or less.
			if (DuplicateCount >= UnitInstance.fightProp.level_Clone) return false;
			if (Movement.targetDistXY > 5) return false;
			return true;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		bool CanSurpriseAttack()
		{
			if (OrderState == Order.Retreat) return false;
			if (!Sight.CanCallUnderlings()) return false;
			if (GetMoveState() != MoveStateData.Unlock) return false;
			return true;
		}
		/// <summary>
		/// 倒计数
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void UpdateAiming(int a)
		{
			// With aiming at 300 and a at 100, one tick leaves 200. The countdown pauses while
			// shadowCount is under 3 and the target is at zero strong life or in the Enter state.
			if (Movement.aiming > 0)
			{
				bool hold = false;
				//自动打断
				if (shadowCount < 3 && targetAgent != null)
				{
					if (targetAgent.GetStrongLife() <= 0 || targetAgent.CurrentBodyState == BodyState.Enter)
						hold = true;
				}
				if (!hold) Movement.aiming -= a;
			}
			// A Dodge order resets aiming to 1000 after the countdown, so IsAimingClear stays
			// false while the order holds.
			if (OrderState == Order.Dodge)
			{
				Movement.aiming = 1000;
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		bool TryHurtAttack()
		{
			// The hurt attack is only considered once this fighter's GetStrongLife value is at or
			// below 0.
			if (GetStrongLife() > 0) return false;
			if (!WasHurt()) return false;
			if (ActivePlan.Decide(UnitInstance.fightProp.index_HurtAttack, IsAirborne, Movement.targetDistXY,
				Movement.targetRadius, Movement.targetDistZ, Movement.targetDirectXY - GetFacing()))
			{
				// The hurt count is cleared and strong life restored before the plan starts, so
				// the next tick's TryHurtAttack check fails at GetStrongLife.
				ClearHurtCount();
				RestoreStrongLife();
				StartActPlan();
				ApplyFightProps();
				return true;
			}
			return false;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		bool IsReady()
		{
			return true;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		bool Idle(int a)
		{
			return true;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		void OnIdle()
		{
		}
		/// <summary>
		/// 是否可以主动思考
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		bool IsTargetConfirmed()
		{
			if (!IsTargetValid()) return false;
			return true;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		void OnLostTarget()
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		bool HasPlan()
		{
			return ActivePlan.Got();
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		bool IsTargetInRange()
		{
			// The range test uses the active plan's flow action together with the current snapped
			// target data.
			return ActivePlan.flowAction.TargetInRange(IsAirborne, Movement.targetDistXY,
				Movement.targetRadius, Movement.targetDistZ, Movement.targetDirectXY - GetFacing());
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		bool IsInCautionRange()
		{
			// A missing fightProp, or a cautionRange of 0 or less, turns the check off. With
			// distance 6, radius 1 and cautionRange 6, the gap of 5 is inside the range.
			if (UnitInstance == null || UnitInstance.fightProp == null || UnitInstance.fightProp.cautionRange <= 0)
				return false;
			if (Movement.targetDistXY - Movement.targetRadius < UnitInstance.fightProp.cautionRange)
				return true;
			return false;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		bool Hesitate(int a)
		{
			UpdateMovement(a);
			return false;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		bool IsAimingClear()
		{
			if (Movement.aiming > 0) return false;
			return true;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		bool TryAttack()
		{
			if (IsTargetInActiveRange())
			{
				// Attacking needs the Unlock move state or the Unlock fight state, plus a
				// successful Decide. If either fails, aiming is set to 500, which delays the next
				// try until the countdown runs out.
				if ((GetMoveState() != MoveStateData.Unlock && !HasFightState(FightState.Unlock))
					|| !ActivePlan.Decide(UnitInstance.fightProp.index_Attack, IsAirborne, Movement.targetDistXY,
						Movement.targetRadius, Movement.targetDistZ, Movement.targetDirectXY - GetFacing()))
				{
					Movement.aiming = 500;
					return false;
				}
				StartActPlan();
				ApplyFightProps();
				return true;
			}
			else
			{
				// Out of active range, the attack plan is still chosen through the index-only
				// Decide and the fight props are applied. False is returned, so Think returns
				// Think.
				ActivePlan.Decide(UnitInstance.fightProp.index_Attack);
				ApplyFightProps();
				return false;
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		ActionResult Wait(int a)
		{
			UpdateMovement(a);
			return ActionResult.None;
		}
		/// <summary>
		/// 本AI是否希望变更技能
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool CanMove(int a)
		{
			if (OrderState == Order.OutRing) return false;
			if (CurrentBodyState == BodyState.Stone) return false;
			if (CurrentBodyState == BodyState.PerformRetreat) return false;
			if (!IsLiving()) return false;
			if (UnitData.staticPos) return false;//对位用的，不能换状态
			// TickingOver is checked after the state checks and before the plan checks.
			if (!Movement.TickingOver(a)) return false;//时间计数上不满足
			// A plan that is running blocks a movement change unless its flow action can be ended
			// by a threat. This applies to both the active and the backup plan.
			if (ActivePlan.performing)
			{
				if (!ActivePlan.flowAction.terminateByThreat) return false;
			}
			if (BackupPlan.performing && !BackupPlan.flowAction.terminateByThreat) return false;
			// The next change delay is 200 plus 50 per unit of target distance, truncated and
			// capped at moveUpdateDelayLimit. A distance of 4.3 gives 415.
			Movement.changeInMS = 200 + (int)(Movement.targetDistXY * 50);
			if (Movement.changeInMS > UnitInstance.baseProp.moveUpdateDelayLimit) Movement.changeInMS = UnitInstance.baseProp.moveUpdateDelayLimit;
			return true;
		}
		/// <summary>
		/// 本AI是否希望变更为插入攻击
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool TickCooldown(int a)
		{
			if (CurrentBodyState == BodyState.Stone) return false;
			if (!HasTarget()) return false;
			if (!IsLiving()) return false;
			// With 250 left and a at 100, the calls return false leaving 150, then false leaving
			// 50. The third call finds 50 not above 100, so it reloads 10000 and returns true.
			if (BreakInCooldown > a)
			{
				BreakInCooldown -= a;
				return false;
			}
			BreakInCooldown = 10000;
			return true;
		}
	}
}
