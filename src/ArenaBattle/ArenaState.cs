using System;
using Microsoft.Xna.Framework;
using Engine.Base;
using CombatAi;
using Characters;
using SupplyDrops;
using GamePadVibration;
using MissileFlight;
using TimeScaling;
using com.talrerex.HurricaneXOL.GameLogic;
using com.talrerex.HurricaneXOL.GameLogic.AI;
using com.talrerex.HurricaneXOL.Protocols;

namespace ArenaBattle
{
    /// <summary>
    /// The state of a running battle: the stage and its spawn set, the players, the units, missiles
    /// and supplies in it, the game clock with hit stop and slow motion, camera shake and rumble,
    /// and the battle signs planted in it.
    /// </summary>
    internal class ArenaState
    {
        /// <summary>
        /// How a unit came into the battle.
        /// </summary>
        public enum SpawnKind
        {
            Normal,
            Underling,
            Reinforcement,
            Duplicate,
        }

        /// <summary>
        /// The stage being fought on.
        /// </summary>
        public class WorldState
        {
            public StageData stage;
            public StageData.Platform currentPlatform;
        }

        /// <summary>
        /// Settings of the battle.
        /// </summary>
        public class BattleOptions
        {
            /// <summary>
            /// Display settings read during the battle.
            /// </summary>
            public class Setting
            {
                public bool useSimShadow = true;
            }

            public readonly Setting setting = new Setting();
        }

        /// <summary>
        /// A short slow-down of the game clock when a blow lands.
        /// </summary>
        public class HitStop
        {
            private readonly TimeSpeedController time;

            public HitStop(TimeSpeedController time)
            {
                this.time = time;
            }

            public void Start()
            {
                this.time.StartSpeedChange(0.1f, 0, 60, 60);
            }
        }

        /// <summary>
        /// The camera's shake: strength rises, holds and fades over the given times and moves the
        /// game camera's offset while it lasts.
        /// </summary>
        public class CameraShake
        {
            private LVALUE power;
            private bool shaking;

            public void Shake(float strength, int riseMs, int fadeMs)
            {
                this.Shake(strength, riseMs, 0, fadeMs, 0);
            }

            public void Shake(float strength, int riseMs, int keepMs, int fadeMs, int delayMs)
            {
                this.power.Init(0f);
                this.power.SetTarget(strength * 0.05f, riseMs, delayMs);
                this.power.SetReturn(0f, fadeMs, keepMs);
                this.shaking = true;
            }

            public void Update(int ms, IGameCamera camera)
            {
                if (!this.shaking)
                {
                    return;
                }
                this.power.Update(ms);
                this.power.Return();
                float strength = this.power.Current();
                this.shaking = !this.power.IsChangeOver() || strength > 0f;
                camera.SetOffset(this.shaking ? new Vector2(Common.Frand(-strength, strength), Common.Frand(-strength, strength)) : Vector2.Zero);
            }
        }

        /// <summary>
        /// Chance rolls whose misses carry part of their chance over to the next request.
        /// </summary>
        public class DropChance
        {
            private float carried;

            public bool Request(float chance, float carryRate)
            {
                if (Common.Frand(1f) < chance + this.carried)
                {
                    this.carried = 0f;
                    return true;
                }
                this.carried += chance * carryRate;
                return false;
            }
        }

        public readonly WorldState World = new WorldState();
        public readonly BattleOptions Options = new BattleOptions();
        public readonly IDObjectList<BattleSign> SignObjects = new IDObjectList<BattleSign>(8);
        public readonly IDObjectList<ActorBody> objects = new IDObjectList<ActorBody>(32);
        public readonly IDObjectList<MissileInstance> missiles = new IDObjectList<MissileInstance>(16);
        public readonly IDObjectList<DroppedSupply> DroppedSupplies = new IDObjectList<DroppedSupply>(16);
        public readonly TimeSpeedController time = new TimeSpeedController();
        public readonly HitStop hitStop;
        public readonly CameraShake camera = new CameraShake();
        public readonly DropChance LootDropChance = new DropChance();
        public SpawnSet spawnSet = new SpawnSet();
        public CharacterState[] PlayerStates = new CharacterState[0];
        public int PlayerCount;
        public VibrationController vibration;
        public bool paused;
        /// <summary>
        /// Items picked up that the drop tables rank (dropPriority above 0).
        /// </summary>
        public int RankedPickupCount;

        public ArenaState()
        {
            this.hitStop = new HitStop(this.time);
        }

        public StageData stage
        {
            get { return this.World.stage; }
        }

        /// <summary>
        /// Game milliseconds stepped this frame.
        /// </summary>
        public long GetElapsedMilliseconds()
        {
            return this.time.DeltaTicks;
        }

        public float GetElapsedSeconds()
        {
            return this.time.DeltaSeconds;
        }

        public bool IsPaused()
        {
            return this.paused;
        }

        public void ApplyTimeEffect(CharacterState character, TimeEffect effect)
        {
            this.time.ApplyEffect(effect);
        }

