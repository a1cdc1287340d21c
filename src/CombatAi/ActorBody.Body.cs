using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Engine.Base;
using Characters;
using Effects.Aura;
using ArenaBattle;
using com.talrerex.HurricaneXOL.Engine;
using com.talrerex.HurricaneXOL.GameLogic;
using com.talrerex.HurricaneXOL.GameLogic.AI;
using com.talrerex.HurricaneXOL.Protocols;
using UnderlingCalls;

namespace CombatAi
{
    /// <summary>
    /// A fighter's body: its state, parts and the helpers the other partials use; the unit table
    /// all bodies read; the frame step that plays the current skill.
    /// </summary>
    internal partial class ActorBody
    {
        /// <summary>
        /// What an AI step asks the arena to do.
        /// </summary>
        public enum ActionResult
        {
            None,
            Attack,
            Think,
            Clone,
            Unlock,
            Parting,
            Continue,
            Idle,
            ReturnedHome,
            SignAction,
            Evade,
            SurpriseAttack,
            TargetInRange,
        }

        /// <summary>
        /// How a body takes a blow.
        /// </summary>
        public enum ReactionKind
        {
            FriendKnock,
            GoThroughShadow_Hit,
            GoThroughBrave_Hit,
            HitDodge,
            Guard,
            BlindGuard,
            RavageBreak,
            DodgeFailed,
            HitByMissile,
            HitNoDamageByMissile,
            InvincibleByMissile,
            HasShieldingHitByMissile,
            EmitPrimaryArc,
            EmitSecondaryArc,
            HitByMagicShield,
            HitNoDamageMaterialEffect,
        }

        /// <summary>
        /// The reach of the current attacking frame.
        /// </summary>
        public class AttackForce
        {
            public bool isActive;
            public float forceDirect;
            public float forceRange_Dist;
            public float forceHeight;
            public float forceRange_Height;
            public float forceRange_Angle;
        }

        /// <summary>
        /// How an effect bound to a skill lives.
        /// </summary>
        public class SkillEffectData
        {
            public bool liveOnSkill;
        }

        /// <summary>
        /// Where the body faces and how fast it may turn during a skill.
        /// </summary>
        public class FacingState
        {
            public float currentDirect;
            public float absRotateSpeed_DuringSkill;

            public void Clear()
            {
                this.absRotateSpeed_DuringSkill = 0f;
            }
        }

        /// <summary>
        /// The area a unit retreats to.
        /// </summary>
        public class HomePortArea
        {
            public Region region;
            public StageData.Platform belongPlatform;

            public bool In(Vector3 position)
            {
                return position.X >= this.region.min.X && position.X <= this.region.max.X && position.Y >= this.region.min.Y && position.Y <= this.region.max.Y;
            }
        }

        /// <summary>
        /// The bodies an action has hit (and the body's own id once it has hit anything); reset
        /// when the body starts a new action.
        /// </summary>
        public class HitRegistry
        {
            private readonly HashSet<int> ids = new HashSet<int>();

            public bool this[int id]
            {
                get { return this.ids.Contains(id); }
                set
                {
                    if (value)
                    {
                        this.ids.Add(id);
                    }
                    else
                    {
                        this.ids.Remove(id);
                    }
                }
            }

            public void Reset()
            {
                this.ids.Clear();
            }
        }

        /// <summary>
        /// The body's timed boosts: the three aura rings.
        /// </summary>
        public class BuffSet
        {
            public readonly AuraEffects Aura = new AuraEffects();

            public void Init(IGameEventHandler2 handler)
            {
                this.Aura.ReleaseEffects();
                this.Aura.InitEffects(handler);
            }
        }

        /// <summary>
        /// Plays the body's voice cues through the host, named by voicer and cue.
        /// </summary>
        public class VoicePlayer
        {
            private IGameEventHandler2 handler;

            public void Init(IGameEventHandler2 handler)
            {
                this.handler = handler;
            }

