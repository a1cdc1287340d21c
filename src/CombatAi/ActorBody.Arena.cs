using Microsoft.Xna.Framework;
using Engine.Base;
using com.talrerex.HurricaneXOL.GameLogic;
using com.talrerex.HurricaneXOL.Protocols;

namespace CombatAi
{
    /// <summary>
    /// What the arena asks of a body: player control (counters, combos, steering), missile and
    /// block reactions, its owner and its memory of threats.
    /// </summary>
    internal partial class ActorBody
    {
        /// <summary>
        /// The unit that called this one in (-1: none).
        /// </summary>
        public int OwnerId = -1;

        public readonly Game.TargetTracking.TargetTracker Threats = new Game.TargetTracking.TargetTracker(4);

        /// <summary>
        /// A player may break out of a blow while an energy tank is full.
        /// </summary>
        public bool CanCounter()
        {
            return this.Follower != null && this.Follower.EnergyTanks > 0 && !this.life.IsEmpty;
        }

        public void ConsumeCounter()
        {
            this.Follower.EnergyTanks--;
        }

        /// <summary>
        /// -1: dead or stunned (counters only); 0: taking a blow; 1: free.
        /// </summary>
        public int GetControlMode()
        {
            if (this.CurrentSkill.type == SkillClass.Die || this.recoverTimer > 0)
            {
                return -1;
            }
            if (this.CurrentSkill.type == SkillClass.Hurt || this.CurrentSkill.type == SkillClass.LightHurt || this.Status.IsRestricted)
            {
                return 0;
            }
            return 1;
        }

        public bool IsReversed()
        {
            return this.isMirrored;
        }

        /// <summary>
        /// Whether the combo entry may follow now: the frame window, ground or air, a hit landed,
        /// the repeat count, the stance and the direction held.
        /// </summary>
        public bool MatchesCombo(ComboSet combo, float stickStrength, ComboSet.Direct direct)
        {
            if (HurricaneDB.skills[(int)combo.nextSkill] == null || this.actFrame < combo.afterFrame || (combo.beforeFrame > 0 && this.actFrame > combo.beforeFrame))
            {
                return false;
            }
            if ((this.IsAirborne ? !combo.enableInAir : !combo.enableOnGround) || (combo.needHitTarget && !this.HasHit()) || this.skillRepeatCount < combo.afterSelfRepeatTimes)
            {
                return false;
            }
            if (combo.needDirectInput && stickStrength <= 0f)
            {
                return false;
            }
            ComboSet.HurricaneMoveRequirements requirements = combo.hurricaneMoveRequirements;
            if (requirements != null)
            {
                if (requirements.checkState_Reverse && requirements.requireState_Reverse != this.isMirrored)
                {
                    return false;
                }
                if (requirements.requireInput_HoldDirect != ComboSet.Direct.None && requirements.requireInput_HoldDirect != direct)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// A standing or walking body may be steered by its player.
        /// </summary>
        public bool CanSteer()
        {
            return this.GetMoveState() == MoveStateData.Unlock;
        }

        /// <summary>
        /// Heads along direction at speed: a steerable body turns that way and walks, or stands
        /// when speed is 0.
        /// </summary>
        public void MoveToward(float direction, float speed)
        {
            Common.GetSpeed(ref this.MoveVector, direction, 0f, speed, true, false);
            if (!this.CanSteer())
            {
                return;
            }
            if (speed > 0f)
            {
                this.SetDirection(direction);
                if (this.CurrentSkill.skill != Skill.Move)
                {
                    this.UseSkill(Skill.Move, 0, direction);
                }
            }
            else if (this.CurrentSkill.skill == Skill.Move)
            {
                this.UseSkill(Skill.Stand, 0, this.GetFacing());
            }
        }

        /// <summary>
        /// A missile passes through a body that cannot be hurt now.
        /// </summary>
        public ReactionKind ReactToMissile(ActorBody body, MissileFlight.MissileInstance missile, QuakeHits.QuakeHitRecord quake)
        {
            return body.invincibleTimer.Current() > 0f ? ReactionKind.InvincibleByMissile : ReactionKind.HitByMissile;
        }

        /// <summary>
        /// A body holding a block stops the blow and goes on blocking; any other takes it.
        /// </summary>
        public HurricanePhysics.BlockConsequence TryBlock(MissileDB.HitProp hitProp)
        {
            Skill skill = this.CurrentSkill.skill;
            return skill == Skill.Block || skill == Skill.EmergencyBlock || skill == Skill.HurtBlock ? HurricanePhysics.BlockConsequence.Block_Continue : HurricanePhysics.BlockConsequence.Block_DoNothing;
        }

        public void ShowBlockBreak(ref Vector3 position)
        {
            this.eventHandler.TriggerEffect("block_break").SetState(ref position, this.GetFacing());
        }

        public void ShowBlockSpark(ref Vector3 position)
        {
            this.eventHandler.TriggerEffect("block_spark").SetState(ref position, this.GetFacing());
        }

        /// <summary>
        /// The underlings this unit has in the battle.
        /// </summary>
        public int GetUnderlingCount()
        {
            return this.Sight.aliveUnderlings;
        }
    }
}