        /// <summary>
        /// The player's index, or -1 for a unit nobody plays.
        /// </summary>
        public int PlayerIndex(CharacterState character)
        {
            return character == null ? -1 : Array.IndexOf(this.PlayerStates, character, 0, this.PlayerCount);
        }

        /// <summary>
        /// Every player sits at this machine.
        /// </summary>
        public bool IsLocalPlayer(CharacterState character)
        {
            return this.PlayerIndex(character) >= 0;
        }

        /// <summary>
        /// Rumbles the player's pad at strength for the rise, hold and fade times together.
        /// </summary>
        public void Rumble(CharacterState character, float strength, int riseMs, int keepMs, int fadeMs)
        {
            int player = this.PlayerIndex(character);
            if (player >= 0 && this.vibration != null)
            {
                this.vibration.SetVibration(player + 1, strength, strength, riseMs + keepMs + fadeMs);
            }
        }

        public void ShakeCamera(float strength, int riseMs, int keepMs, int fadeMs, int delayMs)
        {
            this.camera.Shake(strength, riseMs, keepMs, fadeMs, delayMs);
        }

        /// <summary>
        /// A quake at position: the camera shakes, and the players within range feel it.
        /// </summary>
        public void StartQuake(ref Vector3 position, float range, float strength, int delayMs, int riseMs, int keepMs, int fadeMs, int priority)
        {
            this.ShakeCamera(strength * 10f, riseMs, keepMs, fadeMs, delayMs);
            for (int i = 0; i < this.PlayerCount; i++)
            {
                ActorBody body;
                if (this.objects.GetObjectByID(this.PlayerStates[i].BodyId, out body) && Vector3.Distance(body.Position, position) <= range)
                {
                    this.Rumble(this.PlayerStates[i], strength, riseMs, keepMs, fadeMs);
                }
            }
        }

        /// <summary>
        /// Two living bodies of different sides; side 0 (blocks, statues) is nobody's foe.
        /// </summary>
        public static bool AreFoes(ActorBody body, ActorBody other)
        {
            return other != body && other.group != body.group && other.group != 0 && body.group != 0 && !other.life.IsEmpty;
        }

        /// <summary>
        /// The body's most threatening foe, else its nearest; targetId keeps its value when there
        /// is none.
        /// </summary>
        public bool FindNewTarget(ActorBody body, ref int targetId)
        {
            body.Threats.UpdateCurrentTarget(0);
            ActorBody best = body.Threats.CurrentTarget;
            if (best == null || !AreFoes(body, best))
            {
                best = null;
                float nearest = float.MaxValue;
                for (int i = 0; i < this.objects.Count; i++)
                {
                    ActorBody other = this.objects[i];
                    float distance = Vector3.DistanceSquared(other.Position, body.Position);
                    if (AreFoes(body, other) && distance < nearest)
                    {
                        nearest = distance;
                        best = other;
                    }
                }
            }
            if (best == null)
            {
                return false;
            }
            targetId = best.ID;
            return true;
        }

        /// <summary>
        /// The first body the missile's step from position along delta meets (not its launcher's
        /// side, not one it has hit), delta cut to the contact; -1 when it meets none.
        /// </summary>
        public int MissileCollisionTest(MissileInstance missile, ref Vector3 position, ref Vector3 delta)
        {
            ActorBody launcher;
            this.objects.GetObjectByID(missile.launcher, out launcher);
            int hit = -1;
            float nearest = 1f;
            float length = delta.Length();
            for (int i = 0; i < this.objects.Count; i++)
            {
                ActorBody body = this.objects[i];
                if (body.life.IsEmpty || missile.hitIds.Contains(body.ID) || (launcher != null && (body == launcher || body.group == launcher.group)))
                {
                    continue;
                }
                float reach = body.GetRadius() + missile.missileProp.missileR;
                // The nearest point of the step to the body's axis, in the plane.
                Vector2 toBody = new Vector2(body.Position.X - position.X, body.Position.Y - position.Y);
                Vector2 step = new Vector2(delta.X, delta.Y);
                float t = step == Vector2.Zero ? 0f : MathHelper.Clamp(Vector2.Dot(toBody, step) / step.LengthSquared(), 0f, 1f);
                Vector3 point = position + delta * t;
                if (Vector2.Distance(new Vector2(point.X, point.Y), new Vector2(body.Position.X, body.Position.Y)) > reach || point.Z < body.Position.Z - reach || point.Z > body.Position.Z + body.Frame.maxBodyHeight + reach || t > nearest)
                {
                    continue;
                }
                // Back up from the nearest point to where the step first touches the body.
                float inside = (float)Math.Sqrt(Math.Max(0f, reach * reach - Vector2.DistanceSquared(new Vector2(point.X, point.Y), new Vector2(body.Position.X, body.Position.Y))));
                nearest = length > 0f ? Math.Max(0f, t - inside / length) : 0f;
                hit = body.ID;
            }
            if (hit >= 0)
            {
                delta *= nearest;
            }
            return hit;
        }