            public void Play(UnitDefine.Voicer voicer, string cue)
            {
                if (this.handler != null)
                {
                    this.handler.CreateSound(voicer + "_" + cue, true, false, false);
                }
            }
        }

        /// <summary>
        /// The body's posture, as the AI asks about it.
        /// </summary>
        public struct BodyStatus
        {
            private readonly ActorBody body;

            public BodyStatus(ActorBody body)
            {
                this.body = body;
            }

            /// <summary>
            /// Any body state but Normal.
            /// </summary>
            public bool IsAbnormal()
            {
                return this.body.bodyState != BodyState.Normal;
            }

            /// <summary>
            /// The current skill has taken control away.
            /// </summary>
            public bool IsRestricted
            {
                get { return this.body.lostControlTicks > 0; }
            }
        }

        /// <summary>
        /// Level asked of the per-level unit stats: the last, highest entry.
        /// </summary>
        private const int TopLevel = 999999;

        /// <summary>
        /// Effects every body carries, which the code never names: the current skill's effect,
        /// the combat aura and the mark shown on a locked target.
        /// </summary>
        private const string SkillEffectName = "skill";
        private const string CombatAuraName = "combat_aura";
        private const string LockMarkerName = "lock_marker";

        public static UnitDB UnitDatabase = new UnitDB { datas = new UnitDB.Data[0] };

        /// <summary>
        /// Reads the unit table (chars/UnitData.xml), one entry per unit type in type order.
        /// </summary>
        public static void LoadTable()
        {
            UnitDatabase = Common.LoadGeneric<UnitDB>(PackingOptions.Gamedata, "chars/UnitData.xml", Common.MsgID.LoadSumRoleTable) ?? new UnitDB { datas = new UnitDB.Data[0] };
        }

        public static UnitDB UnitTable
        {
            get { return UnitDatabase; }
        }

        private static UnitDB unitTable
        {
            get { return UnitDatabase; }
        }

        public Vector3 Position;
        public Vector3 Velocity;
        public Vector3 acceleration;
        public Vector3 externalForce;
        public Vector3 knockback;
        public Vector3 TracePosition;
        public Vector3 MoveVector;

        public float bodySize = 1f;
        public float scale = 1f;
        public float rangeBonus;
        public float jumpSpeed;
        public float moveSpeed;
        public float controlSpeed;
        public float threatLevel;
        public float attackDamage;
        public float idleTime;
        public float aggroTime;
        public float fallHeight;
        public float timeScale = 1f;
        public float targetDirection;
        public float strongLife;

        public int actSeed;
        public int actId;
        public int actFrame;
        public int frameDelay = 200;
        public int frameTick;
        public int lastHitId = -1;
        public int skillRepeatCount;
        public int skillComboCount;
        public int lostControlTicks;
        public int haltTicks;
        public int recoverTimer;
        public int selfBlowTicks;
        public int chiFightLevel;
        public int lastTargetId = -1;
        public int lastAttackerId = -1;
        public int attackerCount;
        public int flowStep;
        public int killCount;
        public int comboHits;
        public int dodgeCount;
        public int hurtCount;
        public int VoiceLevel;
        public int stunCount;
        public int guardCooldown;
        public int fallCount;
        public int shadowCount;
        public int deathTicks;
        public int comboTargetId = -1;
        public int comboOwnerId = -1;
        public int spawnIndex = -1;
        public int cash;
        public int group;
        public int BreakInCooldown;
        public int DuplicateCount;
        public int hitTimer;
        public int p8We521WYPP = -1;
        public int LocalTime;
        public int CloneSourceId = -1;

        public bool isMirrored;
        public bool prevStatic;
        public bool prevBlocking;
        public bool targetLocked;
        public bool isControlled;
        public bool ShowSpawnEffect;

        public BodyState bodyState;
        public UnitDB.Order OrderState;
        public DeadWish deadWish;
        public FlowActionDB.ActRegion actRegion;

