using System;
using Microsoft.Xna.Framework;
using CombatAi;
using Characters;
using Engine.Base;
using FightInputs;
using com.talrerex.HurricaneXOL.Protocols.Input;
using MissileFlight;
using com.talrerex.HurricaneXOL.GameLogic;
using com.talrerex.HurricaneXOL.Protocols;

namespace App.Arena
{
    /// <summary>
    /// The arena's combat helpers: starting skills from the pads, blows and damage, missiles sent
    /// back, block waves, quakes, revives, rewards, practice counts, sounds and effects.
    /// </summary>
    internal partial class ArenaAgent
    {
        private int practiceCount;

        /// <summary>
        /// Starts the skill along direction when the body may use it: the skill exists, the
        /// player has unlocked it, and (unless skipInputCheck) a player's pad gives its button.
        /// A chase attack turns toward the body's target.
        /// </summary>
        private bool StartComboSkill(ActorBody body, Skill skill, int frame, bool reverse, float direction, float dashSpeed, ComboSet.MotionTransferSet transfer = null, bool isChase = false, bool skipInputCheck = false)
        {
            SkillDB.SkillData data = HurricaneDB.skills[(int)skill];
            if (data == null || (data.needUnlock && body.Follower != null && !body.Follower.HasSkill(skill)) || (!skipInputCheck && !this.InputGiven(body, data.input)))
            {
                return false;
            }
            if (isChase && body.targetAgent != null)
            {
                direction = FastFunctions.FastAtan2(body.targetAgent.Position.Y - body.Position.Y, body.targetAgent.Position.X - body.Position.X);
            }
            body.UseSkill(skill, frame, direction, reverse, dashSpeed, transfer);
            return true;
        }

        private bool TryStartSkill(ActorBody body, Skill skill, int frame, bool reverse, float direction, float dashSpeed)
        {
            return this.StartComboSkill(body, skill, frame, reverse, direction, dashSpeed);
        }

        private bool StartSkillForceReverse(ActorBody body, Skill skill, int frame, bool reverse, float direction, float dashSpeed, ComboSet.MotionTransferSet transfer = null, bool isChase = false, bool skipInputCheck = false)
        {
            return this.StartComboSkill(body, skill, frame, reverse, direction, dashSpeed, transfer, isChase, skipInputCheck);
        }

        private bool StartSkillKeepDirection(ActorBody body, Skill skill, int frame, bool reverse, float direction, float dashSpeed, ComboSet.MotionTransferSet transfer, bool isChase)
        {
            return this.StartComboSkill(body, skill, frame, reverse, direction, dashSpeed, transfer, isChase);
        }

        /// <summary>
        /// Whether the player's pad gives the input: its button freshly pressed (or pressed within
        /// pressTime), or held for holdingTime, with the stick pushed or released as required.
        /// Bodies nobody plays need no input; a skill without one is not started by a button.
        /// </summary>
        private bool InputGiven(ActorBody body, com.talrerex.HurricaneXOL.GameLogic.Input input)
        {
            int player = this.battle.PlayerIndex(body.Follower);
            if (player < 0)
            {
                return true;
            }
            if (input == null)
            {
                return false;
            }
            FightInput pad = this.vibration.Pads[player + 1];
            int button = (int)input.button;
            ButtonStateValue state = pad.pad2ButtonPressState[button];
            bool given = input.holdingTime > 0
                ? state == ButtonStateValue.Hold && pad.padPressTime[button] >= input.holdingTime
                : state == ButtonStateValue.Press || state == ButtonStateValue.DoubleTap || (input.pressTime > 0 && pad.events.EventCheck(input.button, ControlDB.ButtonEvent.Press, -1, input.pressTime));
            if (input.requireDirectState == ControlDB.RequireButtonState.Hold)
            {
                given &= pad.StickStrength > 0f;
            }
            else if (input.requireDirectState == ControlDB.RequireButtonState.Release)
            {
                given &= pad.StickStrength <= 0f;
            }
            return given;
        }

