/*
 * Holds the serializable setup of one spawnable unit variant, grouped into optional property
 * blocks for base stats, visuals, fight AI, side, position, kick-off and boost states, plus a
 * weighted spawn chance. After loading, Init(stageData) turns names into indices in the AI, move,
 * battle sign, sensor, missile and platform registries, and fills defaults from
 * ActorBody.UnitDatabase. InitForLevel(playerCount) then scales life, damage, cash, score rate,
 * aim delay and spawn weight for the number of players. UnitPropCube keeps an array of variants
 * and picks one by weighted random through each variant's Chance, and each pick shifts that
 * variant's weight. InitAsPlayer and InitAsChest build blocks in code instead of loading them.
 */
using System;
using Microsoft.Xna.Framework;

using Engine.Base;

using CombatAi;

using com.talrerex.HurricaneXOL.GameLogic.AI;
using static com.talrerex.HurricaneXOL.GameLogic.AI.ActPlan;
using static com.talrerex.HurricaneXOL.GameLogic.AI.Move;
using UnderlingCalls;
using MissileFlight;

using com.talrerex.HurricaneXOL.GameLogic.AI.Activate;

namespace com.talrerex.HurricaneXOL.GameLogic
{
    [Serializable]
    public class UnitInside
    {
        [Serializable]
        public class BaseProp
        {
            public UnitDB.Type type;
            public HurricanePhysics.BodyType bodyType;
            public UnitDefine.Material meterialType;
            public UnitDefine.Voicer voiceType;
            public HurricanePhysics.FootStepType footStepType;

            public bool vsMode_ReviveAsKillerCamp;

            public bool noCircleMove;
            public bool giveWallCrash;
            public Vector3 rectShape;

            public int moveUpdateDelayLimit;

            public int rank;

            public float maxLife;
            public float strongLife;
            public float strongLifeRecoverPerSec;

            public float MaxLife { get; set; }
            public float StrongLife { get; set; }
            public float StrongLifeRecoverPerSec { get; set; }

            public int strongLifeRecoverDelay_KeepUnhurt;

            public float bleedingPerSec;

            public int tickSelfBlow;

            public float damageRate;

            public float DamageRate { get; set; }

            public float globalThreatRate;

            public int cash;

            public int Cash { get; set; }
            public int addTime;

            public int chanceGetItem;
            public SupplyDB.SupplyType typeGetItem;

            public float bonusScore_Killed;

            public float rateGetEnergy;
            public float rateGetScore;
            /// <summary>
            /// Marked NonSerialized, so it starts null after deserialization, and the first
            /// InitForLevel call captures the serialized rateGetScore here before any scaling.
            /// </summary>
            [NonSerialized]
            private float? rateGetScore_Loaded;
            public float rateGetFreeze;

            public bool disablePhantom;
            public bool leaveBody;
            public bool leaveBody_Static;
            public bool isCanBeLiftFromGround;
            public bool wakeUpInAir;

            public bool ignoreAutoAim;

            public bool ignoreHotLifeShow;
            public bool ignoreCombo;

            /// <summary>
            /// Increments added once per player beyond the first in InitForLevel; a player count of
            /// 0 or 1 adds nothing.
            /// </summary>
            public float extraMaxLife_MultiplyByPlayerNumber;
            public float extraStrongLife_MultiplyByPlayerNumber;
            public float extraStrongLifeRecoverPerSec_MultiplyByPlayerNumber;

            public float extraDamageRate_MultiplyByPlayerNumber;
            public int extraCash_MultiplyByPlayerNumber;