        public UnitInside UnitInstance = new UnitInside();
        public UnitDB.Data UnitData;
        public SkillDB.SkillData CurrentSkill;
        public HitData HitData;
        public readonly UnitDB.UsePart usePart = new UnitDB.UsePart();
        public readonly AttackForce attackForce = new AttackForce();
        public FrameData Frame;

        public IGameCharacter Character;
        public IGameEventHandler2 eventHandler;
        public IStaticMesh shadowMesh;
        public IGameEffect campTagEffect;
        public IGameEffect carryEffectInstance;
        public IGameEffect combatAura;
        public IGameEffect SkillEffect;
        public IGameEffect ActorEffect;
        public IGameEffect LockMarkerEffect;
        public readonly IGameEffect[] skillEffects = new IGameEffect[4];
        public readonly SkillEffectData[] skillEffectData = new SkillEffectData[4];
        public IGameEffect[] bodyEffects = new IGameEffect[0];
        public IGameEffect[] chiFightEffects = new IGameEffect[6];
        public readonly IGameEffect[] combatEffects = new IGameEffect[6];
        public readonly IGameEffect[] auraEffects = new IGameEffect[6];
        public IGameEffect[] selfBurnEffects = new IGameEffect[0];

        public LVALUE bodyAngle;
        public LVALUE HitTimer;
        public LVALUE invincibleTimer;
        public LVALUE respawnTimer;
        public readonly LVALUE[] cooldowns = new LVALUE[4];
        public HealthGauge life = new HealthGauge();
        public HealthGauge lifeView;
        public readonly HealthGauge Stamina = new HealthGauge();

        public readonly Move Movement = new Move();
        public readonly SightSensor Sight = new SightSensor();
        public readonly ActPlan ActivePlan = new ActPlan();
        public readonly ActPlan BackupPlan = new ActPlan();
        public BattleSign battleSign;
        public readonly HomePortArea HomePort = new HomePortArea();
        public readonly FacingState Facing = new FacingState();
        public ActorBody targetAgent;
        public ActorBody lastAttacker;
        public CharacterState Follower;
        public StageData.Platform Floor;
        public MarkOfBattleForm BattleMark;
        public readonly List<ActorBody> Stickers = new List<ActorBody>();
        public FightCounter damageLog;
        public readonly HitRegistry hitVictims = new HitRegistry();
        public readonly BuffSet buffs = new BuffSet();
        public readonly VoicePlayer soundPlayer = new VoicePlayer();

        public ActorBody()
        {
            this.Frame.maxHeight = 1f;
            this.Frame.maxBodyHeight = 1f;
            this.HitTimer.Init(1f);
            this.BattleMark.Leave();
        }

        public float Size
        {
            get { return this.bodySize * this.scale; }
        }

        /// <summary>
        /// Divides the pose delays: the body's own time scale.
        /// </summary>
        public float actionSpeedScale
        {
            get { return this.timeScale; }
        }

        public float MoveSpeed
        {
            get { return this.moveSpeed; }
        }

        public BodyState CurrentBodyState
        {
            get { return this.bodyState; }
        }

        public bool IsFlipped
        {
            get { return this.isMirrored; }
        }

        public bool facingRight
        {
            get { return !this.isMirrored; }
        }

        /// <summary>
        /// A skill with lockTarget locks its target until the skill ends.
        /// </summary>
        public bool IsLockingTarget
        {
            get { return this.targetLocked; }
            set { this.targetLocked = value; }
        }

        public int LockedTargetId
        {
            get { return this.lastTargetId; }
            set { this.lastTargetId = value; }
        }

        public int SkillFrame
        {
            get { return this.actFrame; }
        }

        public int comboCount
        {
            get { return this.comboHits; }
        }

        public int SpawnTaskIndex
        {
            get { return this.spawnIndex; }
            set { this.spawnIndex = value; }
        }

