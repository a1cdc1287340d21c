/*
 * Two xUnit classes drive the combat code directly. The first checks parts that need no engine
 * host: table lookups, item and army rules, item list rows, the combo meter, slow motion, scoring
 * and threat targeting. The second spawns hero bodies into one shared arena and camera host, then
 * steps skills, hits, the AI, the aura rings and the ring tracker frame by frame. Both
 * constructors point FileSystem at the Content folder next to the test binary before anything
 * loads. The tables are built by constructing HurricaneDB and throwing the instance away, so later
 * reads go through static members.
 */
using System;
using Microsoft.Xna.Framework;
using Xunit;
using App.Props;
using HurricaneX.Game;
using HurricaneX.GameEffects;
using CombatAi;
using Combo;
using GameItems;
using ItemSlots;
using PlayerScoring;
using TimeScaling;
using com.talrerex.HurricaneXOL.Engine;
using com.talrerex.HurricaneXOL.GameLogic;
using com.talrerex.HurricaneXOL.GameLogic.AI;
using com.talrerex.HurricaneXOL.Protocols;

namespace Hurricane.Tests
{
    /// <summary>
    /// The combat area's jobs that need no engine host: databases, items, combo meter, slow
    /// motion, scores and the threat tracker.
    /// </summary>
    public class CombatTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so this runs before each one; BaseRoot is
        /// assigned before MapCategories is called.
        /// </summary>
        public CombatTests()
        {
            FileSystem.BaseRoot = AppContext.BaseDirectory + "Content/";
            FileSystem.Instance.MapCategories();
        }

        [Fact]
        public void DatabaseLoadsEveryTableAndFindsSkillPoses()
        {
            // The instance is discarded; the assertions below read the tables only through static
            // members such as ActorBody.UnitDatabase and HurricaneDB.actLists.
            new HurricaneDB();

            // The enum value is cast to an int and used as the row index into datas.
            UnitDB.Data hero = ActorBody.UnitDatabase.datas[(int)UnitDB.Type.Hero];
            // Both properties must return the very same table object, not two loaded copies.
            Assert.Same(ActorBody.UnitDatabase, ActorBody.UnitTable);
            Assert.Equal(1, ActPlan.DB.GetCubeIndex("Attack"));
            Assert.Equal(1, Move.DB.GetIndex("Walk"));
            Assert.Equal(3, ItemSlot.ItemDatabase.datas.Length);
            // Variant 0 of the hero's JetPunch resolves to an act index, which the next two lines
            // check by name and by a list length of 3.
            int punch = HurricaneDB.GetActId(hero, Skill.JetPunch, 0);
            Assert.Equal("JetPunch_Hero", HurricaneDB.actLists.acts[punch].name);
            Assert.Equal(3, HurricaneDB.actLists.Length(punch));
            // A Pot unit has no JetPunch act, and the lookup reports that with -1 rather than
            // throwing.
            Assert.Equal(-1, HurricaneDB.GetActId(new UnitDB.Data { type = UnitDB.Type.Pot }, Skill.JetPunch, 0));
        }

