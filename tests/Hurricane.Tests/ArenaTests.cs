/*
 * Each test gets a fresh instance, as xUnit builds one per test, so the constructor sets up the
 * whole arena and Dispose tears it down every time. The constructor loads the content and
 * database, creates the arena and attaches it to the engine host, then starts the placeholder
 * level at the fixture's tick. Tests drive the game through two helpers. Keys writes a keyboard
 * state straight into the first pad, and Step moves the shared tick forward and calls UpdateGame.
 * Assertions read the arena's state through its ArenaAgent.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;
using App.Arena;
using CombatAi;
using SupplyDrops;
using HurricaneX.Game;
using PathGraphs;
using com.talrerex.HurricaneXOL.Engine;
using com.talrerex.HurricaneXOL.GameLogic;
using com.talrerex.HurricaneXOL.Protocols;
using com.talrerex.HurricaneXOL.Protocols.Input;

namespace Hurricane.Tests
{
    /// <summary>
    /// The arena's jobs through GameFactory and the engine host: the placeholder level started,
    /// player moves, blows, the AI, missiles, pickups, pause, the level's end, the shop.
    /// </summary>
    public class ArenaTests : IDisposable
    {
        private readonly EngineHosting.Camera host = new EngineHosting.Camera(null);
        private readonly IGameArena arena;
        private readonly ArenaAgent agent;
        /// <summary>
        /// TimeSpan ticks, the same clock StartGame is given. Step(16) adds 16 * 10000 = 160000 to
        /// it, so each test's first update measures 16 ms from the start.
        /// </summary>
        private long tick = 1000000;

        public ArenaTests()
        {
            // The root is set before MapCategories and the database are built, since both come
            // after it and content is found under the test's output folder.
            FileSystem.BaseRoot = AppContext.BaseDirectory + "Content/";
            FileSystem.Instance.MapCategories();
            // Only the constructor's side effects are wanted here; the instance is not kept.
            new HurricaneDB();
            this.arena = GameFactory.CreateGame();
            // Tests read battle, progress and storeList through the agent. The cast throws if the
            // factory returns any other IGameArena.
            this.agent = (ArenaAgent)this.arena;
            // The arena is attached to the host before Initialize receives that host, and the
            // level is prepared before StartGame.
            this.host.AttachArena(this.arena);
            this.arena.GameFacade = AppHost.GameContext.GetInstance();
            this.arena.Initialize(this.host);
            this.arena.InitPathFinder(null);
            this.arena.InitPlayerData();
            this.arena.PrepareArena("Placeholder", "levels/Placeholder.xml", GameSaveData.DifficultyLevel.Normal);
            this.arena.StartGame(this.tick, GameStartState.Normal, false, GameMode.Story, 0, StageState.stageNew, false, false, null, null);
        }

        /// <summary>
        /// Takes the bodies out of the shared scene and lets go of the keyboard.
        /// </summary>
        public void Dispose()
        {
            this.arena.EndCurrentLevel(true);
            VirtualGamePadManager.Instance.GetPad(0).Clear();
        }

        /// <summary>
        /// The player is the first body with a Follower; First throws if no body has one.
        /// </summary>
        private ActorBody Player
        {
            get { return this.Bodies.First(body => body.Follower != null); }
        }

        private ActorBody[] Enemies
        {
            get { return this.Bodies.Where(body => body.Follower == null).ToArray(); }
        }

        /// <summary>
        /// A copy taken at call time, so a body that later leaves the battle is still in an array
        /// already read.
        /// </summary>
        private ActorBody[] Bodies
        {
            get { return Enumerable.Range(0, this.agent.battle.objects.Count).Select(i => this.agent.battle.objects[i]).ToArray(); }
        }

        /// <summary>
        /// Calls the pad's Update directly, with no pad connected, rather than going through
        /// Refresh. Each call turns the last state into the previous one. Keys(A) after Keys(Right)
        /// therefore reads A as pressed this frame, and Keys() releases everything. Inside this
        /// class the simple name Keys means this method, so tests spell out the enum's full name.
        /// </summary>
        private void Keys(params Keys[] keys)
        {
            VirtualGamePadManager.Instance.GetPad(0).Update(new KeyboardState(keys), default(GamePadState));
        }

        /// <summary>
        /// Returns the sum of UpdateGame's results. The pause test asserts 0 while paused and 16
        /// for one 16 ms step afterwards.
        /// </summary>
        private int Step(int ms, int times = 1)
        {
            int stepped = 0;
            for (int i = 0; i < times; i++)
            {
                this.tick += ms * TimeSpan.TicksPerMillisecond;
                stepped += this.arena.UpdateGame(this.tick);
            }
            return stepped;
        }

        [Fact]
        public void LevelStartsWithPlayerAndFirstWaveAtTheirStarts()
        {
            Assert.False(this.arena.IsPaused);
            Assert.Equal(EngineHosting.Camera.Outcome.Started, this.host.LastOutcome);
            Assert.Equal(1, this.arena.GetPlayerCount());
            Assert.Equal(Vector3.Zero, this.Player.Position);
            // The order is the order of battle.objects.
            Assert.Equal(new[] { new Vector3(8f, 2f, 0f), new Vector3(8f, -2f, 0f) }, this.Enemies.Select(enemy => enemy.Position));
            Assert.All(this.Enemies, enemy => Assert.Equal(2, enemy.group));
            Assert.Equal(new[] { "hero" }, this.arena.GetSkinedRenderables());
        }

        [Fact]
        public void HeldDirectionWalksRelativeToTheCameraAndAttackKeyStartsFirstCombo()
        {
            this.Keys(Microsoft.Xna.Framework.Input.Keys.Right);
            this.Step(16, 10);
            // Holding right must walk along the camera's direction minus π/2, with the angle
            // matching to three decimals. Ten 16 ms frames must also cover more than 0.5 units.
            float heading = this.host.GetGameCamera().Direction - MathHelper.PiOver2;
            Vector3 walked = this.Player.Position;
            Assert.Equal(Skill.Move, this.Player.CurrentSkill.skill);
            Assert.True(walked.Length() > 0.5f);
            Assert.Equal(0f, Common.AngleDiff(heading, (float)Math.Atan2(walked.Y, walked.X)), 3);

            // Right is released on the same frame A goes down, and A's first press starts the
            // first combo.
            this.Keys(Microsoft.Xna.Framework.Input.Keys.A);
            this.Step(16);
            Assert.Equal(Skill.CommonCombo01, this.Player.CurrentSkill.skill);
        }

        [Fact]
        public void BlowsTakeLifeAndTheDeadDropTheirLootAndLeave()
        {
            ActorBody enemy = this.Enemies[0];
            for (int blow = 0; blow < 2; blow++)
            {
                // The enemy is put back in reach before each blow. A is held for one frame and
                // then released.
                enemy.Position = new Vector3(1.2f, 0f, 0f);
                this.Keys(Microsoft.Xna.Framework.Input.Keys.A);
                this.Step(16);
                this.Keys();
                this.Step(16, 8);
                // Health per the asserts: 60 - 40 = 20 after the first blow and max(0, 60 - 80) =
                // 0 after the second, checked 8 frames (128 ms) after the press.
                Assert.Equal(Math.Max(0f, 60f - 40f * (blow + 1)), enemy.GetHealth().Current, 3);
                this.Step(16, 15);
            }
            Assert.Equal(Skill.Die, enemy.CurrentSkill.skill);
            // After 1.2 s dead, the enemy must be gone and the battle's first dropped supply must
            // be money.
            this.Step(100, 12);
            Assert.DoesNotContain(enemy, this.Enemies);
            Assert.Equal(SupplyDB.SupplyType.Money, this.agent.battle.DroppedSupplies[0].TableRow.type);
        }

        [Fact]
        public void EnemyApproachesThePlayerAndAttacks()
        {
            ActorBody enemy = this.Enemies[0];
            float start = Vector3.Distance(enemy.Position, this.Player.Position);
            bool attacked = false;
            // Up to 300 frames (4.8 s). The enemy starts at about 8.25 units away and must close
            // more than 4 of them and start JetPunch.
            for (int i = 0; i < 300 && !attacked; i++)
            {
                this.Step(16);
                attacked = enemy.CurrentSkill.skill == Skill.JetPunch;
            }
            Assert.True(attacked);
            Assert.True(Vector3.Distance(enemy.Position, this.Player.Position) < start - 4f);
        }

        [Fact]
        public void MissileHitsItsTargetOnceAndLeavesTheStageOrTheHit()
        {
            ActorBody enemy = this.Enemies[0];
            MissileDB.MissileProp prop = new MissileDB.MissileProp { turnRate = 20f, hitProp = new MissileDB.HitProp { damage = 25f } };
            Vector3 from = new Vector3(0f, 0f, 0.9f);
            StageData.Platform ground = this.agent.battle.World.currentPlatform;
            this.agent.battle.LaunchMissile(prop, this.Player.ID, from, 0f, enemy.ID, ground);
            // A second missile with target ID -1, launched near x = 49.5.
            this.agent.battle.LaunchMissile(prop, this.Player.ID, new Vector3(49.5f, 0f, 0.9f), 0f, -1, ground);
            this.Step(16, 5);
            // After five frames, one of the two missiles is gone.
            Assert.Equal(1, this.agent.battle.missiles.Count);
            this.Step(16, 60);
            Assert.Equal(0, this.agent.battle.missiles.Count);
            // 60 - 25 = 35: the targeted missile did its damage exactly once, even after 60 more
            // frames.
            Assert.Equal(35f, enemy.GetHealth().Current, 3);
        }

        [Fact]
        public void CurePickupHealsAfterItsDelayAndMoneyRaisesGold()
        {
            ActorBody player = this.Player;
            // The player is cut from 100 to 50 health; the cure lands 0.3 units away.
            player.GetHealth().Change(-50f);
            this.agent.battle.DropSupply(new Vector3(0.3f, 0f, 0f), SupplyDB.SupplyType.Cure, null, -1, this.host);
            this.Step(16, 30);
            // Still on the ground after 30 frames (480 ms); it is taken within the next 40.
            Assert.Equal(1, this.agent.battle.DroppedSupplies.Count);
            this.Step(16, 40);
            Assert.Equal(0, this.agent.battle.DroppedSupplies.Count);
            Assert.Equal(100f, player.GetHealth().Current);

            int gold = this.agent.progress.gold;
            this.agent.battle.DropSupply(new Vector3(0.3f, 0f, 0f), SupplyDB.SupplyType.Money, null, -1, this.host);
            this.Step(16, 70);
            // A money pickup adds exactly 4 gold here.
            Assert.Equal(gold + 4, this.agent.progress.gold);
        }

        [Fact]
        public void PauseStopsTheClockUntilResumed()
        {
            this.arena.PauseArena();
            Assert.True(this.arena.IsPaused);
            Assert.Equal(EngineHosting.Camera.Outcome.Paused, this.host.LastOutcome);
            Vector3 enemy = this.Enemies[0].Position;
            // Thirty paused steps advance nothing, and the enemy does not move.
            Assert.Equal(0, this.Step(16, 30));
            Assert.Equal(enemy, this.Enemies[0].Position);
            this.arena.ResumeFromPause();
            Assert.Equal(16, this.Step(16));
        }

        [Fact]
        public void LevelIsWonWhenTheLastWaveFallsAndOverWhenThePlayerDies()
        {
            foreach (ActorBody enemy in this.Enemies)
            {
                enemy.GetHealth().Change(-1000f);
                // Each body's state skill is applied after the health change.
                enemy.ApplyBodyStateSkill();
            }
            this.Step(100, 15);
            Assert.Equal(EngineHosting.Camera.Outcome.Won, this.host.LastOutcome);
            Assert.True(this.host.LastClearRecord.timeScore > 0);
            // Once the level is won, further steps advance no time.
            Assert.Equal(0, this.Step(16));

            // The same arena is prepared and started again at the current tick, this time for the
            // loss case.
            this.arena.PrepareArena("Placeholder", "levels/Placeholder.xml", GameSaveData.DifficultyLevel.Normal);
            this.arena.StartGame(this.tick, GameStartState.Normal, false, GameMode.Story, 0, StageState.stageNew, false, false, null, null);
            this.Player.GetHealth().Change(-1000f);
            this.Player.ApplyBodyStateSkill();
            this.Step(100, 15);
            Assert.Equal(EngineHosting.Camera.Outcome.Over, this.host.LastOutcome);
        }

        [Fact]
        public void ShopBuysUpgradesAndEquipsAsTheItemTablesSay()
        {
            int life = 0;
            ItemSlots.ItemSlot.ItemDatabase.GetIndex("Item_Life", ref life);
            // With the life item's upgrade cap set to 1, the UpgradeItem call below leaves the
            // owned level at 1.
            this.agent.progress.itemsLevelUpgradeMax[life] = 1;
            this.arena.Cheat_AddMoney(150);
            this.arena.RefreshCustomStore();
            this.arena.BuyItem(0);
            Assert.Equal(1, this.agent.progress.itemsLevelCurrentOwned[life]);
            // Gold ends at 50 after the 150 added and the purchase.
            Assert.Equal(50, this.agent.progress.gold);
            this.arena.UpgradeItem(0);
            Assert.Equal(1, this.agent.progress.itemsLevelCurrentOwned[life]);

            this.arena.Equip(0, life);
            // Equipping the life item in slot 0 gives a maximum life of 150.
            Assert.Equal(150, this.agent.progress.maxLife);
            this.arena.RefreshCustomStore();
            Assert.True(this.agent.storeList.ItemList[0].IsActive);
        }

        [Fact]
        public void PathGraphFillsThePathFinderAndClosesAGroupsArcs()
        {
            Guid a = Guid.NewGuid(), b = Guid.NewGuid();
            StageData stage = new StageData
            {
                platforms = new[] { new StageData.Platform { name = "Ground", pathPoints = new[] { new StageData.PathPoint { id = a }, new StageData.PathPoint { id = b, position0 = Vector3.UnitX } } } },
                scenePath = new[] { new StageData.PathSegment { startPoint = a, endPoint = b, bidir = true, group = "gate" } },
            };
            PathGraph.GetInstance().BuildGraph(stage);
            PathFinder finder = (PathFinder)this.arena.PathFinder;
            // BuildGraph fills the arena's own path finder, set up by InitPathFinder in the
            // constructor. The bidirectional segment gives one arc each way.
            Assert.Equal(2, finder.Nodes.Count);
            Assert.Equal(2, finder.Arcs.Count);
            // SetGroupPassable switches every arc of the group, both directions, together.
            PathGraph.GetInstance().SetGroupPassable("gate", false);
            Assert.All(finder.Arcs, arc => Assert.False(arc.Passable));
            PathGraph.GetInstance().SetGroupPassable("gate", true);
            Assert.All(finder.Arcs, arc => Assert.True(arc.Passable));
        }
    }
}