        public int SideGroup
        {
            get { return this.group; }
        }

        public bool IsAirborne
        {
            get { return this.Position.Z > (this.Floor == null ? 0f : this.Floor.baseHeight) + 0.01f; }
        }

        public AuraEffects AuraRings
        {
            get { return this.buffs.Aura; }
        }

        public HitRegistry comboState
        {
            get { return this.hitVictims; }
        }

        public BodyStatus Posture
        {
            get { return new BodyStatus(this); }
        }

        public BodyStatus Status
        {
            get { return new BodyStatus(this); }
        }

        /// <summary>
        /// The frame step: advances the body's timers and plays the current skill's frames with
        /// their delays, the character following frame by frame; at the act's end the skill loops
        /// (stand, move), holds (death, a fall) or hands over to the body state's skill.
        /// </summary>
        public void AdvanceAction(int ms)
        {
            this.LocalTime += ms;
            this.hitTimer += ms;
            this.bodyAngle.Update(ms);
            this.HitTimer.Update(ms);
            this.HitTimer.Return();
            this.invincibleTimer.Update(ms);
            for (int index = 0; index < this.cooldowns.Length; index++)
            {
                this.cooldowns[index].Update(ms);
            }
            this.buffs.Aura.UpdateEffects(ms, this.Position);
            if (this.selfBlowTicks > 0 && --this.selfBlowTicks == 0)
            {
                this.SetBodyState(BodyState.SelfBlow, true);
            }
            if (this.haltTicks > 0)
            {
                this.haltTicks--;
                return;
            }
            this.frameTick += ms;
            while (this.frameTick >= this.frameDelay)
            {
                this.frameTick -= this.frameDelay;
                if (this.lostControlTicks > 0)
                {
                    this.lostControlTicks--;
                }
                if (this.actFrame + 1 < HurricaneDB.actLists.Length(this.actId))
                {
                    this.actFrame++;
                }
                else if (!this.EndSkill())
                {
                    break;
                }
                if (this.Character != null)
                {
                    this.Character.ChangeToFrame(this.actFrame);
                }
                this.UpdateFrameData();
                this.RefreshAction();
            }
            if (this.Character != null)
            {
                this.Character.SetState(ref this.Position, this.GetFacing() + (this.isMirrored ? -this.bodyAngle.Current() : this.bodyAngle.Current()), this.Size);
            }
        }

        /// <summary>
        /// The act is over: true when the same skill goes on from its first frame, false when
        /// the body holds its last frame or a new skill has started.
        /// </summary>
        private bool EndSkill()
        {
            SkillClass type = this.CurrentSkill.type;
            if (type == SkillClass.None || type == SkillClass.Move)
            {
                this.actFrame = 0;
                return true;
            }
            this.frameTick = 0;
            this.IsLockingTarget = false;
            if (type == SkillClass.Die)
            {
                this.deathTicks += this.frameDelay;
                return false;
            }
            if (type == SkillClass.Hurt || type == SkillClass.LightHurt)
            {
                // The recovery move, or the body keeps its last frame (falling, dead).
                this.ApplyHurtReaction();
                return false;
            }
            this.comboState.Reset();
            this.ApplyBodyStateSkill();
            return false;
        }

        /// <summary>
        /// Applies the current frame: its face direction at key frames and its attack data.
        /// </summary>
        public void RefreshAction()
        {
            if (HurricaneDB.actLists.IsKeyFaceFrame(this.actId, this.actFrame))
            {
                this.BlendFaceDirection(this.bodyAngle.Current(), HurricaneDB.actLists.CurrentFaceDirect(this.actId, this.actFrame), this.frameDelay);
            }
            this.UpdateDamageBonus();
        }