        [Fact]
        public void ItemsChangeThePlayersStatsAndSkills()
        {
            new HurricaneDB();
            ItemDB items = ItemSlot.ItemDatabase;
            int life = 0, punch = 0, army = 0;
            // GetIndex reports success and writes the index through its ref argument; all three
            // names must resolve before the indices below mean anything.
            Assert.True(items.GetIndex("Item_Life", ref life) && items.GetIndex("Item_JetPunch", ref punch) && items.GetIndex("Item_Army", ref army));
            // The player's per-item arrays are sized by the item count, so the indices found above
            // index them directly.
            LohData player = new LohData(items.datas.Length);

            // Equipping is refused while the player owns no level of the item.
            Assert.False(items.EquipItem(player, 0, life));
            player.itemsLevelUpgradeMax[life] = 1;
            player.itemsLevelCurrentOwned[life] = 1;
            // Once level 1 is both reachable and owned, slot 0 accepts the item and maxLife
            // becomes 150.
            Assert.True(items.EquipItem(player, 0, life));
            Assert.Equal(150, player.maxLife);
            // The same item is refused in a second slot while it is already equipped in slot 0.
            Assert.False(items.EquipItem(player, 1, life));

            player.itemsLevelCurrentOwned[punch] = 1;
            // Owning the punch item and refreshing unlocks JetPunch in the first unlock slot, and
            // maxLife stays 150, so the refresh keeps the equipped life bonus.
            items.RefreshEquipAndMoveProp(player);
            Assert.Equal(Skill.JetPunch, player.unlockSkills[0]);
            Assert.Equal(150, player.maxLife);

            // EquipArmy succeeds only while the army is switched on; equipArmy then reads 0, and
            // switching it off makes the same call fail.
            items.SwitchArmy(player, army, true);
            Assert.True(items.EquipArmy(player, army, 1));
            Assert.Equal(0, player.equipArmy);
            items.SwitchArmy(player, army, false);
            Assert.False(items.EquipArmy(player, army, 1));
        }

        [Fact]
        public void ItemListsBuildOwnedEquipMoveUpgradeAndArmyRows()
        {
            new HurricaneDB();
            ItemDB items = ItemSlot.ItemDatabase;
            int life = 0, punch = 0, army = 0;
            Assert.True(items.GetIndex("Item_Life", ref life) && items.GetIndex("Item_JetPunch", ref punch) && items.GetIndex("Item_Army", ref army));
            LohData player = new LohData(items.datas.Length);
            // All three items become available with a maximum level of 1; the army alone is left
            // at owned level 0.
            foreach (int item in new[] { life, punch, army })
            {
                player.itemsLevelAvailable[item] = 1;
                player.itemsLevelUpgradeMax[item] = 1;
                player.itemsLevelCurrentOwned[item] = (byte)(item == army ? 0 : 1);
                player.itemAvailable.SetFlag(item, true);
            }
            ItemListBuilder builder = new ItemListBuilder();
            // Each row is written as index:level, then m for maxed, l for locked and a for active,
            // so a whole list compares as one string.
            Func<string> rows = () =>
            {
                string text = "";
                for (int i = 0; i < builder.ItemList.Count; i++)
                {
                    ItemSlot slot = builder.ItemList[i];
                    text += slot.ItemIndex + ":" + slot.Level + (slot.IsMaxed ? "m" : "") + (slot.IsLocked ? "l" : "") + (slot.IsActive ? "a" : "") + " ";
                }
                return text;
            };

            builder.BuildOwnedList(player, ItemDB.ItemClass.Equip);
            // The owned equip list holds the life item at level 1, maxed, followed by a row with
            // item index -1 and level 0.
            Assert.Equal(life + ":1m -1:0m ", rows());
            builder.BuildEquipList(player, ItemDB.ItemClass.Equip);
            // The equip list holds the same two rows, now both marked active.
            Assert.Equal(life + ":1ma -1:0ma ", rows());
            builder.BuildMoveList(player);
            // Only the punch item shows in the move list; the upgrade list below holds life and
            // punch but not the army.
            Assert.Equal(punch + ":1m ", rows());
            builder.BuildUpgradeList(player);
            Assert.Equal(life + ":1m " + punch + ":1m ", rows());
            builder.BuildArmyList(player);
            // The army row shows level 1 with no flags, although the army is owned at level 0.
            Assert.Equal(army + ":1 ", rows());
            // With no army level reachable the list is emptied rather than all locked.
            player.itemsLevelUpgradeMax[army] = 0;
            builder.BuildArmyList(player);
            Assert.Equal("", rows());
        }

