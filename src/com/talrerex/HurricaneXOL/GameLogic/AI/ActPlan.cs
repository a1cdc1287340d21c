using System;
using System.Collections.Generic;
using System.Linq;
using Engine.Base;
using com.talrerex.HurricaneXOL.Engine;
using com.talrerex.HurricaneXOL.Protocols;

namespace com.talrerex.HurricaneXOL.GameLogic.AI
{
    /// <summary>
    /// An AI unit's plan of flow actions; the flow action table all plans read is DB.
    /// </summary>
    public class ActPlan
    {
        public static FlowActionDB DB = new FlowActionDB();

        /// <summary>
        /// Reads chars/ActPlan.xml; an unreadable file leaves an empty table.
        /// </summary>
        public static void LoadFile()
        {
            DB = Common.LoadGeneric<FlowActionDB>(PackingOptions.Gamedata, "chars/ActPlan.xml", "chars/ActPlan.xml") ?? new FlowActionDB();
        }

        /// <summary>
        /// How long a decided plan may wait for its target to come in range.
        /// </summary>
        public const int DefaultTimeLimit = 3000;

        public FlowActionDB.Item flowAction;
        public bool performing;
        public int curStep;
        public int timeLimit;
        public int failCount;

        /// <summary>
        /// Picks an item of the cube, weighted by its chances, among those whose target range
        /// the geometry meets; false, plan unchanged, when none fits.
        /// </summary>
        public bool Decide(int cubeIndex, bool air, float distXY, float radius, float distZ, float relativeDirect)
        {
            return this.Choose(cubeIndex, item => item.TargetInRange(air, distXY, radius, distZ, relativeDirect));
        }

        /// <summary>
        /// Picks an item of the cube by chance alone, to be started once the target is in range.
        /// </summary>
        public bool Decide(int cubeIndex)
        {
            return this.Choose(cubeIndex, item => true);
        }

        private bool Choose(int cubeIndex, Predicate<FlowActionDB.Item> fits)
        {
            if (cubeIndex < 0 || cubeIndex >= DB.cubes.Length)
            {
                return false;
            }
            FlowActionDB.Cube cube = DB.cubes[cubeIndex];
            List<int> items = new List<int>();
            List<int> chances = new List<int>();
            for (int i = 0; i < cube.itemNames.Length; i++)
            {
                int item = DB.GetItemIndex(cube.itemNames[i]);
                if (item >= 0 && fits(DB.items[item]))
                {
                    items.Add(item);
                    chances.Add(Math.Max(1, cube.chances[i]));
                }
            }
            if (items.Count == 0)
            {
                return false;
            }
            int roll = FastFunctions.Instance.FastRandInt() % chances.Sum();
            int pick = 0;
            while (roll >= chances[pick])
            {
                roll -= chances[pick++];
            }
            this.Input(items[pick]);
            return true;
        }

        /// <summary>
        /// Sets the flow action by index, decided but not started.
        /// </summary>
        public void Input(int itemIndex)
        {
            this.flowAction = DB.items[itemIndex];
            this.performing = false;
            this.curStep = 0;
            this.timeLimit = DefaultTimeLimit;
        }

        /// <summary>
        /// True when a plan is decided and waits to start.
        /// </summary>
        public bool Got()
        {
            return this.flowAction != null && !this.performing;
        }

        /// <summary>
        /// Starts the decided plan at its first step.
        /// </summary>
        public bool Start()
        {
            if (!this.Got() || this.flowAction.steps.Length == 0)
            {
                return false;
            }
            this.performing = true;
            this.curStep = 0;
            return true;
        }

        public void Clear()
        {
            this.flowAction = null;
            this.performing = false;
            this.curStep = 0;
        }

        public void Terminate()
        {
            this.Clear();
        }

        public void Fail()
        {
            this.failCount++;
        }

        /// <summary>
        /// Counts the wait down; true once it has run out.
        /// </summary>
        public bool CheckTimeLimit(int ms)
        {
            this.timeLimit -= ms;
            return this.timeLimit <= 0;
        }
    }
}