        /// <summary>
        /// Starts a skill toward direction; a dash speed pushes the body along it (negative:
        /// backward).
        /// </summary>
        public void UseSkill(Skill skill, int frame, float direction, bool reverse = false, float dashSpeed = 0f, ComboSet.MotionTransferSet transfer = null, bool keepFrame = false)
        {
            this.PerformSkill(skill, frame, direction, transfer, reverse, keepFrame);
            if (dashSpeed != 0f)
            {
                Common.GetSpeed(ref this.Velocity, direction, 0f, dashSpeed, true, false);
            }
        }

        /// <summary>
        /// A right-hand variant without its own entry plays the left one reversed.
        /// </summary>
        private Skill ResolveSkill(Skill skill, ref bool reverse)
        {
            if (HurricaneDB.skills[(int)skill] != null)
            {
                return skill;
            }
            Skill left = skill switch
            {
                Skill.SideMoveR => Skill.SideMove,
                Skill.SideCrossR => Skill.SideCross,
                Skill.SideHurtR => Skill.SideHurt,
                Skill.AirSideHurtR => Skill.AirSideHurt,
                _ => skill,
            };
            if (left != skill)
            {
                reverse = !reverse;
            }
            return left;
        }

        private float GetSkillSpeed(Skill skill)
        {
            return this.UnitData.Speed(TopLevel);
        }

        private float GetSkillSpeedControl(Skill skill)
        {
            return this.UnitData.SpeedControl(TopLevel);
        }

        /// <summary>
        /// How much a skill threatens others: common 1, strong 2, super 3, else none.
        /// </summary>
        private float GetSkillThreat(Skill skill)
        {
            return HurricaneDB.skills[(int)skill].type switch
            {
                SkillClass.Common => 1f,
                SkillClass.Strong => 2f,
                SkillClass.Super => 3f,
                _ => 0f,
            };
        }

        private bool CanMirror()
        {
            return !this.UnitData.staticPos;
        }

        private bool ShouldMirror()
        {
            return this.isMirrored;
        }

        private bool IsTurnLocked()
        {
            return this.UnitData.staticPos || this.lostControlTicks > 0;
        }

        private bool CheckBusy()
        {
            return this.GetMoveState() != MoveStateData.Unlock;
        }

        private void BlendFaceDirection(float from, float to, int ms)
        {
            this.bodyAngle.SetCurrent(from);
            this.bodyAngle.SetTarget(to, ms, 0);
        }

        private void ResetSkillState()
        {
            this.actFrame = 0;
            this.frameTick = 0;
            this.lastHitId = -1;
            this.HitData = null;
            this.attackForce.isActive = false;
            this.IsLockingTarget = false;
            this.comboState.Reset();
        }

        private void ApplyFightProps()
        {
            this.Movement.aiming = this.UnitInstance.fightProp.AimDelay;
        }

        /// <summary>
        /// Brings the body in line with its unit: the character (or the effect standing for it)
        /// through the host, the effects it carries, its strong life and stamina.
        /// </summary>
        private void RefreshProps()
        {
            UnitInside.Resource resource = this.UnitInstance.resourceProp;
            if (this.Character == null && resource != null && !string.IsNullOrEmpty(resource.resourceName))
            {
                this.Character = this.eventHandler.CreateCharacter(false, HurricaneDB.actLists.acts.Length, resource.resourceName, false, this.UnitData.belongVersion > 1 ? 1 : 0);
            }
            if (this.Character == null && this.ActorEffect == null && resource != null && !string.IsNullOrEmpty(resource.effectName_Default))
            {
                this.ActorEffect = this.eventHandler.CreateEffect(resource.effectName_Default);
            }
            this.SkillEffect ??= this.eventHandler.CreateEffect(SkillEffectName);
            this.combatAura ??= this.eventHandler.CreateEffect(CombatAuraName);
            this.LockMarkerEffect ??= this.eventHandler.CreateEffect(LockMarkerName);
            this.chiFightEffects = this.CreateBodyEffects(this.UnitData.bodyPartEffects_ChiFight, this.chiFightEffects);
            this.selfBurnEffects = this.CreateBodyEffects(this.UnitData.bodyPartEffects_SelfBurn, this.selfBurnEffects);
            this.strongLife = this.UnitInstance.baseProp == null ? 0f : this.UnitInstance.baseProp.StrongLife;
            float stamina = this.Follower == null ? 100f : this.Follower.combatProp.maxStamina;
            this.Stamina.Init(0f, stamina, stamina);
            this.UpdateFrameData();
        }