            /// <summary>
            /// Picks a voice from the unit type only when voiceType is still Voicer.Max and
            /// meterialType is Material.Null; any other combination keeps the loaded voice, and
            /// types not listed get MaleDefault.
            /// </summary>
            public void Init()
            {
                if(voiceType == UnitDefine.Voicer.Max && meterialType == UnitDefine.Material.Null)
                {
                    if(type == UnitDB.Type.Hero)
                    {
                        this.voiceType = UnitDefine.Voicer.Hero;
                    }
                    else if(type == UnitDB.Type.FatGuy)
                    {
                        this.voiceType = UnitDefine.Voicer.MaleFool;
                    }
                    else if(type == UnitDB.Type.Elder)
                    {
                        this.voiceType = UnitDefine.Voicer.MaleElder;
                    }
                    else if(type == UnitDB.Type.KickMan)
                    {
                        this.voiceType = UnitDefine.Voicer.MaleCreepy;
                    }
                    else if(type == UnitDB.Type.BombMan)
                    {
                        this.voiceType = UnitDefine.Voicer.MaleTricky;
                    }
                    else if(type == UnitDB.Type.BladeMan)
                    {
                        this.voiceType = UnitDefine.Voicer.MaleCool;
                    }
                    else if(type == UnitDB.Type.Prisoner)
                    {
                        this.voiceType = UnitDefine.Voicer.MaleMighty;
                    }
                    else if(type == UnitDB.Type.DartGirl)
                    {
                        this.voiceType = UnitDefine.Voicer.FemaleDefault;
                    }
                    else if(type == UnitDB.Type.Assassin)
                    {
                        this.voiceType = UnitDefine.Voicer.FemaleDefault;
                    }
                    else if(type == UnitDB.Type.SwordGirl)
                    {
                        this.voiceType = UnitDefine.Voicer.FemaleNaughty;
                    }
                    else
                    {
                        this.voiceType = UnitDefine.Voicer.MaleDefault;
                    }
                } 
            }
            /// <summary>
            /// f counts players beyond the first. For example, playerCount 3 gives f = 2, so
            /// maxLife 100 with an extra of 25 gives MaxLife 150; playerCount 0 or 1 gives f = 0
            /// and copies the base values unchanged.
            /// </summary>
            public void InitForLevel(int playerCount)
            {
                float f = 0;
                if(playerCount > 1)
                {
                    f = (float)(playerCount - 1);
                }
                this.MaxLife = this.maxLife + f * this.extraMaxLife_MultiplyByPlayerNumber;
                this.StrongLife = this.strongLife + f * this.extraStrongLife_MultiplyByPlayerNumber;
                this.StrongLifeRecoverPerSec = this.strongLifeRecoverPerSec + f * this.extraStrongLifeRecoverPerSec_MultiplyByPlayerNumber;
                this.DamageRate = this.damageRate + f * this.extraDamageRate_MultiplyByPlayerNumber;
                this.Cash = this.cash + (int)(f * this.extraCash_MultiplyByPlayerNumber);

                if(this.rateGetScore_Loaded == null)
                {
                    this.rateGetScore_Loaded = this.rateGetScore;
                }
                this.rateGetScore = this.rateGetScore_Loaded.Value;

                // The guard skips score scaling when the scaled life is zero or negative, which
                // would otherwise divide by zero or flip the sign of the rate.
                if(this.MaxLife > 0)
                {
                    // Score rate is scaled by base life over scaled life, so the total score from
                    // killing a tougher multiplayer unit stays roughly as for one player. Example:
                    // maxLife 100 scaled to 150 turns rateGetScore 1.2 into 0.8. The stored field
                    // is first restored to its loaded value, so each call to InitForLevel scales
                    // from that value rather than compounding.
                    this.rateGetScore *= (float)this.maxLife / this.MaxLife;
                }
            }
        }

        [Serializable]
        public class Resource
        {
            public string resourceName;

            public string resourceName_BlueCamp;
            public string resourceName_RedCamp;

            public float size;

            public string effectName_Default;

            public string effectName_OnHurt;

            public string effectName_OnHurt_Damaged;

            public string effectName_OnDestroy;

            public string effectName_OnReleaseAmbush;

            public float radius;
            public float height;