        /// <summary>
        /// Every foe within the reach, height and angle of the body's attacking frame that it has
        /// not hit in this action takes the blow: a blocking foe guards it, any other reacts to
        /// the hit's bump and loses life (a foe it kills then falls dead).
        /// </summary>
        private void HitFoes(ActorBody attacker)
        {
            ActorBody.AttackForce force = attacker.attackForce;
            if (!force.isActive || attacker.life.IsEmpty)
            {
                return;
            }
            float height = attacker.Position.Z + force.forceHeight;
            for (int i = 0; i < this.battle.objects.Count; i++)
            {
                ActorBody victim = this.battle.objects[i];
                if (victim.group == attacker.group || victim.life.IsEmpty || attacker.hitVictims[victim.ID])
                {
                    continue;
                }
                Vector3 offset = victim.Position - attacker.Position;
                float angle = FastFunctions.FastAtan2(offset.Y, offset.X);
                if (!Common.DistanceIn(force.forceRange_Dist + victim.GetRadius(), offset.X, offset.Y) || height + force.forceRange_Height < victim.Position.Z || height - force.forceRange_Height > victim.Position.Z + victim.Frame.maxBodyHeight || (force.forceDirect >= 0f && Common.AngleDiff(angle, attacker.GetFacing() + force.forceDirect) > force.forceRange_Angle))
                {
                    continue;
                }
                attacker.RegisterHit(victim.ID);
                attacker.ApplyHitPhysics();
                if (victim.TryBlock(null) == HurricanePhysics.BlockConsequence.Block_Continue)
                {
                    victim.ReceiveHit(ActorBody.ReactionKind.Guard, attacker, null, null);
                    if (victim.Follower != null)
                    {
                        this.comboMeter.AddParryScore();
                        victim.Follower.Refresh(1f);
                    }
                    continue;
                }
                HurricanePhysics.BumpProp bump = null;
                attacker.HitData.GetBumpProp(victim.UnitInstance.baseProp.bodyType, ref bump);
                victim.ApplyBump(height, angle + MathHelper.Pi, false, 0f, bump);
                this.DealDamage(attacker, victim, attacker.attackDamage, attacker.CurrentSkill, false);
            }
        }

        /// <summary>
        /// The victim loses damage (the attacker's damage rate applied unless fixedDamage; a
        /// player takes none in cheat mode), remembers the attacker as a threat and starts dying
        /// at no life; a hurt unit with a weapon to throw throws it back. Players' blows fill the combo
        /// meter and their performance; blows taken drain the meter and count as hurt.
        /// </summary>
        private void DealDamage(ActorBody attacker, ActorBody victim, float damage, SkillDB.SkillData skill, bool fixedDamage)
        {
            if (this.IsCheatMode && victim.Follower != null)
            {
                return;
            }
            if (!fixedDamage && attacker != null && attacker.UnitInstance.baseProp != null && attacker.UnitInstance.baseProp.DamageRate > 0f)
            {
                damage *= attacker.UnitInstance.baseProp.DamageRate;
            }
            victim.life.Change(-damage);
            victim.hurtCount++;
            victim.strongLife -= damage;
            int hurtPlayer = this.battle.PlayerIndex(victim.Follower);
            if (hurtPlayer >= 0)
            {
                this.scores[hurtPlayer].AddHurt(damage);
                this.comboMeter.DrainEnergy(damage);
            }
            if (attacker != null)
            {
                victim.lastAttacker = attacker;
                victim.lastAttackerId = attacker.ID;
                victim.Threats.AddThreat(attacker, damage);
                int player = this.battle.PlayerIndex(attacker.Follower);
                if (player >= 0)
                {
                    attacker.comboHits++;
                    this.comboMeter.AddHitScore(damage);
                    this.scores[player].AddPerformance(damage, this.level.scoreSetting);
                    this.scores[player].RecordCombo(attacker.comboHits);
                }
            }
            if (victim.life.IsEmpty)
            {
                if (victim.CurrentSkill.type != SkillClass.Die)
                {
                    victim.ApplyBodyStateSkill();
                }
                if (attacker != null)
                {
                    attacker.killCount++;
                }
                return;
            }
            UnitInside.FightProp fight = victim.UnitInstance.fightProp;
            if (attacker != null && fight != null && fight.hurtLaunchWeapon != null && fight.index_HurtLaunchWeapon >= 0)
            {
                Vector3 from = victim.GetLockOnPosition();
                this.battle.LaunchMissile(MissileInstance.Registry.datas[fight.index_HurtLaunchWeapon], victim.ID, from, FastFunctions.FastAtan2(attacker.Position.Y - from.Y, attacker.Position.X - from.X), attacker.ID, victim.Floor);
            }
        }

        /// <summary>
        /// Sends the missile back from the body toward its launcher, as the body's missile; the
        /// missile flies on (true). Every caller passes false for both flags, whose meaning no
        /// caller shows; they change nothing.
        /// </summary>
        private bool ReflectMissile(ActorBody body, MissileInstance missile, bool firstFlag, bool secondFlag)
        {
            missile.targetObjId = missile.launcher;
            missile.launcher = body.ID;
            missile.speed = -missile.speed;
            missile.direction.X += MathHelper.Pi;
            missile.hitIds.Clear();
            missile.howManyHitted = 0;
            return true;
        }

