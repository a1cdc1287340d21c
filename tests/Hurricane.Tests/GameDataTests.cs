/*
 * Loads real game data from the Content folder next to the test binaries and checks lookups,
 * timing and persistence built on it. The constructor points the shared FileSystem at that folder
 * and maps its categories before each fact, so every fact reads from the same tables. The large
 * fact loads unit, pose and skill tables, then binds each skill's acts to pose indices before
 * querying, the same binding order the game uses. Other facts drive a tip control and an input
 * event buffer with explicit times, round-trip a save through the game context and
 * DataContractSerializer, and test platform collision.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using Microsoft.Xna.Framework;
using Xunit;
using Engine.Base;
using com.talrerex.HurricaneXOL.Engine;
using com.talrerex.HurricaneXOL.GameLogic;
using com.talrerex.HurricaneXOL.GameLogic.AI;
using com.talrerex.HurricaneXOL.Protocols;
using UnderlingCalls;

// FileSystem is one shared instance whose root and packing mode ContentTests switches while it
// runs, so test classes must not run side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Hurricane.Tests
{
    public class GameDataTests
    {
        public GameDataTests()
        {
            // xUnit makes a new instance for each fact, so the root is set again before every
            // test.
            FileSystem.BaseRoot = AppContext.BaseDirectory + "Content/";
            // Categories are mapped only after the root is set, since they are read from under it.
            FileSystem.Instance.MapCategories();
        }

        [Fact]
        public void TablesLoadFromContentAndAnswerLookups()
        {
            UnitDB units = Common.LoadGeneric<UnitDB>(PackingOptions.Gamedata, "chars/UnitData.xml", Common.MsgID.LoadSumRoleTable);
            UnitDB.Data hero = units.datas[(int)UnitDB.Type.Hero];
            Assert.Equal(0.5f, hero.Radius(99999));
            // A missing file gives null rather than an exception.
            Assert.Null(Common.LoadGeneric<UnitDB>(PackingOptions.Gamedata, "chars/Missing.xml", Common.MsgID.LoadSumRoleTable));

            NewPoseTable poses = new NewPoseTable();
            poses.Init(GlobalVariables.Instance.UnitActServerPath, GlobalVariables.Instance.UnitActPath);
            // Pose acts are keyed by the hash of "act_owner", here Stand for Hero.
            int standHash = Utility.GetStringHash("Stand_Hero");
            int index = -1;
            Assert.Equal(1, poses.TotalAct(standHash));
            // SearchByName steps from the index it is given to the next match; Stand_Hero has one
            // act, so the second call fails and index stays at 0.
            Assert.True(poses.SearchByName(ref index, standHash));
            Assert.False(poses.SearchByName(ref index, standHash));
            Assert.Equal(0, index);
            Assert.Equal(0, poses.TotalAct(Utility.GetStringHash("Stand_Pot")));

            // Bound as HurricaneDB.LoadSkillData binds each skill's acts to the pose table.
            SkillDB skillTable = Common.LoadGeneric<SkillDB>(PackingOptions.Gamedata, "chars/SkillData.xml", Common.MsgID.LoadSumRoleTable);
            // Skills are stored by their enum value, which must be below 446.
            SkillDB.SkillData[] skills = new SkillDB.SkillData[446];
            foreach (SkillDB.SkillData skill in skillTable.datas)
            {
                skill.FillActIndexerFromVersion2(units);
                foreach (ActIndexer indexer in skill.actIndexers)
                {
                    int hash = Utility.GetStringHash(indexer.actName + "_" + indexer.belong);
                    // The id array is sized to the number of acts with this name before it is
                    // filled.
                    indexer.actId = new int[poses.TotalAct(hash)];
                    // act starts at -1 so the first search returns the first match; each further
                    // success writes the next match and advances count.
                    for (int act = -1, count = 0; poses.SearchByName(ref act, hash); count++)
                        indexer.actId[count] = act;
                }
                skills[(int)skill.skill] = skill;
                // Adjust runs after the skill's acts are bound.
                skill.Adjust();
            }
            ActIndexer bound = null;
            // A hero's Move resolves to pose index 1, and bound is set to the indexer it used.
            Assert.Equal(1, skills[(int)Skill.Move].GetPoseTableIndex(hero, 7, ref bound));
            Assert.Equal("Move", bound.actName);
            Assert.Equal("Move", poses.GetMotionString(1));
            Assert.Empty(skills[(int)Skill.Stand].comboSet);
            // The Pot has no Stand act, as TotalAct showed above, so the lookup gives -1.
            Assert.Equal(-1, skills[(int)Skill.Stand].GetPoseTableIndex(new UnitDB.Data { type = UnitDB.Type.Pot }, 0));

            // The sensor's static state is reset before Init so data left from an earlier run does
            // not carry over.
            SightSensor.Reset();
            SightSensor.Default.Init();
            Assert.Equal(0, SightSensor.UnderlingDatabase.GetIndex("Soldier"));
            Assert.Equal(-1, SightSensor.UnderlingDatabase.GetIndex("Nobody"));

            ActPlan.LoadFile();
            // The first entry of each table has index 0, and an unknown name gives -1.
            Assert.Equal(0, ActPlan.DB.GetCubeIndex("Default"));
            Assert.Equal(0, ActPlan.DB.GetItemIndex("Stand"));
            Assert.Equal(-1, ActPlan.DB.GetCubeIndex("Nothing"));

            Move.LoadFile();
            Assert.Equal(0, Move.DB.GetIndex(Move.Style.strAttackForce));
            Assert.Equal(-1, Move.DB.GetIndex("Nowhere"));

            StageData stage = new StageData { platforms = new[] { new StageData.Platform { name = "Ground" }, new StageData.Platform { name = "Roof" } } };
            // Platforms are found by name in array order.
            Assert.Equal(1, stage.GetPlatformIndex("Roof"));
            Assert.True(stage.GetPlatformIndex("Cellar") < 0);
        }

        [Fact]
        public void LabelIsFoundById()
        {
            LabelDB labels = Common.LoadGeneric<LabelDB>(PackingOptions.Gamedata, "Content.Gamedata.Databases.LabelDB.bin", "label table");
            int index = -1;
            Assert.True(labels.GetIndex("Label_Stand", ref index));
            Assert.Equal(0, index);
            index = 5;
            // A failed lookup returns false and sets index to 0, replacing the 5 put there first.
            Assert.False(labels.GetIndex("Label_None", ref index));
            Assert.Equal(0, index);
        }

        [Fact]
        public void TipControlRunsNodesOverTheirTimes()
        {
            // The fade lowers alpha by 1 per second for 1000 ms, the shake swings alpha with
            // radius 0.5 once per second, and the flash repeats every 500 ms, shown for the first
            // 200.
            TipDB.Control.Node fade = new TipDB.Control.Node { duration = 1000, alpha = new TipDB.Control.Node.Alpha { speed = -1f } };
            TipDB.Control.Node shake = new TipDB.Control.Node { duration = 1000, alphaShake = new TipDB.Control.Node.AlphaShake { circlePerSec = 1f, radius = 0.5f } };
            TipDB.Control.Node flash = new TipDB.Control.Node { duration = 1000, flash = new TipDB.Control.Node.Flash { interval = 500, showDuration = 200 } };
            // This node starts at 2000 ms, after the control's 1200 ms end, so its fast alpha
            // never applies.
            TipDB.Control.Node late = new TipDB.Control.Node { startTime = 2000, duration = 100, alpha = new TipDB.Control.Node.Alpha { speed = 100f } };
            TipDB.Control control = new TipDB.Control { duration = 1200, nodes = new[] { fade, shake, flash, late } };
            TipDB.TipState state = new TipDB.TipState();

            // Update takes a start time and a step in ms; 250 ms of fading takes alpha from 1 to
            // 0.75, and 250 is past the flash's 200 ms show time.
            Assert.True(control.Update(0, 250, ref state));
            Assert.Equal(0.75f, state.alpha, 4);
            Assert.True(state.flashHide);
            // At 500 ms the fade has reached 0.5, the shake is half a cycle in at -0.5, and a new
            // flash period has begun.
            Assert.True(control.Update(250, 250, ref state));
            Assert.Equal(0.5f, state.alpha, 4);
            Assert.Equal(-0.5f, state.alphaAdd, 4);
            Assert.False(state.flashHide);
            // The fade ends 250 ms into this step and gets only that part.
            Assert.True(control.Update(750, 500, ref state));
            Assert.Equal(0.25f, state.alpha, 4);
            // At 1200 ms the control's duration is over, so Update returns false.
            Assert.False(control.Update(1200, 10, ref state));
        }

        [Fact]
        public void EventBufferFindsDoubleTapWithinWindow()
        {
            ControlDB.EventBuffer buffer = new ControlDB.EventBuffer();
            // An empty buffer has no events.
            Assert.False(buffer.EventCheck(ControlDB.Button.A, ControlDB.ButtonEvent.Press, 0, 0));
            buffer.NewEvent(ControlDB.Button.A, ControlDB.ButtonEvent.Press);
            // Each Update ages the stored events by its argument in ms.
            buffer.Update(50);
            buffer.NewEvent(ControlDB.Button.A, ControlDB.ButtonEvent.Release);
            buffer.Update(50);
            buffer.NewEvent(ControlDB.Button.A, ControlDB.ButtonEvent.Press);

            // The earlier press is 100 ms old: inside (50, 200], outside (50, 80].
            Assert.True(buffer.EventCheck(ControlDB.Button.A, ControlDB.ButtonEvent.Press, 50, 200));
            Assert.False(buffer.EventCheck(ControlDB.Button.A, ControlDB.ButtonEvent.Press, 50, 80));
            // The release is 50 ms old, inside (0, 60].
            Assert.True(buffer.EventCheck(ControlDB.Button.A, ControlDB.ButtonEvent.Release, 0, 60));
            Assert.False(buffer.EventCheck(ControlDB.Button.B, ControlDB.ButtonEvent.Press, 0, 0));

            // 150 B presses overflow the buffer, which holds 100 nodes, so the A events drop out.
            for (int i = 0; i < 150; i++)
                buffer.NewEvent(ControlDB.Button.B, ControlDB.ButtonEvent.Press);
            Assert.Equal(100, buffer.sumNode);
            Assert.False(buffer.EventCheck(ControlDB.Button.A, ControlDB.ButtonEvent.Press, 0, 0));
        }

        [Fact]
        public void SaveRecordReadsBackTheSame()
        {
            GameSaveData save = AppHost.GameContext.GetInstance().GameSaveData;
            // The save belongs to the shared game context, so it is reset before the fields are
            // set.
            save.ResetData();
            save.storyRecrod.tutorialModeOn = true;
            save.storyRecrod.tutorialFlags.SetFlag(3, true);
            save.storyRecrod.diffLevel = GameSaveData.DifficultyLevel.Hard;
            save.storyRecrod.lastScrollIndex = 2;
            save.storyRecrod.lastLevelIndex = 4;
            save.storyRecrod.gold = 1234;
            GameSaveData.StoryModeRecord.LevelRecord level = new GameSaveData.StoryModeRecord.LevelRecord { ID = 77, bestTotal = 9000, bestrankhard = 3, coopPassed = true };
            level.missionClearFlags.SetFlag(6, true);
            save.storyRecrod.levelRecords.Add(level.ID, level);
            save.archievements[10] = true;

            MemoryStream stream = new MemoryStream();
            // SaveGameData writes the data-contract form, which is why a plain
            // DataContractSerializer can read it back.
            AppHost.GameContext.GetInstance().SaveGameData(stream);
            stream.Position = 0;
            GameSaveData read = (GameSaveData)new DataContractSerializer(typeof(GameSaveData)).ReadObject(stream);

            Assert.True(read.storyRecrod.tutorialModeOn);
            Assert.Equal(save.storyRecrod.tutorialFlags.Data, read.storyRecrod.tutorialFlags.Data);
            Assert.Equal(GameSaveData.DifficultyLevel.Hard, read.storyRecrod.diffLevel);
            Assert.Equal((2, 4, 1234), (read.storyRecrod.lastScrollIndex, read.storyRecrod.lastLevelIndex, read.storyRecrod.gold));
            GameSaveData.StoryModeRecord.LevelRecord readLevel = read.storyRecrod.levelRecords[77];
            Assert.Equal((77, 9000, 3, true), (readLevel.ID, readLevel.bestTotal, readLevel.bestrankhard, readLevel.coopPassed));
            Assert.True(readLevel.missionClearFlags.IsFlagEnabled(6));
            // xUnit compares the two arrays element by element.
            Assert.Equal(save.archievements, read.archievements);
            Assert.Equal(save.Vibration, read.Vibration);
        }

        [Fact]
        public void PlatformCollisionStopsAtTheFirstWall()
        {
            StageData.Platform platform = new StageData.Platform
            {
                barriers = new[]
                {
                    new StageData.Barrier { start = new Vector2(-5f, -3f), end = new Vector2(5f, -3f) },
                    new StageData.Barrier { start = new Vector2(-5f, 0f), end = new Vector2(5f, 0f) },
                },
            };
            Vector2 delta = new Vector2(0f, -4f);
            // The barrier at y = 0 is hit first on the way down from y = 2; delta shrinks to -1.5,
            // stopping 0.5 above it, and its index 1 is returned.
            Assert.Equal(1, platform.CollisionTest(new Vector2(0f, 2f), ref delta, 0.5f));
            Assert.Equal(-1.5f, delta.Y, 4);
            delta = new Vector2(0f, -4f);
            // At x = 10 the path misses both barriers, which span x from -5 to 5, so -1 comes back
            // and delta is unchanged.
            Assert.Equal(-1, platform.CollisionTest(new Vector2(10f, 2f), ref delta));
            Assert.Equal(-4f, delta.Y);
        }
    }
}