            public Resource()
            {
                this.resourceName = "";
                this.size = 1.0f;

                radius = -1;
                height = -1;
            }
            /// <summary>
            /// A null unitData leaves every field as loaded. Only a negative radius or height is
            /// replaced, by unitData.Radius(99999) or Height(99999) times size (size 2 doubles it),
            /// so a loaded 0 stays 0; destroy and ambush effect names are taken from the database
            /// only when empty.
            /// </summary>
            public void Init(UnitDB.Data unitData)
            {
                if (unitData == null)
                {
                    return;
                }

                if (this.radius < 0)
                {
                    this.radius = unitData.Radius(99999) * this.size;
                }
                if(this.height < 0)
                {
                    this.height = unitData.Height(99999) * this.size;
                }
                if(String.IsNullOrEmpty(effectName_OnDestroy))
                {
                    effectName_OnDestroy = unitData.effectName_Destroy;
                }
                if(String.IsNullOrEmpty(effectName_OnReleaseAmbush))
                {
                    effectName_OnReleaseAmbush = unitData.ambush_EffectName;
                }
            }
        }

        [Serializable]
        public class FightProp
        {
            public int level;

            public int baseDifficutyLevel;

            //behavior of fight
            public int aimDelay;//攻击前的延时
            public int AimDelay { get; set; }

            public float aimDelayPara_MultipyByPlayerNumber;

            public int stunLine;
            public BodyState defaultBodyState;
            public UnitDefine.AIAttackStyle attackStyle;
            public float cautionRange;

            public int coolDown_HurtAttack;
            public int guardLevelCoolDownTime;

            public int level_Guard;//防备等级
            public int level_BlindGuard;
            public int level_StrongHold;
            public int level_Shadow;
            public int level_Clone;
            public int level_Rest;
            public int level_BattleSign;
            public int level_BraveAttack;
            public int level_Leadership;

            /// <summary>
            /// Filled through the ref argument of BattleSigns.Registry.GetDataIndex, so that call
            /// decides what ends up here.
            /// </summary>
            public int index_BattleSign;

            public int index_MoveStyle;
            public int index_CampMoveStyle;
            public int index_Attack;
            public int index_InBaseAttack;
            public int index_GuardAttack;
            public int index_HurtAttack;
            public int index_BraveAttack;
            public int index_ShadowAttack;
            public int index_UnderlingCube;
            public int index_HurtLaunchWeapon;

            public string flowActionCubeName_Attack;
            public string flowActionCubeName_InBaseAttack;
            public string flowActionCubeName_GuardAttack;
            public string flowActionCubeName_HurtAttack;
            public string flowActionCubeName_BraveAttack;
            public string flowActionCubeName_ShadowAttack;

            public string moveStyleName;
            public string moveStyleName_Camp;

            public string battleSignName;
            public string underlingCubeName;
            public string hurtLaunchWeapon;

            public void NameToIndex()
            {
                // Names left null keep whatever index was already stored.
                if (this.flowActionCubeName_Attack != null)
                {
                    this.index_Attack = AI.ActPlan.DB.GetCubeIndex(this.flowActionCubeName_Attack);
                }

                if (this.flowActionCubeName_InBaseAttack != null)
                {
                    this.index_InBaseAttack = AI.ActPlan.DB.GetCubeIndex(this.flowActionCubeName_InBaseAttack);
                }

                if (this.flowActionCubeName_GuardAttack != null)
                {
                    this.index_GuardAttack = AI.ActPlan.DB.GetCubeIndex(this.flowActionCubeName_GuardAttack);
                }

                if (this.flowActionCubeName_HurtAttack != null)
                {
                    this.index_HurtAttack = AI.ActPlan.DB.GetCubeIndex(this.flowActionCubeName_HurtAttack);
                }

                if (this.flowActionCubeName_BraveAttack != null)
                {
                    this.index_BraveAttack = AI.ActPlan.DB.GetCubeIndex(this.flowActionCubeName_BraveAttack);
                }

                if (this.flowActionCubeName_ShadowAttack != null)
                {
                    this.index_ShadowAttack = AI.ActPlan.DB.GetCubeIndex(this.flowActionCubeName_ShadowAttack);
                }

                if (this.moveStyleName != null)
                {
                    this.index_MoveStyle = AI.Move.DB.GetIndex(this.moveStyleName);
                }

                // Unlike the other names, a missing camp move style is not left alone: it falls
                // back to the index of the AttackForce move style.
                if (this.moveStyleName_Camp != null)
                {
                    this.index_CampMoveStyle = AI.Move.DB.GetIndex(this.moveStyleName_Camp);
                }
                else
                {
                    this.index_CampMoveStyle = AI.Move.DB.GetIndex(AI.Move.Style.strAttackForce);
                }

                if (this.battleSignName != null)
                {
                    BattleSigns.Registry.GetDataIndex(this.battleSignName, ref this.index_BattleSign);
                }

                if (this.underlingCubeName != null)
                {
                    this.index_UnderlingCube = SightSensor.Registry.GetIndex(this.underlingCubeName);
                }

                if (this.hurtLaunchWeapon != null)
                {
                    this.index_HurtLaunchWeapon = MissileInstance.Registry.GetIndex(this.hurtLaunchWeapon);
                }
            }