        /// <summary>
        /// A blocked blow sends out a wave that pushes the body's foes within range away.
        /// </summary>
        private void EmitBlockWave(ActorBody body, float range)
        {
            if (range <= 0f)
            {
                return;
            }
            this.SpawnEffect("block_wave", ref body.Position, body.GetFacing(), range);
            for (int i = 0; i < this.battle.objects.Count; i++)
            {
                ActorBody foe = this.battle.objects[i];
                Vector3 offset = foe.Position - body.Position;
                if (ArenaBattle.ArenaState.AreFoes(body, foe) && Common.DistanceIn(range + foe.GetRadius(), offset.X, offset.Y))
                {
                    Common.GetSpeed(ref foe.Velocity, FastFunctions.FastAtan2(offset.Y, offset.X), 0f, range * 2f, true, false);
                }
            }
        }

        /// <summary>
        /// A quake from the caster at position: the camera shakes, and the caster's foes within
        /// range lose damage and are stunned for ms.
        /// </summary>
        private void CastQuake(ActorBody caster, float damage, float range, int ms, Vector3 position, float strength)
        {
            this.battle.ShakeCamera(strength, 100, ms, 300, 0);
            for (int i = this.battle.objects.Count - 1; caster != null && i >= 0; i--)
            {
                ActorBody foe = this.battle.objects[i];
                if (ArenaBattle.ArenaState.AreFoes(caster, foe) && Common.DistanceIn(range, foe.Position.X - position.X, foe.Position.Y - position.Y))
                {
                    this.DealDamage(caster, foe, damage, HurricaneDB.skills[5], false);
                    foe.Stun(ms);
                }
            }
        }

        /// <summary>
        /// Medicine: the body gets life back and glows.
        /// </summary>
        private void ApplyMedicine(ActorBody body, ref Vector3 position, ref Vector3 velocity, float life, float glow)
        {
            body.life.Change(life);
            body.FlashMaterial(SpecialMaterialType.GreenGlow, glow * 0.1f);
        }

        /// <summary>
        /// A reward to the player's score at position.
        /// </summary>
        private void AwardPerformance(float amount, CharacterState character, Vector3 position)
        {
            int player = this.battle.PlayerIndex(character);
            if (player >= 0)
            {
                this.scores[player].AddPerformance(amount, this.level.scoreSetting);
            }
        }

        /// <summary>
        /// The weapon breaks: the body is held for ms.
        /// </summary>
        private void BreakWeapon(ActorBody body, int ms)
        {
            body.Stun(ms);
        }

        private bool CanCountPractice()
        {
            return this.battle.spawnSet.practiceCounter.On && !this.levelOver;
        }

        /// <summary>
        /// One more practice success, shown as a completed target.
        /// </summary>
        private void CountPractice()
        {
            this.practiceCount++;
            if (this.eventHandler.UI != null)
            {
                this.eventHandler.UI.TargetsCompleted = this.practiceCount;
            }
        }

        private void AdvancePractice()
        {
            this.CountPractice();
        }

        private void ShowHint(string key, int ms)
        {
            if (this.eventHandler.UI != null)
            {
                this.eventHandler.UI.ShowMessage(key, string.Empty);
            }
        }

        /// <summary>
        /// Plays the sound cue (none for a null name).
        /// </summary>
        private void PlaySound(string name, ref Vector3 position, ActorBody source, ActorBody other)
        {
            if (name != null)
            {
                this.eventHandler.CreateSound(name, true, false, false);
            }
        }

        private void PlayHitSound(string name, ref Vector3 position)
        {
            this.PlaySound(name, ref position, null, null);
        }

        private void PlayImpactSound(string name, ActorBody victim, ActorBody attacker)
        {
            this.PlaySound(name, ref victim.Position, victim, attacker);
        }

        /// <summary>
        /// Plays the effect once at position, turned and sized.
        /// </summary>
        private void SpawnEffect(string name, ref Vector3 position, float rotation, float size)
        {
            this.eventHandler.TriggerEffect(name).SetState(ref position, rotation, size);
        }

        private void SpawnBeam(string name, ActorBody from, Vector3 position, float rotation, float size, ActorBody target)
        {
            this.SpawnEffect(name, ref position, rotation, size);
        }

        /// <summary>
        /// A pickup's effect at position. Every caller passes true for both flags, whose meaning
        /// no caller shows; they change nothing.
        /// </summary>
        private void SpawnPickupEffect(string name, ref Vector3 position, float size, bool firstFlag, bool secondFlag)
        {
            this.SpawnEffect(name, ref position, 0f, size);
        }

        private void SpawnMoneyPickupEffect(string name, ref Vector3 position)
        {
            this.SpawnEffect(name, ref position, 0f, 1f);
            if (this.eventHandler.UI != null)
            {
                this.eventHandler.UI.SetCash(this.progress.gold);
            }
        }
    }
}