        /// <summary>
        /// One effect per named body part, attached to the character; kept when already made.
        /// </summary>
        private IGameEffect[] CreateBodyEffects(string[] names, IGameEffect[] effects)
        {
            if (names == null || this.Character == null || effects.Length == names.Length && (names.Length == 0 || effects[0] != null))
            {
                return effects;
            }
            effects = new IGameEffect[names.Length];
            for (int index = 0; index < names.Length; index++)
            {
                effects[index] = this.eventHandler.CreateEffect(names[index]);
                effects[index].AttachTo(this.Character, null);
                effects[index].Deactivate();
            }
            return effects;
        }

        private void ScheduleSelfBlow(int ticks)
        {
            this.selfBlowTicks = ticks;
        }

        private void SetPlatform(StageData.Platform platform)
        {
            this.Floor = platform;
        }

        private void SetScale(float value)
        {
            this.scale = value;
        }

        private float GetDefaultHeight()
        {
            return this.UnitData.Height(TopLevel) * this.Size;
        }

        /// <summary>
        /// Body parts exist only on a character model.
        /// </summary>
        private bool HasBodyPart(int part, int limit)
        {
            return this.Character != null && part >= 0;
        }

        /// <summary>
        /// The current skill's hit data; false when it has none.
        /// </summary>
        private bool TryGetHitData(ref HitData data)
        {
            data = this.CurrentSkill == null ? null : this.CurrentSkill.hitData;
            return data != null;
        }

        public void SetSpecialMaterial(SpecialMaterialType type, float factor)
        {
            if (this.Character != null)
            {
                this.Character.AddSpecialMaterial(0, type, true);
                this.Character.SetSpecialMaterialFactor(factor);
            }
        }

        public void FlashMaterial(SpecialMaterialType type, float factor)
        {
            this.SetSpecialMaterial(type, factor);
        }

        /// <summary>
        /// Voice.Max means no voice.
        /// </summary>
        public void PlayVoice(Voice voice)
        {
            if (voice != Voice.Max && this.UnitInstance.baseProp != null)
            {
                this.soundPlayer.Play(this.UnitInstance.baseProp.voiceType, voice.ToString());
            }
        }

        /// <summary>
        /// A special voice by index; false for none (negative).
        /// </summary>
        private bool PlaySpecialVoice(int index)
        {
            if (index < 0 || this.UnitInstance.baseProp == null)
            {
                return false;
            }
            this.soundPlayer.Play(this.UnitInstance.baseProp.voiceType, index.ToString());
            return true;
        }

        /// <summary>
        /// Sets the body state; updateJoin also re-checks whether the unit may join the battle
        /// form.
        /// </summary>
        public void SetBodyState(BodyState state, bool updateJoin = true)
        {
            this.bodyState = state;
            if (updateJoin && this.UnitData != null)
            {
                this.UpdateJoinState();
            }
        }

        public void uBreRIDDWbi(BodyState state, bool updateJoin = true)
        {
            this.SetBodyState(state, updateJoin);
        }

        /// <summary>
        /// Sets the body state, control coming back after ms.
        /// </summary>
        public void ChangeState(BodyState state, int ms)
        {
            this.SetBodyState(state, true);
            this.recoverTimer = ms;
        }

        public float GetFacing()
        {
            return this.Facing.currentDirect;
        }

        public float GetDirection()
        {
            return this.GetFacing();
        }

        public void SetFaceDirection(float direction)
        {
            this.Facing.currentDirect = direction;
        }