            /// <summary>
            /// With zero or one player AimDelay equals aimDelay; with more,
            /// Protocols.Common.PowerInt combines aimDelay, the parameter and the player count, and
            /// its result is truncated to int.
            /// </summary>
            public void InitForLevel(int playerCount)
            {
                this.AimDelay = this.aimDelay;

                if(playerCount > 1)
                {
                    this.AimDelay = (int)(Protocols.Common.PowerInt(this.aimDelay, this.aimDelayPara_MultipyByPlayerNumber, playerCount));
                }
            }
        }

        [Serializable]
        public class SideProp
        {
            public int group;

            public int[] threatToSide;

            public SideProp()
            {
                this.group = 0;
            }
        }

        [Serializable]
        public class VsModeProp
        {
            public bool dieRevive;
            public bool dieBetray;
            public int defaultCamp;

            public VsModeProp()
            {
                this.dieRevive = false;
                this.dieBetray = false;

                this.defaultCamp = 3;
            }
        }
        [Serializable]
        public class PositionProp
        {
            public Vector3 campPos;
            public float radius;
            public string name_OnPlatform;
            public StageData.Platform onPlatform;
            public bool isStaticPosition;
            public bool isStaticDirection;
            public bool isStaticXYPosition;

            public PositionProp()
            {
                this.radius = 1.0f;
                this.isStaticPosition = false;
                this.isStaticDirection = false;

                this.isStaticXYPosition = false;
            }

            /// <summary>
            /// Clears onPlatform first, so a null stageData leaves it null instead of keeping a
            /// platform from an earlier stage. A missing name, or one GetPlatformIndex reports as
            /// negative, falls back to platform 0, so stageData.platforms needs at least one entry.
            /// </summary>
            public void NameToIndex(StageData stageData)
            {
                this.onPlatform = null;

                if (stageData == null)
                {
                    return;
                }


                int index = 0;
                if (this.name_OnPlatform != null)
                {
                    index = stageData.GetPlatformIndex(this.name_OnPlatform);
                }
                if (index < 0)
                {
                    index = 0;
                }
                this.onPlatform = stageData.platforms[index];
            }
        }

        [Serializable]
        public class KickOffProp
        {
            /// <summary>
            /// 跳起前摇的技能。
            /// </summary>
            public Skill skill_KickOff;

            public float speedXY_KickOff;
            public float speedZ_KickOff;

            public string flowActionName_KickOff;
            public int flowActionIndex_KickOff;

            public int enterProtectTime;

            /// <summary>
            /// flowActionIndex_KickOff of -1 marks that no flow action is set; NameToIndex
            /// overwrites it only when a name is given.
            /// </summary>
            public KickOffProp()
            {
                this.skill_KickOff = Skill.JumpReady;

                this.speedXY_KickOff = 6.0f;
                this.speedZ_KickOff = 9.0f;

                this.flowActionIndex_KickOff = -1;

                this.enterProtectTime = 1000;
            }

            /// <summary>
            /// Uses ActPlan.DB.GetItemIndex, not GetCubeIndex as FightProp does, so kick-off names
            /// refer to single flow items rather than cubes.
            /// </summary>
            public void NameToIndex()
            {
                if(this.flowActionName_KickOff != null)
                {
                    this.flowActionIndex_KickOff = AI.ActPlan.DB.GetItemIndex(this.flowActionName_KickOff);
                }
            }
        }
        [Serializable]
        public class LifeShow
        {
            public Vector3 color;
            public string portraitName;