        [Fact]
        public void ComboMeterRisesWithHitsAndDrainsWithTime()
        {
            ComboMeter meter = new ComboMeter();
            // 1499.9 points of hit score are not enough for a level within a 100 ms update. The
            // small score that follows crosses the threshold, so UpdateGauge returns true and the
            // level becomes 1.
            meter.AddHitScore(1499.9f);
            Assert.False(meter.UpdateGauge(100));
            meter.AddSmallScore();
            Assert.True(meter.UpdateGauge(100));
            Assert.Equal(1, meter.Level);

            // At level 1 time eats the energy, then the level.
            Assert.False(meter.UpdateGauge(9000));
            // The level-1 meter survives 9000 ms of drain but drops to level 0 after 1001 ms more.
            // Together with the two 100 ms updates before, about 10,000 ms of time emptied it.
            Assert.True(meter.UpdateGauge(1001));
            Assert.Equal(0, meter.Level);
        }

        [Fact]
        public void SlowMotionSlowsGameTimeAndReturns()
        {
            TimeSpeedController time = new TimeSpeedController();
            // Half speed is asked for and held for 1000 ms.
            time.ApplyEffect(new TimeEffect { changeToSpeed = 0.5f, time_KeepNewSpeed = 1000 });

            // The first step averages the speeds before and after it.
            Assert.True(time.Advance(100));
            // 100 real ticks at an average of (1.0 + 0.5) / 2 give 75 game ticks.
            Assert.Equal(75, time.DeltaTicks);
            time.Advance(100);
            // Fully slowed, 100 real ticks give 0.5 × 100 = 50.
            Assert.Equal(50, time.DeltaTicks);
            // These steps bring the half-speed time to its 1000 ms end; the two later steps are
            // back at normal speed, so 100 ticks give 100.
            time.Advance(800);
            time.Advance(100);
            time.Advance(100);
            Assert.Equal(100, time.DeltaTicks);
            Assert.True(time.SpeedCurve.IsChangeOver());
            // Once the curve is over, Advance returns false, even for a zero step.
            Assert.False(time.Advance(0));
        }

        [Fact]
        public void ScoresComeFromWhatWasRecorded()
        {
            // Performance only counts while the elapsed time is within this 60000 ms limit.
            GameSaveData.ScoreSetting setting = new GameSaveData.ScoreSetting { timeLimit_GetPerformanceScore = 60000 };
            PlayerScoreState score = new PlayerScoreState();
            score.ElapsedTime = 30000;
            score.AddPerformance(12.5f, setting);
            score.RecordCombo(7);
            score.RecordCombo(3);
            score.AddHurt(20.7f);
            score.ComputeScores(setting);

            // 12 is the 12.5 performance with its fraction dropped, and 70 comes from the recorded
            // combos.
            Assert.Equal(12 + 70, score.TotalScore);
            Assert.Equal(300, score.TimeScore);
            // A hurt of 20.7 becomes a hurt score of -20, with the fraction dropped toward zero.
            Assert.Equal(-20, score.HurtScore);

            // Performance past the time limit is dropped.
            score.ElapsedTime = 60001;
            score.AddPerformance(5f, setting);
            score.FlushPerformance();
            // At 60001 ms, one past the limit, the flushed 5 points leave the total at 82.
            Assert.Equal(82, score.TotalScore);
        }

        [Fact]
        public void ThreatTrackerKeepsTargetUntilRivalPassesTenPercentAndDelayEnds()
        {
            ActorBody first = new ActorBody { ID = 1 };
            ActorBody second = new ActorBody { ID = 2 };
            first.life.Init(0f, 100f, 100f);
            second.life.Init(0f, 100f, 100f);
            Game.TargetTracking.TargetTracker tracker = new Game.TargetTracking.TargetTracker(4);

            tracker.AddThreat(first, 100f);
            // The first threat sets the target, and the update reports the change with true.
            Assert.True(tracker.UpdateCurrentTarget(0));
            Assert.Same(first, tracker.CurrentTarget);

            tracker.AddThreat(second, 105f);
            // 105 is not more than 10% above 100 (that needs over 110), so nothing changes and the
            // update returns false.
            Assert.False(tracker.UpdateCurrentTarget(0));
            Assert.Same(first, tracker.CurrentTarget);

            tracker.AddThreat(second, 10f);
            // At 115 the rival passes the 10% margin, yet the target stays for now. It only
            // switches at the second 1000 ms update, after more than 1000 ms and up to 2000 ms in
            // all.
            Assert.True(tracker.UpdateCurrentTarget(0));
            Assert.Same(first, tracker.CurrentTarget);
            Assert.True(tracker.UpdateCurrentTarget(1000));
            Assert.Same(first, tracker.CurrentTarget);
            Assert.True(tracker.UpdateCurrentTarget(1000));
            Assert.Same(second, tracker.CurrentTarget);

            // A dead target is dropped; the next update picks the other.
            second.life.Change(-100f);
            // The dead current target is cleared in one update without a replacement; only the
            // next update picks the other body.
            Assert.False(tracker.UpdateCurrentTarget(0));
            Assert.Null(tracker.CurrentTarget);
            Assert.True(tracker.UpdateCurrentTarget(0));
            Assert.Same(first, tracker.CurrentTarget);
        }
    }
}