        public void SetFacing(float direction)
        {
            this.SetFaceDirection(direction);
        }

        public float GetTargetDirection()
        {
            return this.targetDirection;
        }

        public void SetTargetDirection(float direction)
        {
            this.targetDirection = direction;
        }

        /// <summary>
        /// Standing and moving skills leave the body free to act; otherwise it is in the air or
        /// busy.
        /// </summary>
        public MoveStateData GetMoveState()
        {
            if (this.CurrentSkill != null && (this.CurrentSkill.type == SkillClass.None || this.CurrentSkill.type == SkillClass.Move))
            {
                return MoveStateData.Unlock;
            }
            return this.IsAirborne ? MoveStateData.InAir : MoveStateData.None;
        }

        private bool IsInMoveState(MoveStateData state)
        {
            return this.GetMoveState() == state;
        }

        /// <summary>
        /// Unlock: an attack on its last frame may be followed; LostConscious: stunned.
        /// </summary>
        public bool HasFightState(FightState state)
        {
            switch (state)
            {
                case FightState.Unlock:
                    return this.CurrentSkill != null && this.CurrentSkill.type >= SkillClass.Common && this.CurrentSkill.type <= SkillClass.Technical && this.actFrame + 1 >= HurricaneDB.actLists.Length(this.actId);
                case FightState.LostConscious:
                    return this.bodyState == BodyState.Stun || this.bodyState == BodyState.BadlyStun;
                default:
                    return false;
            }
        }

        public bool IsInFightState(FightState state)
        {
            return this.HasFightState(state);
        }

        private bool HasBattleSign()
        {
            return this.battleSign != null && this.battleSign.Data != null;
        }

        private bool ShouldDodge()
        {
            return this.OrderState == UnitDB.Order.Dodge;
        }

        /// <summary>
        /// The action has hit something at least ms ago.
        /// </summary>
        private bool HasTouched(int ms)
        {
            return this.HasHit() && this.hitTimer >= ms;
        }

        private bool HasHit()
        {
            return this.hitVictims[this.ID];
        }

        public float GetRadius()
        {
            UnitInside.Resource resource = this.UnitInstance.resourceProp;
            return resource != null && resource.radius > 0f ? resource.radius * this.scale : this.UnitData.Radius(TopLevel) * this.Size;
        }

        /// <summary>
        /// A tenth of the guard level.
        /// </summary>
        private float GetGuardRate()
        {
            return this.UnitInstance.fightProp == null ? 0f : this.UnitInstance.fightProp.level_Guard * 0.1f;
        }

        public HealthGauge GetHealth()
        {
            return this.life;
        }

        public HealthGauge GetHitArea()
        {
            return this.life;
        }

        /// <summary>
        /// Takes over another body's life.
        /// </summary>
        public void CopyLife(HealthGauge gauge)
        {
            this.life.Init(gauge.Min, gauge.Max, gauge.Current);
        }

        public UnitDB.Order GetOrder()
        {
            return this.OrderState;
        }

        public void SetOrder(UnitDB.Order order)
        {
            this.OrderState = order;
        }

        /// <summary>
        /// Alive: still worth remembering as a target.
        /// </summary>
        public bool IsLiving()
        {
            return !this.life.IsEmpty;
        }

        /// <summary>
        /// Has a target to break in on.
        /// </summary>
        private bool HasTarget()
        {
            return this.targetAgent != null;
        }

        /// <summary>
        /// The target's edge is within the unit's active range.
        /// </summary>
        private bool IsTargetInActiveRange()
        {
            return this.Movement.targetDistXY - this.Movement.targetRadius <= this.Movement.activeRange;
        }

        /// <summary>
        /// Hurt since the last hurt attack.
        /// </summary>
        private bool WasHurt()
        {
            return this.hurtCount > 0;
        }

        /// <summary>
        /// The strong life left: at zero the unit answers with its hurt attack.
        /// </summary>
        public int GetStrongLife()
        {
            return (int)this.strongLife;
        }

