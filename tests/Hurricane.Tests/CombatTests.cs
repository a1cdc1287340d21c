using System;
using Xunit;
using CombatAi;
using Combo;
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
        public CombatTests()
        {
            FileSystem.BaseRoot = AppContext.BaseDirectory + "Content/";
            FileSystem.Instance.MapCategories();
        }

        [Fact]
        public void DatabaseLoadsEveryTableAndFindsSkillPoses()
        {
            new HurricaneDB();

            UnitDB.Data hero = ActorBody.UnitDatabase.datas[(int)UnitDB.Type.Hero];
            Assert.Same(ActorBody.UnitDatabase, ActorBody.UnitTable);
            Assert.Equal(1, ActPlan.DB.GetCubeIndex("Attack"));
            Assert.Equal(1, Move.DB.GetIndex("Walk"));
            Assert.Equal(3, ItemSlot.ItemDatabase.datas.Length);
            int punch = HurricaneDB.GetActId(hero, Skill.JetPunch, 0);
            Assert.Equal("JetPunch_Hero", HurricaneDB.actLists.acts[punch].name);
            Assert.Equal(3, HurricaneDB.actLists.Length(punch));
            Assert.Equal(-1, HurricaneDB.GetActId(new UnitDB.Data { type = UnitDB.Type.Pot }, Skill.JetPunch, 0));
        }

        [Fact]
        public void ItemsChangeThePlayersStatsAndSkills()
        {
            new HurricaneDB();
            ItemDB items = ItemSlot.ItemDatabase;
            int life = 0, punch = 0, army = 0;
            Assert.True(items.GetIndex("Item_Life", ref life) && items.GetIndex("Item_JetPunch", ref punch) && items.GetIndex("Item_Army", ref army));
            LohData player = new LohData(items.datas.Length);

            Assert.False(items.EquipItem(player, 0, life));
            player.itemsLevelUpgradeMax[life] = 1;
            player.itemsLevelCurrentOwned[life] = 1;
            Assert.True(items.EquipItem(player, 0, life));
            Assert.Equal(150, player.maxLife);
            Assert.False(items.EquipItem(player, 1, life));

            player.itemsLevelCurrentOwned[punch] = 1;
            items.RefreshEquipAndMoveProp(player);
            Assert.Equal(Skill.JetPunch, player.unlockSkills[0]);
            Assert.Equal(150, player.maxLife);

            items.SwitchArmy(player, army, true);
            Assert.True(items.EquipArmy(player, army, 1));
            Assert.Equal(0, player.equipArmy);
            items.SwitchArmy(player, army, false);
            Assert.False(items.EquipArmy(player, army, 1));
        }

        [Fact]
        public void ComboMeterRisesWithHitsAndDrainsWithTime()
        {
            ComboMeter meter = new ComboMeter();
            meter.AddHitScore(1499.9f);
            Assert.False(meter.UpdateGauge(100));
            meter.AddSmallScore();
            Assert.True(meter.UpdateGauge(100));
            Assert.Equal(1, meter.Level);

            // At level 1 time eats the energy, then the level.
            Assert.False(meter.UpdateGauge(9000));
            Assert.True(meter.UpdateGauge(1001));
            Assert.Equal(0, meter.Level);
        }

        [Fact]
        public void SlowMotionSlowsGameTimeAndReturns()
        {
            TimeSpeedController time = new TimeSpeedController();
            time.ApplyEffect(new TimeEffect { changeToSpeed = 0.5f, time_KeepNewSpeed = 1000 });

            // The first step averages the speeds before and after it.
            Assert.True(time.Advance(100));
            Assert.Equal(75, time.DeltaTicks);
            time.Advance(100);
            Assert.Equal(50, time.DeltaTicks);
            time.Advance(800);
            time.Advance(100);
            time.Advance(100);
            Assert.Equal(100, time.DeltaTicks);
            Assert.True(time.SpeedCurve.IsChangeOver());
            Assert.False(time.Advance(0));
        }

        [Fact]
        public void ScoresComeFromWhatWasRecorded()
        {
            GameSaveData.ScoreSetting setting = new GameSaveData.ScoreSetting { timeLimit_GetPerformanceScore = 60000 };
            PlayerScoreState score = new PlayerScoreState();
            score.ElapsedTime = 30000;
            score.AddPerformance(12.5f, setting);
            score.RecordCombo(7);
            score.RecordCombo(3);
            score.AddHurt(20.7f);
            score.ComputeScores(setting);

            Assert.Equal(12 + 70, score.TotalScore);
            Assert.Equal(300, score.TimeScore);
            Assert.Equal(-20, score.HurtScore);

            // Performance past the time limit is dropped.
            score.ElapsedTime = 60001;
            score.AddPerformance(5f, setting);
            score.FlushPerformance();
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
            Assert.True(tracker.UpdateCurrentTarget(0));
            Assert.Same(first, tracker.CurrentTarget);

            tracker.AddThreat(second, 105f);
            Assert.False(tracker.UpdateCurrentTarget(0));
            Assert.Same(first, tracker.CurrentTarget);

            tracker.AddThreat(second, 10f);
            Assert.True(tracker.UpdateCurrentTarget(0));
            Assert.Same(first, tracker.CurrentTarget);
            Assert.True(tracker.UpdateCurrentTarget(1000));
            Assert.Same(first, tracker.CurrentTarget);
            Assert.True(tracker.UpdateCurrentTarget(1000));
            Assert.Same(second, tracker.CurrentTarget);

            // A dead target is dropped; the next update picks the other.
            second.life.Change(-100f);
            Assert.False(tracker.UpdateCurrentTarget(0));
            Assert.Null(tracker.CurrentTarget);
            Assert.True(tracker.UpdateCurrentTarget(0));
            Assert.Same(first, tracker.CurrentTarget);
        }
    }
}