        /// <summary>
        /// Fires the missile of the table from position along direction (at targetId when it is
        /// 0 or more); returns its id.
        /// </summary>
        public int LaunchMissile(MissileDB.MissileProp prop, int launcherId, Vector3 position, float direction, int targetId, StageData.Platform platform)
        {
            MissileInstance missile = this.missiles.AddObject();
            missile.Launch(prop, launcherId, position, direction, targetId, platform);
            return missile.ID;
        }

        /// <summary>
        /// A new body of the unit at position on the current ground, played by follower (null:
        /// the AI), on the unit's side.
        /// </summary>
        public ActorBody AddUnit(UnitInside unit, Vector3 position, CharacterState follower, int taskIndex, IGameEventHandler2 handler)
        {
            ActorBody body = this.objects.AddObject();
            body.Follower = follower;
            body.InitializeUnit(unit, position, follower != null, taskIndex, this, handler);
            body.group = unit.sideProp == null ? 0 : unit.sideProp.group;
            body.OwnerId = -1;
            body.CloneSourceId = -1;
            body.DuplicateCount = 0;
            body.Sight.aliveUnderlings = 0;
            body.Threats.Clear();
            return body;
        }

        /// <summary>
        /// Brings an AI unit into the battle and returns its id (-1 without unit data): at
        /// position facing direction (negative: the default), homing to the task's region, owned
        /// by ownerId (-1: nobody).
        /// </summary>
        public int SpawnAiUnit(UnitInside unit, Vector3 position, float direction, bool showEffect, int taskIndex, int ownerId, SpawnKind kind, IGameEventHandler2 handler)
        {
            if (unit == null || unit.baseProp == null)
            {
                return -1;
            }
            ActorBody body = this.AddUnit(unit, position, null, taskIndex, handler);
            body.ShowSpawnEffect = showEffect;
            body.OwnerId = ownerId;
            body.HomePort.region = taskIndex >= 0 && taskIndex < this.spawnSet.spawnTasks.Length ? this.spawnSet.spawnTasks[taskIndex].region : new Region { min = position, max = position };
            body.HomePort.belongPlatform = body.Floor;
            if (unit.fightProp != null)
            {
                body.Sight.leadership = unit.fightProp.level_Leadership;
                body.Sight.LoadUnderlings(unit.fightProp.underlingCubeName == null ? -1 : unit.fightProp.index_UnderlingCube);
            }
            if (direction >= 0f)
            {
                body.SetDirection(direction);
            }
            ActorBody owner;
            if (this.objects.GetObjectByID(ownerId, out owner))
            {
                owner.Sight.aliveUnderlings++;
            }
            return body.ID;
        }

        /// <summary>
        /// Takes a unit out of the battle: its character and shadow leave the scene, its owner
        /// loses an underling and nobody remembers it as a threat.
        /// </summary>
        public void RemoveUnit(ActorBody body)
        {
            ActorBody owner;
            if (this.objects.GetObjectByID(body.OwnerId, out owner))
            {
                owner.Sight.aliveUnderlings--;
            }
            for (int i = 0; i < this.objects.Count; i++)
            {
                this.objects[i].Threats.Forget(body);
                if (this.objects[i].targetAgent == body)
                {
                    this.objects[i].targetAgent = null;
                }
            }
            body.AuraRings.ReleaseEffects();
            if (body.shadowMesh != null)
            {
                body.shadowMesh.DeAttachToScene();
            }
            if (body.Character != null)
            {
                body.Character.Release();
                body.Character = null;
            }
            this.objects.RemoveObjectByID(body.ID);
        }

        /// <summary>
        /// The number of supply rows of the type (a supply needs its row to exist).
        /// </summary>
        public int CountSupplyRows(SupplyDB.SupplyType type)
        {
            return Array.FindAll(DroppedSupply.SupplyTable.datas, data => data.type == type).Length;
        }

        /// <summary>
        /// A supply's drop rate now: its base rate, cures more likely the less life the players
        /// have left on average (a cure's worth, 100, against the average).
        /// </summary>
        public int GetSupplyDropRate(DroppedSupply.Info.Data data, float averageLife)
        {
            if (data.type == SupplyDB.SupplyType.Cure || data.type == SupplyDB.SupplyType.GreaterCure)
            {
                return (int)(data.baseRate * 100f / Math.Max(averageLife, 1f));
            }
            return data.baseRate;
        }

        /// <summary>
        /// Drops a supply of the type at position on the platform, popping up; returns its id, or
        /// -1 when the supply table has no row for it.
        /// </summary>
        public int DropSupply(Vector3 position, SupplyDB.SupplyType type, StageData.Platform platform, int itemIndex, IGameEventHandler2 handler)
        {
            int row = (int)type;
            if (row < 0 || row >= DroppedSupply.SupplyTable.datas.Length || DroppedSupply.SupplyTable.datas[row].type != type)
            {
                return -1;
            }
            DroppedSupply supply = this.DroppedSupplies.AddObject();
            supply.Drop(DroppedSupply.SupplyTable.datas[row], position, platform ?? this.World.currentPlatform, itemIndex);
            return supply.ID;
        }
    }
}
