/*
 * Advances one missile of the battle by a frame: it counts down its timers, ends it when expired
 * or outside the stage box, steers it toward a tracked target, and computes the frame's movement
 * delta from speed and force. The delta is then tested against arena objects in a loop, and each
 * object hit goes through a reaction and block-outcome dispatch that plays feedback, deals or
 * heals damage, reflects or knocks back. After that the remaining delta is clipped against map
 * barriers and added to the position, with a ground bounce at the map's base height. The bool
 * result tells the caller whether the missile stays active, so false is returned on expiry,
 * leaving bounds, a failed reflection, reaching the hit limit, or hitting a wall while active.
 */
namespace App.Arena
{
    using System.Management;

    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;

    using Engine.Graphics;
    using Engine.Data;
    using Engine.Base;
    using CombatAi;
    using MissileFlight;

    using com.talrerex.HurricaneXOL;
    using com.talrerex.HurricaneXOL.GameLogic;
    using static com.talrerex.HurricaneXOL.GameLogic.HurricanePhysics;
    using static com.talrerex.HurricaneXOL.GameLogic.SpawnSet;
    using com.talrerex.HurricaneXOL.Protocols;

    using DirectX = Microsoft.DirectX;

    partial class ArenaAgent : IGameArena
    {
        #region missiles
        /// <summary>
        /// Updates the missile at index id in the battle's missile table and returns false once it
        /// should stop being active. All timers are in milliseconds, and the order matters: the
        /// timers are decremented first, then the bounds and homing run, then object collision,
        /// then map collision, and only then does the position move.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        bool UpdateMissile(int id)
        {
            MissileInstance missile = this.battle.missiles[id];

            // A dying or expired missile is rejected before any timer changes. Life is checked
            // before this frame's decrement, so a missile whose life reaches zero below still
            // moves this frame and only returns false on the next call.
            if (missile.dyingTime > 0)
                return false;
            if (missile.life <= 0)
                return false;

            // Integer milliseconds drive the countdowns and the homing turn, while UpdatePos below
            // uses the seconds value of the same frame.
            int elapsed = (int) this.battle.GetElapsedMilliseconds();

            // hitDelay gates the object collision test further down: nothing is tested until it
            // reaches zero or below.
            if (missile.hitDelay > 0)
                missile.hitDelay -= elapsed;

            if (missile.unitHitDelay > 0)
                missile.unitHitDelay -= elapsed;

            missile.life -= elapsed;

            // Outside the stage box on X or Y, or below its minimum Z, the missile ends at once.
            // There is no test against the maximum Z.
            if (missile.position.X < battle.stage.dataProp.min.X ||
                missile.position.X > battle.stage.dataProp.max.X ||
                missile.position.Y < battle.stage.dataProp.min.Y ||
                missile.position.Y > battle.stage.dataProp.max.Y ||
                missile.position.Z < battle.stage.dataProp.min.Z)
            {
                return false;
            }
            
            // The launcher may be missing (for example, already removed), so every later use of it
            // allows null.
            ActorBody launcher = null;

            this.battle.objects.GetObjectByID(missile.launcher, out launcher);

            // A negative targetObjId means no homing. When a target id is found but the lookup
            // fails, nothing changes and the missile keeps its current velocity.
            if (missile.targetObjId >= 0)
            {
                if (missile.beginTrackDelay > 0)
                    missile.beginTrackDelay -= elapsed;
                else
                {
                    ActorBody targetObj = null;

                    if (this.battle.objects.GetObjectByID(missile.targetObjId, out targetObj))
                    {
                        // A dead target is replaced through FindNewTarget, which writes the new id
                        // into targetObjId. Without a launcher the id stays on the dead target and
                        // no steering happens.
                        if (targetObj.GetHealth().IsEmpty)
                        {
                            // The target is gone, look for another one.
                            if (launcher != null)
                                this.battle.FindNewTarget(launcher, ref missile.targetObjId);
                        }
                        else
                        {
                            // Steering only turns the yaw stored in direction.X toward the
                            // target's lock-on point, limited by turnRate over the elapsed time.
                            // Pitch is handled separately through speed.Z.
                            Vector3 missileDir = targetObj.GetLockOnPosition() - missile.position;
                            float phi = FastFunctions.FastAtan2(missileDir.Y, missileDir.X);
                            Common.TurnTo(ref missile.direction.X, phi, missile.turnRate, elapsed);
                            // The horizontal speed magnitude is kept across the turn and then
                            // projected onto the new yaw. missileSpeedAdd is per second, so 50
                            // with 20 ms elapsed adds 1 unit.
                            float xyDistance = Common.GetDistance(missile.speed.X, missile.speed.Y);
                            if (missile.missileProp.missileSpeedAdd != 0f)
                                xyDistance += (missile.missileProp.missileSpeedAdd * elapsed / 1000f);
                            missile.speed.X = xyDistance * FastFunctions.Instance.FastCos(missile.direction.X);
                            missile.speed.Y = xyDistance * FastFunctions.Instance.FastSin(missile.direction.X);

                            // Only the sign of traceTarget_ZSpeed matters here. Vertical speed
                            // becomes twice the height gap, so a target 3 units higher gives
                            // speed.Z = 6.
                            if (missile.missileProp.traceTarget_ZSpeed > 0f)
                                missile.speed.Z = (float) (2f * missileDir.Z);
                            else
                                missile.speed.Z = 0f;

                            // Clearing force while homing stops gravity or acceleration from
                            // pulling against the steered velocity.
                            missile.force = Vector3.Zero;
                        }
                    }
                }
            }
            // The delta is computed from speed and force without moving the missile yet, so the
            // collision tests can clip it first.
            Vector3 v3Delta = Vector3.Zero;
            Common.UpdatePos(ref v3Delta, ref missile.speed, ref missile.force, 0f, this.battle.GetElapsedSeconds());

            // Idle missiles, missiles without CollisionAttack, those still inside hitDelay, and
            // any missile while the battle is paused skip object collision entirely. Map collision
            // below still runs in all of these cases.
            if (missile.missileState != MissileDB.MissileState.Idle && missile.missileProp.CollisionAttack && missile.hitDelay <= 0 && !this.battle.IsPaused())
            {
                // The loop ends only when the test reports -1 or a branch returns. After each
                // handled hit, the test is repeated with the full frame delta.
                int iCollisionId = 0;
                Vector3 kTestDelta = v3Delta;
                while (iCollisionId != -1)
                {
                    // The test can adjust kTestDelta. When no object is hit, that adjusted value
                    // becomes the delta used for the map test.
                    iCollisionId = this.battle.MissileCollisionTest(missile, ref missile.position, ref kTestDelta);

                    if (iCollisionId == -1)
                    {
                        v3Delta = kTestDelta;
                        break;
                    }

                    ActorBody hitObject = null;

                    if (this.battle.objects.GetObjectByID(iCollisionId, out hitObject))
                    {
                        // The target's ReactToMissile decides the reaction kind. Only HitByMissile
                        // goes on to a block check. The other kinds give fixed effects, and some
                        // return right away.
                        ActorBody.ReactionKind reaction =
                            hitObject.ReactToMissile(hitObject, missile, null);

                        if (reaction == ActorBody.ReactionKind.HitByMissile)
                        {
                            // TryBlock compares the missile's hit properties against the target's
                            // guard. The Block_ and Break_ prefixes tell whether the guard held or
                            // broke, and the suffix tells whether the missile goes on.
                            BlockConsequence consequence = hitObject.TryBlock(missile.missileProp.hitProp);

                            // In Block_Break, a reflectable missile is sent back through
                            // ReflectMissile, and a false result from it ends this update with
                            // false. RegisterHit is not called in this branch.
                            if (consequence == BlockConsequence.Block_Break)
                            {
                                hitObject.ShowBlockBreak(ref missile.position);
                                if (missile.missileProp.canBeReflected)
                                {
                                    if (this.ReflectMissile(hitObject, missile, false, false) == false)
                                        return false;
                                }
                                if (hitObject.Follower != null)
                                {
                                    // Rumble, camera shake and the block wave only happen for
                                    // missiles that cannot be reflected.
                                    if (missile.missileProp.canBeReflected == false)
                                    {
                                        this.battle.Rumble(hitObject.Follower, 0.25f, 100, 200, 300);

                                        if (this.battle.IsLocalPlayer(hitObject.Follower))
                                        {
                                            this.battle.ShakeCamera(2f, 100, 200, 300, 0);
                                        }
                                        EmitBlockWave(hitObject, hitObject.Follower.combatProp.rangeBlockWave);
                                    }
                                    hitObject.Follower.Refresh(1f);
                                    // Block-type practice drills count a successful block only
                                    // when CanCountPractice allows it.
                                    if (this.battle.spawnSet.practiceCounter.On && this.CanCountPractice() &&
                                        (this.battle.spawnSet.practiceCounter.type == PracticeCounter.PracticeType.Block ||
                                        this.battle.spawnSet.practiceCounter.type == PracticeCounter.PracticeType.BlockHelper ||
                                        this.battle.spawnSet.practiceCounter.type == PracticeCounter.PracticeType.ProjectileDeflectHelper))
                                    {
                                        this.CountPractice();
                                    }
                                }
                                else
                                {
                                    // A block by an actor without a Follower gets only a UI sound,
                                    // with no rumble or practice count.
                                    this.eventHandler.PlayUISound("breakhard");
                                }
                            }
                            else if (consequence == BlockConsequence.Block_Continue)
                            {
                                hitObject.ShowBlockSpark(ref missile.position);
                                this.PlaySound("metal_thud", ref hitObject.Position, hitObject, launcher);
                                if (hitObject.Follower != null)
                                {
                                    this.battle.hitStop.Start();
                                    this.battle.Rumble(hitObject.Follower, 0.1f, 50, 100, 100);
                                    hitObject.Follower.Refresh(1f);
                                }
                                missile.RegisterHit(iCollisionId);
                            }
                            else if (consequence == BlockConsequence.Break_Break)
                            {
                                hitObject.ShowBlockBreak(ref missile.position);
                                if (hitObject.Follower != null)
                                {
                                    if (this.battle.IsLocalPlayer(hitObject.Follower))
                                    {
                                        this.battle.ShakeCamera(2f, 50, 100, 800, 0);
                                    }
                                    EmitBlockWave(hitObject, hitObject.Follower.combatProp.rangeBlockWave);
                                    hitObject.Follower.Refresh(1f);
                                }
                                else
                                {
                                    this.eventHandler.PlayUISound("breakhard");
                                }
                                // Both Break outcomes call BreakWeapon(hitObject, 100) and
                                // register the hit. Break_Break adds camera shake and a block
                                // wave, while Break_Continue adds hit-stop and a shatter effect.
                                BreakWeapon(hitObject, 100);
                                missile.RegisterHit(iCollisionId);
                            }
                            else if (consequence == BlockConsequence.Break_Continue)
                            {
                                hitObject.ShowBlockBreak(ref missile.position);
                                if (hitObject.Follower != null)
                                {
                                    this.battle.hitStop.Start();
                                    hitObject.Follower.Refresh(1f);
                                }
                                else
                                {
                                    this.eventHandler.PlayUISound("wood_breaking");
                                }
                                this.SpawnEffect("shatter", ref missile.position, hitObject.GetFacing(), 3f);
                                BreakWeapon(hitObject, 100);
                                missile.RegisterHit(iCollisionId);
                            }
                            else if (consequence == BlockConsequence.Block_DoNothing)
                            {
                                // Block_DoNothing means the guard had no effect and the hit lands.
                                // The impact sound is chosen by the target's material, with the
                                // missile's own hit sound as the fallback.
                                if (hitObject.UnitInstance.baseProp.meterialType == UnitDefine.Material.Pottery)
                                {
                                    this.PlaySound("missile_pottery_hit_flesh", ref hitObject.Position, launcher, hitObject);
                                }
                                else if (hitObject.UnitInstance.baseProp.meterialType == UnitDefine.Material.Stone)
                                {
                                    this.PlaySound("missile_stone_hit_metal", ref hitObject.Position, launcher, hitObject);
                                }
                                else if (hitObject.UnitInstance.baseProp.meterialType == UnitDefine.Material.Wood)
                                {
                                    this.PlaySound("missile_wood_hit_metal", ref hitObject.Position, launcher, hitObject);
                                }
                                else
                                {
                                    this.PlayHitSound(missile.missileProp.hitProp.hitSound, ref hitObject.Position);
                                }
                                if (missile.missileProp.hitProp.hitEffect != null)
                                {
                                    this.SpawnEffect(missile.missileProp.hitProp.hitEffect, ref missile.position,
                                        missile.direction.X, missile.missileProp.effectSize);
                                }
                                if (missile.missileProp.hitProp.trigerGlobalEffects != null)
                                {
                                    for (int i = 0; i < missile.missileProp.hitProp.trigerGlobalEffects.Length; i++)
                                        this.eventHandler.TriggerEffect(missile.missileProp.hitProp.trigerGlobalEffects[i]);
                                }
                                // Negative damage heals. For damage -20, health changes by +20 and
                                // the green glow strength is -0.15 × -20 = 3. The target also
                                // turns to face where the missile came from (its reversed speed)
                                // and returns to its default state.
                                if (missile.missileProp.hitProp.damage < 0f)
                                {
                                    hitObject.GetHealth().Change(-missile.missileProp.hitProp.damage);
                                    hitObject.FlashMaterial(SpecialMaterialType.GreenGlow, -0.15f * missile.missileProp.hitProp.damage);
                                    hitObject.SetFacing(FastFunctions.FastAtan2(-missile.speed.Y, -missile.speed.X));
                                    hitObject.ChangeState(hitObject.GetDefaultState(), 100);
                                    missile.RegisterHit(iCollisionId);
                                }
                                else
                                {
                                    // Practice hints fire on any damaging hit of a Follower during
                                    // a deflect or counter helper drill.
                                    if (hitObject.Follower != null && this.battle.spawnSet.practiceCounter.On)
                                    {
                                        if (this.battle.spawnSet.practiceCounter.type == PracticeCounter.PracticeType.ProjectileDeflectHelper)
                                        {
                                            this.ShowHint("projectile_deflected", 5000);
                                            this.AdvancePractice();
                                        }

                                        if (this.battle.spawnSet.practiceCounter.type == PracticeCounter.PracticeType.ProjectileCounterHelper)
                                        {
                                            this.ShowHint("missile_3_10", 5000);
                                            this.AdvancePractice();
                                        }
                                    }

                                    // Force is reversed on a damaging hit, before the damage is
                                    // dealt.
                                    missile.force = new Vector3(-missile.force.X, -missile.force.Y, -missile.force.Z);
                                    float damage = missile.missileProp.hitProp.damage;
                                    // Followers take less damage by their projectile resist rate.
                                    // For example, 40 damage with a rate of 0.25 deals 30.
                                    if (hitObject.Follower != null)
                                        damage *= (1f - hitObject.Follower.combatProp.projectileResistRate);
                                    this.DealDamage(launcher, hitObject, damage,
                                        HurricaneDB.skills[5], false);
                                    this.PlayImpactSound(missile.missileProp.hitProp.hitSound, hitObject, launcher);
                                    // The hit's time effect goes to both the launcher's and the
                                    // target's Follower, where each exists.
                                    if (missile.missileProp.hitProp.timeEffect_Hit != null)
                                    {
                                        if (launcher != null && launcher.Follower != null)
                                            this.battle.ApplyTimeEffect(launcher.Follower,
                                                missile.missileProp.hitProp.timeEffect_Hit);
                                        if (hitObject != null && hitObject.Follower != null)
                                            this.battle.ApplyTimeEffect(hitObject.Follower,
                                                missile.missileProp.hitProp.timeEffect_Hit);
                                    }
                                    // Knockback pushes along the missile's travel heading. It only
                                    // happens when the hit stuns.
                                    float phi = FastFunctions.FastAtan2(missile.speed.Y, missile.speed.X);
                                    if (missile.missileProp.hitProp.stun > 0)
                                    {
                                        hitObject.Stun(missile.missileProp.hitProp.stun, false);
                                        BumpProp aProp = null;
                                        // When the missile has no BumpProp for the target's body
                                        // type, a default push of speed 1 is used. Otherwise the
                                        // push uses speedXY, a vertical launch is applied only to
                                        // grounded targets, and a full bump only to targets
                                        // without super armor that have a positive impact level.
                                        if (missile.missileProp.GetBumpProp(hitObject.UnitInstance.baseProp.bodyType, ref aProp) == false)
                                        {
                                            Common.GetSpeed(ref hitObject.Velocity, phi, 0f, 1f, true, false);
                                        }
                                        else
                                        {
                                            if (aProp.speedXY != 0f)
                                                Common.GetSpeed(ref hitObject.Velocity, phi, 0f, aProp.speedXY, true, false);
                                            if (hitObject.IsAirborne == false && aProp.speedZ != 0f)
                                                hitObject.Launch(aProp.speedZ, true);
                                            if (hitObject.IsSuperArmor() == false &&
                                                aProp.impactLevel > 0)
                                            {
                                                hitObject.ApplyBump(missile.position.Z, phi, false, missile.missileProp.hitProp.damage, aProp);
                                            }
                                        }
                                    }

                                    missile.RegisterHit(iCollisionId);
                                }
                            }
                        }
                        else if (reaction == ActorBody.ReactionKind.HitNoDamageByMissile)
                        {
                            this.PlaySound("magick_ice_shock", ref hitObject.Position, hitObject, launcher);
                            // A no-damage hit plays a sound and hands the result to
                            // ReflectMissile, with no further collision tests this frame.
                            return this.ReflectMissile(hitObject, missile, false, false);
                        }
                        else if (reaction == ActorBody.ReactionKind.InvincibleByMissile)
                        {
                            this.PlaySound("magick_water_hit", ref hitObject.Position, hitObject, launcher);
                            missile.RegisterHit(iCollisionId);
                        }
                        else if (reaction == ActorBody.ReactionKind.HasShieldingHitByMissile)
                        {
                            this.PlaySound("magick_fire_hit", ref hitObject.Position, hitObject, launcher);
                            missile.RegisterHit(iCollisionId);
                        }
                        else if (reaction == ActorBody.ReactionKind.EmitPrimaryArc)
                        {
                            // A primary arc draws a line beam from the target but deals no damage
                            // here.
                            this.SpawnBeam("beam_line", null, hitObject.GetLockOnPosition(),
                                hitObject.GetFacing(), hitObject.Size, null);
                            this.PlaySound("lightning_t1", ref hitObject.Position, hitObject, launcher);
                            missile.RegisterHit(iCollisionId);
                        }
                        else if (reaction == ActorBody.ReactionKind.EmitSecondaryArc)
                        {
                            hitObject.SetBodyState(BodyState.Stun, false);
                            this.PlaySound("lightning_t3", ref hitObject.Position, hitObject, launcher);
                            this.battle.camera.Shake(5f, 100, 500);
                            this.SpawnBeam("beam_cone", null, hitObject.GetLockOnPosition(),
                                hitObject.GetFacing(), 2f, hitObject);
                            // The launcher is looked up again by id, so the damage source is null
                            // if the launcher no longer exists. This arc deals the full hit damage
                            // with no resist scaling.
                            ActorBody attacker = null;
                            this.battle.objects.GetObjectByID(missile.launcher, out attacker);
                            this.DealDamage(attacker, hitObject, missile.missileProp.hitProp.damage,
                                HurricaneDB.skills[5], false);
                            missile.RegisterHit(iCollisionId);
                        }
                        else if (reaction == ActorBody.ReactionKind.HitByMagicShield)
                        {
                            this.PlaySound("shield_explosion", ref hitObject.Position, hitObject, launcher);
                            this.EmitBlockWave(hitObject, 3f);
                            // A magic shield returns true before the position changes, so the
                            // missile stays in place this frame and remains active.
                            return true;
                        }
                        else if (reaction == ActorBody.ReactionKind.HitNoDamageMaterialEffect)
                        {
                            this.PlaySound("magick_earth_impact", ref hitObject.Position, hitObject, launcher);

                            return this.ReflectMissile(hitObject, missile, false, false);
                        }
                    }

                    // Once the hit count reaches maxHitNum, the missile still moves by the last
                    // tested delta before reporting false, so it ends at the final contact.
                    if (missile.howManyHitted >= missile.missileProp.maxHitNum)
                    {
                        missile.position += kTestDelta;
                        return false;
                    }
                    // Restoring the full frame delta undoes any clipping from the previous test
                    // before testing again.
                    kTestDelta = v3Delta;
                }
            }
            // The map test is 2D: only the XY part of the delta is clipped, and the Z movement is
            // kept.
            Vector2 kCollisionPoint = new Vector2(v3Delta.X, v3Delta.Y);
            int nMapCollisionId = -1;

            // With CollisionAsUnit the missile is tested as a circle of radius missileR. Otherwise
            // it is tested as a point.
            if (missile.missileProp.CollisionAsUnit)
                nMapCollisionId = missile.battleMap.CollisionTest(new Vector2(missile.position.X, missile.position.Y), ref kCollisionPoint,
                    missile.missileProp.missileR);
            else
                nMapCollisionId = missile.battleMap.CollisionTest(new Vector2(missile.position.X, missile.position.Y), ref kCollisionPoint);

            // A barrier hit clips the delta to the contact point and removes the velocity along
            // the barrier normal, so the missile slides along it. With N = (1, 0) and speed (10,
            // 5), the removed part is (10, 0) and the speed becomes (0, 5).
            if (nMapCollisionId >= 0)
            {
                v3Delta.X = kCollisionPoint.X;
                v3Delta.Y = kCollisionPoint.Y;
                Vector2 v2FakeOutV = new Vector2(missile.speed.X, missile.speed.Y);
                v2FakeOutV = Vector2.Multiply(missile.battleMap.barriers[nMapCollisionId].plane.N,
                    Vector2.Dot(missile.battleMap.barriers[nMapCollisionId].plane.N, v2FakeOutV));
                missile.speed.X = missile.speed.X - v2FakeOutV.X;
                missile.speed.Y = missile.speed.Y - v2FakeOutV.Y;
                // An active point-sized missile that hits a wall reverses its force and ends
                // without moving. An idle missile, or one using CollisionAsUnit, keeps sliding.
                if (missile.missileState != MissileDB.MissileState.Idle && missile.missileProp.CollisionAsUnit == false)
                {
                    missile.force = -missile.force;
                    return false;
                }
            }

            Vector3.Add(ref missile.position, ref v3Delta, out missile.position);
            // A ground bounce happens only when the missile is at or below the base height and
            // still falling, so a missile already moving upward is not bounced twice.
            if (missile.position.Z <= missile.battleMap.baseHeight && missile.speed.Z < 0f)
            {
                // springRate flips and scales the vertical speed and damps the horizontal speed.
                // With a rate of 0.5, a speed.Z of -6 becomes 3.
                missile.speed.Z *= -missile.missileProp.springRate;
                missile.speed.X *= missile.missileProp.springRate;
                missile.speed.Y *= missile.missileProp.springRate;
                missile.position.Z = missile.battleMap.baseHeight;

                // After the flip, any upward speed below 1 (for example, -1.5 × 0.5 = 0.75) counts
                // as settled, and the whole velocity is zeroed, so the missile rests on the
                // ground.
                if (missile.speed.Z < 1f)
                    missile.speed = Vector3.Zero;
            }

            return true;
        }
        #endregion
    }
}