        private void ClearHurtCount()
        {
            this.hurtCount = 0;
        }

        private void RestoreStrongLife()
        {
            this.strongLife = this.UnitInstance.baseProp == null ? 0f : this.UnitInstance.baseProp.StrongLife;
        }

        private void CountGuard()
        {
            this.damageLog.Guard();
        }

        /// <summary>
        /// Held by a hit stop of more than ticks frames.
        /// </summary>
        private bool IsHaltedLongerThan(int ticks)
        {
            return this.haltTicks > ticks;
        }

        /// <summary>
        /// Whether a blow can move the body at all.
        /// </summary>
        private bool CanBePushed(float flyAccel)
        {
            return !this.UnitData.staticPos;
        }

        public bool IsSuperArmor()
        {
            return this.bodyState == BodyState.KingKong || this.bodyState == BodyState.Rage;
        }

        /// <summary>
        /// Takes control away for ms (added to what is left when add is set).
        /// </summary>
        public void Stun(int ms, bool add = false)
        {
            this.recoverTimer = add ? this.recoverTimer + ms : ms;
        }

        private void StunFor(int ms)
        {
            this.Stun(ms);
        }

        /// <summary>
        /// Sets (or adds to) the upward speed.
        /// </summary>
        public void Launch(float speedZ, bool set)
        {
            this.Velocity.Z = set ? speedZ : this.Velocity.Z + speedZ;
        }

        public bool IsGrounded()
        {
            return !this.IsAirborne;
        }

        public BodyState GetDefaultState()
        {
            return this.UnitInstance.fightProp == null ? BodyState.Normal : this.UnitInstance.fightProp.defaultBodyState;
        }

        /// <summary>
        /// Where missiles aim: half the body's height above its feet.
        /// </summary>
        public Vector3 GetLockOnPosition()
        {
            return this.Position + new Vector3(0f, 0f, 0.5f * this.Frame.maxBodyHeight);
        }

        /// <summary>
        /// The height the current attacking frame strikes at.
        /// </summary>
        private float GetAttackHeight()
        {
            return this.Position.Z + this.attackForce.forceHeight;
        }

        /// <summary>
        /// The push this attacker's hit gives a body of the type at victimPosition: the bump's
        /// speed (plus extra) away from the attacker and its upward speed.
        /// </summary>
        private void ComputeBumpPush(ref Vector3 push, Vector3 victimPosition, int extra, HurricanePhysics.BodyType bodyType)
        {
            HurricanePhysics.BumpProp bump = null;
            float speedXY = extra;
            float speedZ = 0f;
            if (this.HitData != null && this.HitData.GetBumpProp(bodyType, ref bump))
            {
                speedXY += bump.speedXY;
                speedZ = bump.speedZ;
            }
            Common.GetSpeed(ref push, FastFunctions.FastAtan2(victimPosition.Y - this.Position.Y, victimPosition.X - this.Position.X), speedZ, speedXY);
        }

        /// <summary>
        /// Pushes a body of the type at victimPosition with this attacker's bump, turning it to
        /// face the attacker; false when the hit has no bump for the type.
        /// </summary>
        private bool BumpVictim(ref float direction, ref Vector3 velocity, Vector3 victimPosition, bool airborne, float radius, float gravity, HurricanePhysics.BodyType bodyType)
        {
            HurricanePhysics.BumpProp bump = null;
            if (this.HitData == null || !this.HitData.GetBumpProp(bodyType, ref bump))
            {
                return false;
            }
            float away = FastFunctions.FastAtan2(victimPosition.Y - this.Position.Y, victimPosition.X - this.Position.X);
            Common.GetSpeed(ref velocity, away, bump.speedZ, bump.speedXY, true, airborne || bump.liftFromGround);
            direction = away + MathHelper.Pi;
            return true;
        }
    }
}