namespace Hurricane.Tests
{
    /// <summary>
    /// Bodies spawned through the engine host: spawn, skills, hits, the AI, the aura and the ring
    /// tracker.
    /// </summary>
    public class CombatBodyTests : IDisposable
    {
        /// <summary>
        /// The host is built with a null argument; spawned bodies still get their character and
        /// shadow mesh from it.
        /// </summary>
        private readonly EngineHosting.Camera host = new EngineHosting.Camera(null);
        /// <summary>
        /// Every body spawns into this one arena, so the bodies can find and hit each other.
        /// </summary>
        private readonly ArenaBattle.ArenaState arena = new ArenaBattle.ArenaState();
        /// <summary>
        /// Every spawned body is kept here so Dispose can remove its scene parts afterward.
        /// </summary>
        private readonly System.Collections.Generic.List<ActorBody> bodies = new System.Collections.Generic.List<ActorBody>();

        public CombatBodyTests()
        {
            FileSystem.BaseRoot = AppContext.BaseDirectory + "Content/";
            FileSystem.Instance.MapCategories();
            new HurricaneDB();
            // All spawns stand on a current platform named Ground.
            this.arena.World.currentPlatform = new StageData.Platform { name = "Ground" };
        }

        /// <summary>
        /// Takes the bodies' characters and shadows out of the shared scene.
        /// </summary>
        public void Dispose()
        {
            // A body left out of this loop would keep its character and shadow in the scene after
            // the test.
            foreach (ActorBody body in this.bodies)
            {
                body.shadowMesh.DeAttachToScene();
                body.Character.Release();
            }
        }

        /// <summary>
        /// A hero standing at x, its character 1.8 high; configure adds to its unit first.
        /// </summary>
        private ActorBody Spawn(float x, Action<UnitInside> configure = null)
        {
            UnitInside unit = new UnitInside();
            // Hero player with 100 life, which the spawn test reads back as full life.
            unit.InitAsPlayer(100f, 1, "", UnitDB.Type.Hero);
            // configure runs after InitAsPlayer but before Init, so its settings are in place when
            // the unit initialises.
            configure?.Invoke(unit);
            unit.Init(null);
            // IDs follow spawn order starting at 1, so within a test each body's ID is unique.
            ActorBody body = new ActorBody { ID = this.bodies.Count + 1 };
            this.bodies.Add(body);
            body.InitializeUnit(unit, new Vector3(x, 0f, 0f), false, 0, this.arena, this.host);
            return body;
        }

        [Fact]
        public void SpawnedBodyStandsWithFullLifeAndHostMadeParts()
        {
            // The body keeps the spawn position exactly, starts in Stand on pose key 0, and gets a
            // character named hero and a MeshProp shadow.
            ActorBody body = this.Spawn(3f);

            Assert.Equal(new Vector3(3f, 0f, 0f), body.Position);
            Assert.True(body.GetHealth().IsFull);
            Assert.Equal(100f, body.GetHealth().Current);
            Assert.Equal("hero", body.Character.Name);
            Assert.IsType<MeshProp>(body.shadowMesh);
            Assert.Equal(Skill.Stand, body.CurrentSkill.skill);
            Assert.Equal(0, ((SceneCharacter)body.Character).CurrentPoseKey);
        }