            public LifeShow()
            {
            }
        }
        [Serializable]
        public class KeepInCameraSight
        {
            public bool on;
            public KeepInCameraSight()
            {

            }
        }
        [Serializable]
        public class CampTag
        {
            public bool on;

            public string defaultResoureName;

            public CampTag()
            {

            }
        }
        [Serializable]
        public class BoostFightProp
        {
            //bind battle fight data
            public UnitInside.FightProp fightProp;

            [Serializable]
            public class StateContainer
            {
                public float value_Start;
                public float valueLimit_Min;
                public float valueLimit_Max;
                public float changePerMS;
                public float changeByDamageTaken;
                public float changeByDamageGiven;

                public KickOffProp kickOffProp;

                /// <summary>
                /// Defaults give a value that starts at 0 within 0 to 100 and changes neither over
                /// time nor with damage given or taken.
                /// </summary>
                public StateContainer()
                {
                    this.value_Start = 0;
                    this.valueLimit_Min = 0;
                    this.valueLimit_Max = 100;
                    this.changePerMS = 0;
                    this.changeByDamageGiven = 0;
                    this.changeByDamageTaken = 0;
                }
            }
            public StateContainer startProp;
            public StateContainer endProp;

            public void NameToIndex()
            {
                if (this.startProp != null && this.startProp.kickOffProp != null)
                {
                    this.startProp.kickOffProp.NameToIndex();
                }
                if (this.endProp != null && this.endProp.kickOffProp != null)
                {
                    this.endProp.kickOffProp.NameToIndex();
                }

            }

            public BoostFightProp()
            {

            }
        }

        /// <summary>
        /// Defaults to -1 in the constructor.
        /// </summary>
        public int specialId;

        public BaseProp baseProp;
        public Resource resourceProp;
        public FightProp fightProp;
        public BoostFightProp boostFightProp;
        public VsModeProp vsModeProp;
        public SideProp sideProp;
        public PositionProp posProp;
        public KickOffProp kickOffProp;
        public LifeShow lifeShow;

        public KeepInCameraSight keepInCameraSight;
        public CampTag campTag;

        public HurricanePhysics.FlameProp carryFlameProp;

        /// <summary>
        /// chance is the loaded weight. chance_Current is the live weight that ChooseId reads
        /// through Chance: InitForLevel sets it from chance plus chance_AddByExtraPlayerNum per
        /// extra player, and each pick moves it by chance_ChangeByEveryActivation, never below 0.
        /// </summary>
        public int chance;
        public int chance_AddByExtraPlayerNum;
        public int chance_ChangeByEveryActivation;
        int chance_Current;

        /// <summary>
        /// Starts the live weight at 1, so the entry can be picked even before InitForLevel runs,
        /// and calls Release so each block is null until it is loaded or built by an InitAs method.
        /// </summary>
        public UnitInside()
        {
            this.specialId = -1;
            this.chance = 1;
            this.chance_Current = 1;

            this.chance_AddByExtraPlayerNum = 0;
            this.chance_ChangeByEveryActivation = 0;

            Release();
        }

        /// <summary>
        /// Nulls only the property blocks; specialId and all chance fields keep their values.
        /// </summary>
        public void Release()
        {
            this.baseProp = null;
            this.resourceProp = null;

            this.kickOffProp = null;
            this.fightProp = null;
            this.boostFightProp = null;

            this.sideProp = null;
            this.posProp = null;

            this.lifeShow = null;

            this.vsModeProp = null;

            this.keepInCameraSight = null;
            this.campTag = null;

            this.carryFlameProp = null;
        }

