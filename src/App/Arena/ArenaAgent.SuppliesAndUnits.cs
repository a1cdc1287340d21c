/*
 * Moves dropped supplies each frame and applies them when a player walks over one. It also spawns
 * AI units from stage spawn tasks, reinforcement calls and clones, turns defeated units into loot
 * drops, and uses a player's carried item. UpdateDroppedSupply returns false once a supply has
 * been collected and true while it should stay. Every new unit goes through battle.SpawnAiUnit,
 * either directly from DuplicateUnit or through CreateUnit from SpawnUnitAt and
 * CallReinforcements. Every new supply goes through CreateSupply, which DropLoot, DropRandomSupply
 * and LaunchSupply use. The methods share the agent's battle, progress and eventHandler state.
 */
namespace App.Arena;
using System;
using com.talrerex.HurricaneXOL.Protocols;
using com.talrerex.HurricaneXOL.GameLogic;
using static com.talrerex.HurricaneXOL.GameLogic.LevelEvent;
using static com.talrerex.HurricaneXOL.GameLogic.UnitDB;
using static com.talrerex.HurricaneXOL.GameLogic.StageData;
using static com.talrerex.HurricaneXOL.GameLogic.ItemDB;
using static com.talrerex.HurricaneXOL.GameLogic.SupplyDB;
using Microsoft.Xna.Framework;
internal partial class ArenaAgent : com.talrerex.HurricaneXOL.Protocols.IGameArena {
	