        [Fact]
        public void SkillPlaysItsPoseFrameByFrameAndEndsInStand()
        {
            ActorBody body = this.Spawn(0f);
            SceneCharacter character = (SceneCharacter)body.Character;
            // JetPunch starts on pose key 10 with the attack force still off.
            body.UseSkill(Skill.JetPunch, 0, 0f);
            Assert.Equal(10, character.CurrentPoseKey);
            Assert.False(body.attackForce.isActive);

            body.AdvanceAction(79);
            Assert.Equal(10, character.CurrentPoseKey);
            // Each act lasts 80 ms: 79 ms stay on key 10, the 80th moves to key 11 and turns on
            // the attack force (30 damage, 1.5 range).
            body.AdvanceAction(1);
            Assert.Equal(11, character.CurrentPoseKey);
            Assert.True(body.attackForce.isActive);
            Assert.Equal(30f, body.attackDamage);
            Assert.Equal(1.5f, body.attackForce.forceRange_Dist);

            // 80 ms more reach key 12 and turn the force off again; after 80 ms beyond that, the
            // skill returns to Stand on key 0.
            body.AdvanceAction(80);
            Assert.Equal(12, character.CurrentPoseKey);
            Assert.False(body.attackForce.isActive);
            body.AdvanceAction(80);
            Assert.Equal(Skill.Stand, body.CurrentSkill.skill);
            Assert.Equal(0, character.CurrentPoseKey);
        }

        [Fact]
        public void HitsLowerLifeReactByHeightAndImpactAndKill()
        {
            ActorBody attacker = this.Spawn(0f);
            ActorBody victim = this.Spawn(1f);
            ActorBody guard = this.Spawn(-1f);
            attacker.UseSkill(Skill.JetPunch, 0, 0f);
            // 80 ms puts the attacker in its active act, so HitData can supply the heavy bump for
            // the default body type.
            attacker.AdvanceAction(80);
            HurricanePhysics.BumpProp heavy = null;
            Assert.True(attacker.HitData.GetBumpProp(HurricanePhysics.BodyType.Default, ref heavy));
            HurricanePhysics.BumpProp light = new HurricanePhysics.BumpProp { impactLevel = 1 };

            // 100 - 30 leaves 70 life; the heavy bump at the attack's height, turned by Pi, gives
            // MidHurt.
            victim.GetHealth().Change(-attacker.attackDamage);
            Assert.True(victim.ApplyBump(attacker.Position.Z + attacker.attackForce.forceHeight, MathHelper.Pi, false, 0f, heavy));
            Assert.Equal(70f, victim.GetHealth().Current);
            Assert.Equal(Skill.MidHurt, victim.CurrentSkill.skill);
            // A light bump at 1.8, the top of the character, gives LightUpperHurt.
            Assert.True(victim.ApplyBump(1.8f, MathHelper.Pi, false, 0f, light));
            Assert.Equal(Skill.LightUpperHurt, victim.CurrentSkill.skill);

            // At zero life, even a light mid-height bump ends in Die.
            victim.GetHealth().Change(-70f);
            victim.ApplyBump(0.9f, MathHelper.Pi, false, 0f, light);
            Assert.Equal(Skill.Die, victim.CurrentSkill.skill);

            // A guard reaction needs no bump data; it sets both the MidGuard skill and the Guard
            // body state.
            Assert.True(guard.ReceiveHit(ActorBody.ReactionKind.Guard, attacker, null, null));
            Assert.Equal(Skill.MidGuard, guard.CurrentSkill.skill);
            Assert.Equal(BodyState.Guard, guard.bodyState);
        }