        /// <summary>
        /// Both the sideProp and the resourceProp defaults index ActorBody.UnitDatabase.datas by
        /// baseProp.type, so without a baseProp no side is created and resourceProp is not
        /// initialized. Block resolution is otherwise independent of order.
        /// </summary>
        public void Init(StageData stageData)
        {
            if(this.fightProp != null)
            {
                this.fightProp.NameToIndex();
            }

            if(this.baseProp != null)
            {
                this.baseProp.Init();
                // Only when no side was loaded: Block and Statue races go to group 0, and every
                // other race goes to group 2.
                if(this.sideProp == null)
                {
                    this.sideProp = new SideProp();

                    if(ActorBody.UnitDatabase.datas[(int)this.baseProp.type].race == UnitDB.Sort.Block || ActorBody.UnitDatabase.datas[(int)this.baseProp.type].race == UnitDB.Sort.Statue)
                    {
                        this.sideProp.group = 0;
                    }
                    else
                    {
                        this.sideProp.group = 2;
                    }
                }

                if(this.resourceProp != null)
                {
                    this.resourceProp.Init(ActorBody.UnitDatabase.datas[(int)this.baseProp.type]);
                }
            }

            if(this.kickOffProp != null)
            {
                this.kickOffProp.NameToIndex();
            }

            if(this.boostFightProp != null)
            {
                this.boostFightProp.NameToIndex();
            }
            if(this.posProp != null)
            {
                this.posProp.NameToIndex(stageData);
            }
        }

        /// <summary>
        /// Resets the live weight from chance on every call, so picks made during an earlier level
        /// do not carry over. Example: chance 2, add 3, playerCount 3 gives 2 + 2 * 3 = 8.
        /// </summary>
        public void InitForLevel(int playerCount)
        {
            this.chance_Current = this.chance;

            if(playerCount > 1)
            {
                this.chance_Current += (playerCount -1)* this.chance_AddByExtraPlayerNum;
            }
            
            if(this.baseProp != null)
            {
                baseProp.InitForLevel(playerCount);
            }
            if(this.fightProp != null)
            {
                fightProp.InitForLevel(playerCount);
            }
        }

        public int Chance
        {
            get
            {
                return this.chance_Current;
            }
        }

        /// <summary>
        /// Example: live weight 3 and change -2 give 1, and the next pick gives -1, clamped to 0,
        /// after which ChooseId passes over this entry. A positive change makes the entry likelier
        /// each time it is picked, with no upper limit.
        /// </summary>
        public void UpdateByActivate()
        {
            this.chance_Current += this.chance_ChangeByEveryActivation;
            if(this.chance_Current < 0)
            {
                this.chance_Current = 0;
            }
        }

        /// <summary>
        /// Builds fresh base, resource, side and fight blocks for a player unit from the database
        /// entry of unitType. It writes the scaled properties (MaxLife, DamageRate, StrongLife,
        /// StrongLifeRecoverPerSec) directly and leaves the lowercase fields that
        /// BaseProp.InitForLevel reads at their defaults.
        /// </summary>
        public void InitAsPlayer(float maxLife, int difficutyLevel, string resourceFile, UnitDB.Type unitType)
        {
            int index = (int)unitType;
            UnitDB.Data data = ActorBody.UnitDatabase.datas[index];

            this.baseProp = new BaseProp();

            this.baseProp.type = data.type;
            this.baseProp.voiceType = data.defaultVoicer;
            this.baseProp.footStepType = HurricanePhysics.FootStepType.Player;

            this.baseProp.chanceGetItem = 0;

            this.baseProp.DamageRate = 1.0f;

            this.baseProp.rank = 1;

            this.baseProp.MaxLife = maxLife;

            this.baseProp.bodyType = HurricanePhysics.BodyType.Default;

            // Difficulty 0 gives 250 strong life recovering 10 per second with no delay.
            // Difficulty 1 and every other value share 120 life recovering 250 / 40 = 6.25 per
            // second, and only values other than 0 and 1 add the 1000 unhurt delay.
            if (difficutyLevel == 0)
            {
                this.baseProp.StrongLife = 250;
                this.baseProp.StrongLifeRecoverPerSec = 10.0f;
                this.baseProp.strongLifeRecoverDelay_KeepUnhurt = 00;
            }
            else if (difficutyLevel == 1)
            {
                this.baseProp.StrongLife = 120;
                this.baseProp.StrongLifeRecoverPerSec = 250.0f / 40.0f;
                this.baseProp.strongLifeRecoverDelay_KeepUnhurt = 0;
            }
            else
            {
                this.baseProp.StrongLife = 120;
                this.baseProp.StrongLifeRecoverPerSec = 250.0f / 40.0f;
                this.baseProp.strongLifeRecoverDelay_KeepUnhurt = 1000;
            }

            this.resourceProp = new Resource();
            // A custom resourceFile is used only for the Hero type at size 1; a null or empty
            // name, or any other type, uses the database default file and scale.
            if (resourceFile == null || resourceFile == "")
            {
                this.resourceProp.resourceName = data.defaultResourceFile;
                this.resourceProp.size = data.defaultResourceScale;
            }
            else
            {
                if (data.type == UnitDB.Type.Hero)
                {
                    this.resourceProp.resourceName = resourceFile;
                    this.resourceProp.size = 1.0f;
                }
                else
                {
                    this.resourceProp.resourceName = data.defaultResourceFile;
                    this.resourceProp.size = data.defaultResourceScale;
                }
            }

            this.sideProp = new SideProp();
            this.sideProp.group = 1;

            this.fightProp = new UnitInside.FightProp();
            this.fightProp.defaultBodyState = BodyState.Normal;

            this.fightProp.level_Guard = 3;
            this.fightProp.level_BlindGuard = 1;
        }