	/// <summary>
	/// Advances one supply by one frame, then checks whether a player collects it. It returns false
	/// only when a player within one unit collects the supply. It returns true in every other case,
	/// including when a player refuses it and it pops back up.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private bool UpdateDroppedSupply(int index) {
		// AgeMilliseconds adds up the frame time, so it measures how long this supply has existed since
		// its last reset. It must reach 1000 before any player can collect it (see below).
		SupplyDrops.DroppedSupply supply = battle.DroppedSupplies[index];
		supply.AgeMilliseconds = (supply.AgeMilliseconds + battle.GetElapsedMilliseconds());
		// By default gravity pulls down along Z, using the gravity of the platform the supply
		// currently rests on.
		Microsoft.Xna.Framework.Vector3 acceleration = new Microsoft.Xna.Framework.Vector3(0f, 0f, -supply.GroundPlatform.Gravity);
		CombatAi.ActorBody target = default(CombatAi.ActorBody);
		Microsoft.Xna.Framework.Vector3 step;
		Microsoft.Xna.Framework.Vector3 freeStep;
		// A non-negative HomingTargetId means the supply is homing on that object. Each frame its
		// velocity points straight at the target at speed 10, and acceleration is zeroed so
		// gravity no longer acts. This branch does no wall collision and no floor clamp.
		if ((supply.HomingTargetId >= 0)) {
			target = null;
			// If the target can no longer be found, the velocity is left as it was and
			// acceleration keeps its gravity value, so the supply carries on falling along its
			// last course. On success, GroundPlatform is switched to the target's floor, so a
			// later fall uses that platform.
			if (battle.objects.GetObjectByID(supply.HomingTargetId, ref target)) {
				supply.GroundPlatform = target.Floor;
				// For a target 3 units straight ahead on X, the normalized direction is (1,0,0),
				// so the velocity becomes (10,0,0).
				acceleration = (target.GetLockOnPosition() - supply.SupplyPosition);
				acceleration.Normalize();
				supply.SupplyVelocity = (acceleration * 10f);
				acceleration = Microsoft.Xna.Framework.Vector3.Zero;
			}
			step = Microsoft.Xna.Framework.Vector3.Zero;
			// Common.UpdatePos fills step for the elapsed time in seconds (milliseconds times
			// 0.001), using the velocity and acceleration passed by reference.
			Common.UpdatePos(ref step, ref supply.SupplyVelocity, ref acceleration, 0f, (battle.GetElapsedMilliseconds() * 0.001f));
			supply.SupplyPosition += step;
		}
		else {
			freeStep = Microsoft.Xna.Framework.Vector3.Zero;
			Common.UpdatePos(ref freeStep, ref supply.SupplyVelocity, ref acceleration, 0f, (battle.GetElapsedMilliseconds() * 0.001f));
			// Only the X and Y parts of the step go through the platform's CollisionTest, with the
			// supply's table radius, which may shorten planarStep. Z is left as computed, so
			// vertical motion ignores walls.
			Microsoft.Xna.Framework.Vector2 planarStep = Microsoft.Xna.Framework.Vector2.Zero;
			planarStep.X = freeStep.X;
			planarStep.Y = freeStep.Y;
			supply.GroundPlatform.CollisionTest(new Microsoft.Xna.Framework.Vector2(supply.SupplyPosition.X, supply.SupplyPosition.Y), ref planarStep, supply.TableRow.radius);
			freeStep.X = planarStep.X;
			freeStep.Y = planarStep.Y;
			supply.SupplyPosition += freeStep;
			// On landing, Z is clamped to the platform base height. A downward speed faster than a
			// quarter of gravity bounces back at half that speed; anything slower stops every
			// axis. With gravity 20 the threshold is -5: a hit at -12 bounces up at 6, and a hit
			// at -4 stops dead.
			if ((supply.SupplyPosition.Z < supply.GroundPlatform.baseHeight)) {
				supply.SupplyPosition.Z = supply.GroundPlatform.baseHeight;
				if ((supply.SupplyVelocity.Z < (-supply.GroundPlatform.Gravity * 0.25f))) {
					supply.SupplyVelocity.Z = (-0.5f * supply.SupplyVelocity.Z);
				}
				else {
					supply.SupplyVelocity = Microsoft.Xna.Framework.Vector3.Zero;
				}
			}
		}
		// This counts down by the frame time and can end slightly below zero. It is set to 1000
		// here on each refusal and to 0 by LaunchSupply.
		if ((supply.RefusalCountdown > 0)) {
			supply.RefusalCountdown -= ((int)(battle.GetElapsedMilliseconds()));
		}
		// A supply reset to age 0 by a refusal must wait another full second before anyone can
		// collect it.
		if ((supply.AgeMilliseconds < 1000)) {
			return true;
		}
		// Players are checked in index order, and the first one close enough collects the supply,
		// which ends the loop.
		for (int i = 0; (i < battle.PlayerCount); i++) {
			Characters.CharacterState character = battle.PlayerStates[i];
			// Once a player has picked up an attracting supply, that player ignores attracting
			// supplies until AttractCooldown runs out. It is set to 10 after each pickup.
			if (((character.AttractCooldown > 0) 
						&& (supply.TableRow.attractRange > 0f))) {
				continue;
			}
			CombatAi.ActorBody body = null;
			if (!battle.objects.GetObjectByID(character.BodyId, ref body)) {
				continue;
			}
			// Z is copied from the body so only horizontal distance counts; height differences
			// never block a pickup within radius 1.
			Microsoft.Xna.Framework.Vector3 flatPosition = supply.SupplyPosition;
			flatPosition.Z = body.Position.Z;
			Microsoft.Xna.Framework.Vector3 offset = (body.Position - flatPosition);
			if ((offset.Length() <= 1f)) {
				switch (supply.TableRow.type) {
					case com.talrerex.HurricaneXOL.GameLogic.SupplyDB.SupplyType.Cure:
						// A refused supply is thrown up with Z speed 8, its age and countdown are
						// reset, and it stays in the world. The other refusal branches below use
						// the same pattern.
						if (body.GetHealth().IsFull) {
							supply.SupplyVelocity.Z = 8f;
							supply.AgeMilliseconds = 0L;
							supply.RefusalCountdown = 1000;
							return true;
						}
						// The glow strength is 0.6 here and 1 for GreaterCure; the healing is 100
						// here and 300 there.
						body.SetSpecialMaterial(com.talrerex.HurricaneXOL.Protocols.SpecialMaterialType.GreenGlow, 0.6f);
						body.GetHealth().Change(100f);
						SpawnPickupEffect(FeatureSwitches.FeatureFlags.HsrxRflV6Dj(40654), ref supply.SupplyPosition, 1f, true, true);
						break;
					case com.talrerex.HurricaneXOL.GameLogic.SupplyDB.SupplyType.GreaterCure:
						if (body.GetHealth().IsFull) {
							supply.SupplyVelocity.Z = 8f;
							supply.AgeMilliseconds = 0L;
							supply.RefusalCountdown = 1000;
							return true;
						}
						body.SetSpecialMaterial(com.talrerex.HurricaneXOL.Protocols.SpecialMaterialType.GreenGlow, 1f);
						body.GetHealth().Change(300f);
						SpawnPickupEffect(FeatureSwitches.FeatureFlags.HsrxRflV6Dj(40678), ref supply.SupplyPosition, 1f, true, true);
						break;
					case com.talrerex.HurricaneXOL.GameLogic.SupplyDB.SupplyType.Energy:
						// Energy is collected only while the player has fewer tanks than
						// combatProp.energyTank and the practice counter does not lock chi. It
						// then adds a full gauge's Max, and no pickup effect is spawned.
						if (((character.EnergyTanks < character.combatProp.energyTank) 
									&& !battle.spawnSet.practiceCounter.LockChi)) {
							character.AddEnergy(character.EnergyGauge.Max);
							break;
						}
						supply.SupplyVelocity.Z = 8f;
						supply.AgeMilliseconds = 0L;
						supply.RefusalCountdown = 1000;
						return true;
					case com.talrerex.HurricaneXOL.GameLogic.SupplyDB.SupplyType.Army:
						// An Army supply is refused while the player already holds a call or has
						// no army equipped, so supplies never stack more than one stored call.
						if ((character.ArmyCalls > 0 || !character.EquippedArmy.HasArmy())) {
							supply.SupplyVelocity.Z = 8f;
							supply.AgeMilliseconds = 0L;
							supply.RefusalCountdown = 1000;
							return true;
						}
						character.ArmyCalls++;
						SpawnPickupEffect(FeatureSwitches.FeatureFlags.HsrxRflV6Dj(40702), ref supply.SupplyPosition, 2f, true, true);
						break;
					case com.talrerex.HurricaneXOL.GameLogic.SupplyDB.SupplyType.Money:
						// The three money tiers give 4, 20 and 100 gold.
						character.AddGold(4);
						SpawnMoneyPickupEffect(FeatureSwitches.FeatureFlags.HsrxRflV6Dj(40728), ref supply.SupplyPosition);
						break;
					case com.talrerex.HurricaneXOL.GameLogic.SupplyDB.SupplyType.GreaterMoney:
						character.AddGold(20);
						SpawnMoneyPickupEffect(FeatureSwitches.FeatureFlags.HsrxRflV6Dj(40752), ref supply.SupplyPosition);
						break;
					case com.talrerex.HurricaneXOL.GameLogic.SupplyDB.SupplyType.SuperMoney:
						character.AddGold(100);
						SpawnMoneyPickupEffect(FeatureSwitches.FeatureFlags.HsrxRflV6Dj(40776), ref supply.SupplyPosition);
						break;
					case com.talrerex.HurricaneXOL.GameLogic.SupplyDB.SupplyType.ExtraDamage:
						// When the level's flag is Clear, the Extra supplies award 10 performance
						// to the body's Follower at the supply position. Otherwise they only play
						// an aura ring at the body: inner for damage, middle for range, outer for
						// life.
						if ((battle.spawnSet.flag == com.talrerex.HurricaneXOL.GameLogic.LevelEvent.LevelOperation.Clear)) {
							AwardPerformance(10f, body.Follower, supply.SupplyPosition);
							SpawnPickupEffect(FeatureSwitches.FeatureFlags.HsrxRflV6Dj(40800), ref supply.SupplyPosition, 2f, true, true);
							break;
						}
						body.AuraRings.PlayInnerRing(body.Position);
						break;
					case com.talrerex.HurricaneXOL.GameLogic.SupplyDB.SupplyType.ExtraAttackRange:
						if ((battle.spawnSet.flag == com.talrerex.HurricaneXOL.GameLogic.LevelEvent.LevelOperation.Clear)) {
							AwardPerformance(10f, body.Follower, supply.SupplyPosition);
							SpawnPickupEffect(FeatureSwitches.FeatureFlags.HsrxRflV6Dj(40826), ref supply.SupplyPosition, 2f, true, true);
							break;
						}
						body.AuraRings.PlayMiddleRing(body.Position);
						break;
					case com.talrerex.HurricaneXOL.GameLogic.SupplyDB.SupplyType.ExtraSuckLife:
						if ((battle.spawnSet.flag == com.talrerex.HurricaneXOL.GameLogic.LevelEvent.LevelOperation.Clear)) {
							AwardPerformance(10f, body.Follower, supply.SupplyPosition);
							SpawnPickupEffect(FeatureSwitches.FeatureFlags.HsrxRflV6Dj(40852), ref supply.SupplyPosition, 2f, true, true);
							break;
						}
						body.AuraRings.PlayOuterRing(body.Position);
						break;
					case com.talrerex.HurricaneXOL.GameLogic.SupplyDB.SupplyType.Quake:
						CombatAi.ActorBody caster = null;
						// The caster is the collecting player's own body, looked up again by
						// BodyId; the quake is centred on the supply.
						battle.objects.GetObjectByID(character.BodyId, ref caster);
						CastQuake(caster, 50f, 6f, 1000, supply.SupplyPosition, 10f);
						break;
					default:
						// A negative UnlockItemIndex means no item is attached, so the supply is
						// consumed with no effect.
						if ((supply.UnlockItemIndex >= 0)) {
							int itemIndex = supply.UnlockItemIndex;
							// The upgrade cap rises by one level only while it is below the
							// available level. For example, a cap of 1 with 3 available becomes 2,
							// and props[1] supplies the label and the price. The arena is paused
							// and a tip is shown, in tutorial mode when the player has no army and
							// the item's class is Army.
							if ((progress.itemsLevelUpgradeMax[itemIndex] < progress.itemsLevelAvailable[itemIndex])) {
								progress.itemsLevelUpgradeMax[itemIndex]++;
								int labelIndex = ItemSlots.ItemSlot.ItemDatabase.datas[itemIndex].props[(progress.itemsLevelUpgradeMax[itemIndex] - 1)].labelIndex;
								PauseArena();
								bool tutorialMode = false;
								if (((character.EquippedArmy.HasNoArmy() && (ItemSlots.ItemSlot.ItemDatabase.datas[itemIndex].itemClass == com.talrerex.HurricaneXOL.GameLogic.ItemDB.ItemClass.Army)))) {
									tutorialMode = true;
								}
								eventHandler.OnShowPauseTip(ItemSlots.ItemSlot.LabelDatabase.datas[labelIndex].unlockTip, tutorialMode);
								progress.itemAvailable.SetFlag(itemIndex, true);
								progress.itemNew.SetFlag(itemIndex, true);
								// A level whose price is zero or less is owned at once, so current
								// ownership jumps to the new cap.
								if ((ItemSlots.ItemSlot.ItemDatabase.datas[itemIndex].props[(progress.itemsLevelUpgradeMax[itemIndex] - 1)].price <= 0)) {
									progress.itemsLevelCurrentOwned[itemIndex] = progress.itemsLevelUpgradeMax[itemIndex];
								}
							}
							// This reads the props entry at the current cap whether or not the cap
							// was raised just now, so the ranked count can grow even for an item
							// already at its limit.
							if ((ItemSlots.ItemSlot.ItemDatabase.datas[itemIndex].props[(progress.itemsLevelUpgradeMax[itemIndex] - 1)].dropPriority > 0)) {
								battle.RankedPickupCount++;
							}
							SpawnPickupEffect(FeatureSwitches.FeatureFlags.HsrxRflV6Dj(40878), ref supply.SupplyPosition, 2f, true, true);
						}
						break;
				}
				// Any collected supply with an attract range starts the player's cooldown,
				// including one that had no item attached.
				if ((supply.TableRow.attractRange > 0f)) {
					character.AttractCooldown = 10;
				}
				return false;
			}
			else {
				// The first body in range becomes the only target, because later checks require
				// HomingTargetId to be negative. Age is set to 1000 so the supply can be collected as
				// soon as it reaches the body.
				if ((((supply.TableRow.attractRange > 0f) 
							&& ((supply.HomingTargetId < 0) 
							&& (offset.Length() <= supply.TableRow.attractRange))))) {
					supply.HomingTargetId = body.ID;
					supply.AgeMilliseconds = 1000L;
					supply.SupplyVelocity = Microsoft.Xna.Framework.Vector3.Zero;
				}
			}
		}
		// No player was close enough to collect the supply, so it stays.
		return true;
	}
	
	/// <summary>
	/// For each task from firstTask onward that is flagged appearAtStart, spawns all of its
	/// remaining units at once and sets remainSpawnNumber to zero. Units are placed at explicit
	/// start points if the task has them, at random spots in the region if the grid has zero rows
	/// or columns, and in an even grid otherwise.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private void SpawnInitialUnits(int firstTask) {
		for (int i = firstTask; (i < battle.spawnSet.spawnTasks.Length); i++) {
			com.talrerex.HurricaneXOL.GameLogic.SpawnTask task = battle.spawnSet.spawnTasks[i];
			if (task.appearAtStart) {
				// The count is read before remainSpawnNumber is cleared; clearing it first would
				// spawn nothing.
				int unitCount = task.RemainSpawnUnits();
				task.remainSpawnNumber = 0;
				if ((task.startPoints != null)) {
					for (int j = 0; (j < unitCount); j++) {
						// Units beyond the start point list get random positions in the region and
						// get no facing or default skill.
						if ((j >= task.startPoints.Length)) {
							SpawnUnitAt(task.region.Random(), i);
						}
						else {
							int unitId = SpawnUnitAt(task.startPoints[j].pos, i);
							CombatAi.ActorBody unit = null;
							// SpawnUnitAt returns -1 when no form is chosen; the lookup then fails
							// and the unit is skipped.
							if (battle.objects.GetObjectByID(unitId, ref unit)) {
								unit.SetFaceDirection(task.startPoints[j].faceDirect);
								unit.UseSkill(task.startPoints[j].defaultSkill, 0, task.startPoints[j].faceDirect, task.startPoints[j].reverse, 0f, null, true);
							}
						}
					}
				}
				else if (((task.cols == 0) 
							|| (task.rows == 0))) {
					for (int k = 0; (k < unitCount); k++) {
						SpawnUnitAt(task.region.Random(), i);
					}
				}
				else {
					int row = 0;
					int col = 0;
					// The region's X span is split into rows cells and its Y span into cols cells.
					// Units fill along X first, each at its cell's centre. For X from 0 to 10, Y
					// from 0 to 4, 5 rows and 2 cols, the cells are 2 by 2: unit 0 goes to (1,1),
					// unit 4 to (9,1) and unit 5 to (1,3). Units beyond rows times cols continue
					// past max Y.
					float cellWidth = ((task.region.max.X - task.region.min.X) / ((float)(task.rows)));
					float cellHeight = ((task.region.max.Y - task.region.min.Y) / ((float)(task.cols)));
					for (int l = 0; (l < unitCount); l++) {
						Microsoft.Xna.Framework.Vector3 position = task.region.min;
						position.X += (cellWidth * (0.5f + row));
						position.Y += (cellHeight * (0.5f + col));
						int gridUnitId = SpawnUnitAt(position, i);
						CombatAi.ActorBody gridUnit = null;
						if (battle.objects.GetObjectByID(gridUnitId, ref gridUnit)) {
							gridUnit.SetFaceDirection(task.defaultFaceDirect);
							gridUnit.UseSkill(task.defaultSkill, 0, task.defaultFaceDirect, false, 0f, null, true);
						}
						row++;
						if ((row >= task.rows)) {
							row = 0;
							col++;
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Spawns helpers around caller and returns false when nothing can be called. A caller without
	/// a Follower queues underling calls based on its current underling count and plays the
	/// CallUnderling skill. A caller with a Follower needs an army call and an equipped underling
	/// whose costCash does not exceed progress.gold; that call and the cost are then spent on the
	/// Follower.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private bool CallReinforcements(CombatAi.ActorBody caller) {
		int count;
		ArenaBattle.ArenaState.SpawnKind kind;
		count = 0;
		kind = ArenaBattle.ArenaState.SpawnKind.Underling;
		if ((caller.Follower == null)) {
			count = caller.Sight.QueueUnderlingCalls(caller.GetUnderlingCount());
			if ((count <= 0)) {
				return false;
			}
		}
		else {
			if ((caller.Follower.ArmyCalls == 0)) {
				return false;
			}
			if ((caller.Follower.EquippedArmy.EquippedUnderling == null 
						|| caller.Follower.EquippedArmy.EquippedUnderling.costCash > progress.gold)) {
				return false;
			}
			// When nothing is queued yet, or underlings are still alive, every object owned by the
			// caller is ordered to retreat before the new call is queued.
			if ((caller.Sight.GetQueuedCallCount() <= 0 
						|| caller.Sight.aliveUnderlings > 0)) {
				for (int i = 0; (i < battle.objects.Count); i++) {
					if ((battle.objects[i].OwnerId == caller.ID)) {
						battle.objects[i].SetOrder(com.talrerex.HurricaneXOL.GameLogic.UnitDB.Order.Retreat);
					}
				}
			}
			if ((caller.Follower.ArmyCalls > 0)) {
				caller.Follower.ArmyCalls--;
			}
			caller.Sight.QueueArmyCall(caller.Follower.EquippedArmy.gcveTTwsOsy());
			caller.Follower.AddGold(-caller.Follower.EquippedArmy.EquippedUnderling.costCash);
			// The count is the whole queue length after queueing, so the loop below takes every
			// queued unit.
			count = caller.Sight.GetQueuedCallCount();
			kind = ArenaBattle.ArenaState.SpawnKind.Reinforcement;
		}
		if ((caller.Follower == null)) {
			StartSkillKeepDirection(caller, com.talrerex.HurricaneXOL.GameLogic.Skill.CallUnderling, 0, false, caller.GetFacing(), 0f, null, false);
		}
		caller.PlayVoice(com.talrerex.HurricaneXOL.GameLogic.Voice.Call);
		com.talrerex.HurricaneXOL.Protocols.Region spawnRegion = default(com.talrerex.HurricaneXOL.Protocols.Region);
		// This builds a square around the caller with half-size GetRadius() + 1.5.
		spawnRegion.min.X = ((caller.Position.X - caller.GetRadius()) 
					- 1.5f);
		spawnRegion.min.Y = ((caller.Position.Y - caller.GetRadius()) 
					- 1.5f);
		spawnRegion.max.X = ((caller.Position.X + caller.GetRadius()) 
					+ 1.5f);
		spawnRegion.max.Y = ((caller.Position.Y + caller.GetRadius()) 
					+ 1.5f);
		// A caller with no spawn task spawns exactly at its own position. Otherwise the square is
		// passed by reference to the task region's Cross, and when Cross returns false the whole
		// task region is used instead.
		if ((caller.SpawnTaskIndex < 0)) {
			spawnRegion.min = caller.Position;
			spawnRegion.max = caller.Position;
		}
		else {
			if ((battle.spawnSet.spawnTasks[caller.SpawnTaskIndex].region.Cross(ref spawnRegion.min, ref spawnRegion.max) == false)) {
				spawnRegion = battle.spawnSet.spawnTasks[caller.SpawnTaskIndex].region;
			}
		}
		com.talrerex.HurricaneXOL.GameLogic.UnitInside unitInside = null;
		for (int j = 0; (j < count); j++) {
			// A slot is skipped when TakeNextCalledUnit fails. Each spawned unit gets a fresh
			// sideProp in the caller's SideGroup and has caller.ID as its owner, which the retreat
			// loop above matches on.
			if (caller.Sight.TakeNextCalledUnit(ref unitInside)) {
				unitInside.sideProp = new com.talrerex.HurricaneXOL.GameLogic.UnitInside.SideProp();
				unitInside.sideProp.group = caller.SideGroup;
				CreateUnit(spawnRegion.Random(), -1f, unitInside, caller.SpawnTaskIndex, caller.ID, kind, true);
				// A unit whose resource name matches GameConstant.Achievement11_Name activates
				// achievement 10.
				if ((unitInside.resourceProp.resourceName == com.talrerex.HurricaneXOL.Protocols.GameConstant.Achievement11_Name)) {
					currentGameFacade.AchievmentSystem.Active(10);
				}
			}
		}
		return true;
	}
	
	/// <summary>
	/// Picks a form for the task with ChooseId and spawns it with no owner as a Normal unit. It
	/// returns the new unit's id, or -1 when no form is chosen or spawning fails.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private int SpawnUnitAt(Microsoft.Xna.Framework.Vector3 position, int taskIndex) {
		int formIndex = battle.spawnSet.spawnTasks[taskIndex].spawnForm.ChooseId();
		if ((formIndex < 0)) {
			return -1;
		}
		return CreateUnit(position, -1f, battle.spawnSet.spawnTasks[taskIndex].spawnForm.props[formIndex], taskIndex, -1, ArenaBattle.ArenaState.SpawnKind.Normal, true);
	}
	
	/// <summary>
	/// Passes every argument to battle.SpawnAiUnit with this agent's eventHandler, and maps any
	/// negative result to -1.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private int CreateUnit(Microsoft.Xna.Framework.Vector3 position, float direction, com.talrerex.HurricaneXOL.GameLogic.UnitInside unitInside, int taskIndex, int ownerId, ArenaBattle.ArenaState.SpawnKind kind, bool showEffect) {
		int unitId = battle.SpawnAiUnit(unitInside, position, direction, showEffect, taskIndex, ownerId, kind, eventHandler);
		if ((unitId < 0)) {
			return -1;
		}
		return unitId;
	}
	
	/// <summary>
	/// Spawns a copy of original as a Duplicate unit with no task and no owner. The copy takes the
	/// original's health and order and records the original's ID as its source. It returns false if
	/// spawning or the lookup fails.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private bool DuplicateUnit(CombatAi.ActorBody original) {
		int cloneId;
		CombatAi.ActorBody clone;
		cloneId = battle.SpawnAiUnit(original.UnitInstance, original.Position, original.GetFacing(), original.ShowSpawnEffect, -1, -1, ArenaBattle.ArenaState.SpawnKind.Duplicate, eventHandler);
		if ((cloneId < 0)) {
			return false;
		}
		clone = null;
		if ((battle.objects.GetObjectByID(cloneId, ref clone) == false)) {
			return false;
		}
		battle.StartQuake(ref original.Position, 3f, 0.2f, 0, 500, 800, 200, 2);
		clone.CopyLife(original.GetHealth());
		clone.SetOrder(original.GetOrder());
		clone.CloneSourceId = original.ID;
		float cameraDirection = eventHandler.Camera.Direction;
		// Both bodies start JumpReady at speed 5, at right angles to the camera (plus and minus
		// 1.5707964 radians), so the clone and the original leap apart sideways on screen.
		StartSkillKeepDirection(clone, com.talrerex.HurricaneXOL.GameLogic.Skill.JumpReady, 0, false, (cameraDirection + 1.5707964f), 5f, null, false);
		StartSkillKeepDirection(original, com.talrerex.HurricaneXOL.GameLogic.Skill.JumpReady, 0, false, (cameraDirection - 1.5707964f), 5f, null, false);
		// The original's DuplicateCount is raised first and then copied, so both bodies share the
		// new count.
		original.DuplicateCount++;
		clone.DuplicateCount = original.DuplicateCount;
		SessionCounters.GameSession.GetRunningSession().RecordClone();
		return true;
	}
	
	/// <summary>
	/// chanceGetItem is a percentage scaled by 0.01, so 30 becomes 0.3 for LootDropChance.Request.
	/// On success, a unit with drop type None gets a weighted random supply, and any other type is
	/// dropped at the unit's lock-on position.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private void DropLoot(CombatAi.ActorBody body) {
		if (battle.LootDropChance.Request((body.UnitInstance.baseProp.chanceGetItem * 0.01f), 0.5f)) {
			Microsoft.Xna.Framework.Vector3 dropPosition = body.GetLockOnPosition();
			com.talrerex.HurricaneXOL.GameLogic.StageData.Platform floor = body.Floor;
			if ((body.UnitInstance.baseProp.typeGetItem == com.talrerex.HurricaneXOL.GameLogic.SupplyDB.SupplyType.None)) {
				DropRandomSupply(dropPosition, floor);
			}
			else {
				// A fixed drop type is created only while battle.CountSupplyRows allows that type.
				if ((battle.CountSupplyRows(body.UnitInstance.baseProp.typeGetItem) > 0)) {
					CreateSupply(dropPosition, body.UnitInstance.baseProp.typeGetItem, floor);
				}
			}
		}
	}
	
	/// <summary>
	/// Picks a supply type by weight, where GetSupplyDropRate sets each row's rate from the
	/// players' average current health. It drops nothing when no player body exists or every rate
	/// is zero.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private void DropRandomSupply(Microsoft.Xna.Framework.Vector3 position, com.talrerex.HurricaneXOL.GameLogic.StageData.Platform floor) {
		int totalRate = 0;
		float averageLife = 0f;
		int playerCount = 0;
		for (int i = 0; (i < battle.PlayerCount); i++) {
			CombatAi.ActorBody player = null;
			if (battle.objects.GetObjectByID(battle.PlayerStates[i].BodyId, ref player)) {
				playerCount++;
				averageLife += player.GetHealth().Current;
			}
		}
		if ((playerCount <= 0)) {
			return;
		}
		averageLife /= ((float)(playerCount));
		for (int j = 0; (j < SupplyDrops.DroppedSupply.SupplyTable.datas.Length); j++) {
			// The computed rate is written back into the shared SupplyTable row, replacing the
			// rate that was stored there before.
			SupplyDrops.DroppedSupply.SupplyTable.datas[j].rate = battle.GetSupplyDropRate(SupplyDrops.DroppedSupply.SupplyTable.datas[j], averageLife);
			totalRate = (totalRate + SupplyDrops.DroppedSupply.SupplyTable.datas[j].rate);
		}
		if ((totalRate <= 0)) {
			return;
		}
		// For rates [3,0,5] the total is 8. A roll of 4 passes row 0 (4 becomes 1), then row 1
		// with rate 0 (stays 1), and stops at row 2. The row index k is then cast directly to
		// SupplyType.
		int roll = ((int)(Common.Frand(0f, ((float)(totalRate)))));
		int k = 0;
		while ((roll >= SupplyDrops.DroppedSupply.SupplyTable.datas[k].rate)) {
			roll -= SupplyDrops.DroppedSupply.SupplyTable.datas[k].rate;
			k++;
		}
		CreateSupply(position, ((com.talrerex.HurricaneXOL.GameLogic.SupplyDB.SupplyType)(k)), floor);
	}
	
	/// <summary>
	/// Throws a new supply of the given type from one point so that it lands at another, unless
	/// maxCount supplies of that type already exist.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private void LaunchSupply(ref Microsoft.Xna.Framework.Vector3 from, ref Microsoft.Xna.Framework.Vector3 to, com.talrerex.HurricaneXOL.GameLogic.SupplyDB.SupplyType type, com.talrerex.HurricaneXOL.GameLogic.StageData.Platform floor, int maxCount) {
		int existing = 0;
		for (int i = 0; (i < battle.DroppedSupplies.Count); i++) {
			if ((battle.DroppedSupplies[i].TableRow.type == type)) {
				existing++;
			}
		}
		if ((existing >= maxCount)) {
			return;
		}
		int supplyId = CreateSupply(from, type, floor);
		SupplyDrops.DroppedSupply supply = null;
		if ((battle.DroppedSupplies.GetObjectByID(supplyId, ref supply) == false)) {
			return;
		}
		// Flight time is the fall from the start height plus any rise and fall from the initial
		// upward speed. With Z = 5 and gravity 10 the fall part is sqrt(1), which is 1.
		float flightTime = ((float)(System.Math.Sqrt(((2f * from.Z) 
						/ floor.Gravity))));
		if ((supply.SupplyVelocity.Z > 0f)) {
			flightTime += (2f * (supply.SupplyVelocity.Z / floor.Gravity));
		}
		supply.SupplyVelocity.X = ((to.X - from.X) / flightTime);
		supply.SupplyVelocity.Y = ((to.Y - from.Y) / flightTime);
		// A zero countdown leaves no refusal pending on the thrown supply.
		supply.RefusalCountdown = 0;
	}
	
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private int CreateSupply(Microsoft.Xna.Framework.Vector3 position, com.talrerex.HurricaneXOL.GameLogic.SupplyDB.SupplyType type, com.talrerex.HurricaneXOL.GameLogic.StageData.Platform floor) {
		// Returns the id that battle.DropSupply gives the new supply; LaunchSupply uses it to look
		// the supply up.
		return battle.DropSupply(position, type, floor, -1, eventHandler);
	}
	
	/// <summary>
	/// Uses the player's carried item. It returns false when there is no character, no item or no
	/// body, or when Medicate is used at full health; in that case a UI sound plays and the item is
	/// kept.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private bool UseCarriedItem(Characters.CharacterState character) {
		CombatAi.ActorBody body;
		Microsoft.Xna.Framework.Vector3 position;
		Microsoft.Xna.Framework.Vector3 velocity;
		if ((character == null)) {
			return false;
		}
		if ((character.CarriedItem == com.talrerex.HurricaneXOL.GameLogic.ItemDB.CarryItemType.None)) {
			return false;
		}
		body = null;
		if ((battle.objects.GetObjectByID(character.BodyId, ref body) == false)) {
			return false;
		}
		com.talrerex.HurricaneXOL.GameLogic.ItemDB.CarryItemType itemType = character.CarriedItem;
		if ((itemType == com.talrerex.HurricaneXOL.GameLogic.ItemDB.CarryItemType.Medicate)) {
			if (body.GetHealth().IsFull) {
				eventHandler.PlayUISound(FeatureSwitches.FeatureFlags.HsrxRflV6Dj(40904));
				return false;
			}
			// Medicate sets YeBemOoK3FI to 2000 and calls ApplyMedicine with the lock-on position,
			// the body's velocity plus 5 on Z, and combatProp.reviveLife.
			character.YeBemOoK3FI = 2000;
			position = body.GetLockOnPosition();
			velocity = body.Velocity;
			velocity.Z = (velocity.Z + 5f);
			ApplyMedicine(body, ref position, ref velocity, character.combatProp.reviveLife, 10.1f);
		}
		// Any item type is cleared here, but only Medicate has an effect in this method.
		character.CarriedItem = com.talrerex.HurricaneXOL.GameLogic.ItemDB.CarryItemType.None;
		eventHandler.PlayUISound(FeatureSwitches.FeatureFlags.HsrxRflV6Dj(40920));
		return true;
	}
}