        [Fact]
        public void AiApproachesItsEnemyAndAttacksFromItsPlan()
        {
            // The enemy stands 6 along X, out of JetPunch's 1.5 range.
            ActorBody enemy = this.Spawn(6f);
            ActorBody ai = this.Spawn(0f, unit =>
            {
                unit.fightProp.moveStyleName = "Walk";
                unit.fightProp.flowActionCubeName_Attack = "Attack";
            });
            ai.targetAgent = enemy;

            // Out of range, the tick stays idle while movement is allowed. The Walk style then
            // moves the AI toward the enemy at 3 along +X.
            Assert.Equal(ActorBody.ActionResult.Idle, ai.Tick(16));
            Assert.True(ai.CanMove(16));
            ai.UpdateMovement(16);
            Assert.Equal(Skill.Move, ai.CurrentSkill.skill);
            Assert.Equal(3f, ai.Velocity.X, 3);

            // At 4.5 the gap is 1.5, JetPunch's force range, so the tick starts the plan's attack
            // and locks onto the enemy's ID.
            ai.Position.X = 4.5f;
            Assert.Equal(ActorBody.ActionResult.Continue, ai.Tick(600));
            Assert.Equal(Skill.JetPunch, ai.CurrentSkill.skill);
            Assert.True(ai.ActivePlan.performing);
            Assert.Equal(enemy.ID, ai.LockedTargetId);

            // After 160 ms of action, advancing the plan ends it.
            ai.AdvanceAction(160);
            ai.AdvanceActPlan();
            Assert.False(ai.ActivePlan.performing);
        }

        [Fact]
        public void AuraRingLastsFifteenSecondsThenEndsThroughItsExpiryEffect()
        {
            ActorBody body = this.Spawn(0f);
            // The same effect object is read again after expiry, and its name has changed by then.
            body.AuraRings.PlayInnerRing(body.Position);
            SfxEffect ring = (SfxEffect)body.AuraRings.InnerRing.Effect;
            Assert.Equal("58514", ring.Name);

            // The ring stays active up to 14999 ms and ends at exactly 15000.
            body.AdvanceAction(14999);
            Assert.True(body.AuraRings.InnerRing.IsActive());
            body.AdvanceAction(1);
            Assert.False(body.AuraRings.InnerRing.IsActive());
            Assert.Equal("58670", ring.Name);
            Assert.Equal("58618", ((SfxEffect)body.AuraRings.MiddleRing.Effect).Name);
        }

        [Fact]
        public void RingTrackerLocksTheNearestOuterRingEnemy()
        {
            ActorBody owner = this.Spawn(0f);
            // All three get kick-off props, but only far and near are put in the outer ring below;
            // inside stays out of it.
            ActorBody far = this.Spawn(5f, unit => unit.kickOffProp = new UnitInside.KickOffProp());
            ActorBody near = this.Spawn(3f, unit => unit.kickOffProp = new UnitInside.KickOffProp());
            ActorBody inside = this.Spawn(1f, unit => unit.kickOffProp = new UnitInside.KickOffProp());
            far.SetOrder(UnitDB.Order.OutRing);
            near.SetOrder(UnitDB.Order.OutRing);
            owner.Follower = new Characters.CharacterState(new LohData());
            TargetTracking.TargetTracker tracker = new TargetTracking.TargetTracker();
            tracker.Assign(100, owner);

            // The body outside the ring is refused. far is taken first, then near replaces it
            // because it is closer, and far is refused again.
            Assert.False(tracker.TryAcquire(inside));
            Assert.True(tracker.TryAcquire(far));
            Assert.True(tracker.TryAcquire(near));
            Assert.False(tracker.TryAcquire(far));
            Assert.Same(near, tracker.Target);
            // Only the locked target shows its lock marker.
            Assert.True(near.LockMarkerEffect.IsActive);
            Assert.False(far.LockMarkerEffect.IsActive);

            // A target that leaves the ring is released.
            near.SetOrder(UnitDB.Order.Free);
            // Once near's order becomes Free, the update drops it and turns its marker off.
            tracker.UpdateTarget();
            Assert.Null(tracker.Target);
            Assert.False(near.LockMarkerEffect.IsActive);
        }
    }
}