        /// <summary>
        /// Builds a fixed pot unit with 10 life and 1000 cash in side group 0, setting the scaled
        /// properties directly; fight, position and other blocks are left as they were.
        /// </summary>
        public void InitAsChest()
        {
            this.baseProp = new UnitInside.BaseProp();

            this.baseProp.chanceGetItem = 0;

            this.baseProp.type = UnitDB.Type.Pot;

            this.baseProp.MaxLife = 10.0f;
            this.baseProp.Cash = 1000;

            this.resourceProp = new UnitInside.Resource();
            this.resourceProp.resourceName = "drumBoxE";
            this.resourceProp.size = 1.0f;

            this.sideProp = new UnitInside.SideProp();

            this.sideProp.group = 0;
        }
    }

    [Serializable]
    public class UnitPropCube
    {
        public UnitInside[] props;

        /// <summary>
        /// Returns -1 for a null array or when the weights sum to zero or less. Otherwise it takes
        /// the random value modulo the total and walks the entries, subtracting each weight: with
        /// weights 2, 0, 3 (total 5), a roll of 3 passes entry 0 (3 &gt;= 2, leaving 1), passes
        /// entry 1 (1 &gt;= 0) and stops at entry 2. The chosen entry then adjusts its own weight.
        /// </summary>
        public int ChooseId()
        {
            if (this.props == null)
            {
                return -1;
            }

            int total = 0;
            for (int index = 0; index < this.props.Length; index++)
            {
                total += this.props[index].Chance;
            }
            if (total <= 0)
            {
                return -1;
            }

            int rand = global::Engine.Base.FastFunctions.Instance.FastRandInt();
            rand = rand % total;
            int i = 0;
            while (rand >= this.props[i].Chance)
            {
                rand -= this.props[i].Chance;
                i++;
            }

            if (i < this.props.Length)
            {
                this.props[i].UpdateByActivate();
            }

            return i;
        }

        /// <summary>
        /// Runs Init on each variant with the same stage data; a null array does nothing.
        /// </summary>
        public void Init(StageData stageData)
        {
            if (this.props == null)
            {
                return;
            }

            for (int i = 0; i < props.Length; i++)
            {
                this.props[i].Init(stageData);
            }
        }

        /// <summary>
        /// Scales every variant for the player count, which also resets their live weights; a null
        /// array does nothing.
        /// </summary>
        public void InitForLevel(int playerCount)
        {
            if (this.props == null)
            {
                return;
            }
            for (int i = 0; i < props.Length; i++)
            {
                this.props[i].InitForLevel(playerCount);
            }
        }
    }

    [Serializable]
    public class Cube
    {
        public string name;

        [Serializable]
        public class Storage
        {
            public int chance;
            public string name;
            public int index;
        }
        public Storage[] items;
    }

    [Serializable]
    public class UnitProperty
    {
        public float maxLife;

        public float stunRate;

        public float size;
        public float speed;

        public float speedControl;
        public float slowDownAttacker;
        public float selfSlowDownRate;

        public float radius;
        public float height;

        public float liftRate;
    }

}
