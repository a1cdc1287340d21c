using System;
using System.Collections.Generic;
using com.talrerex.HurricaneXOL.Engine;
using com.talrerex.HurricaneXOL.GameLogic;
using com.talrerex.HurricaneXOL.GameLogic.AI;
using com.talrerex.HurricaneXOL.Protocols;

namespace UnderlingCalls
{
    /// <summary>
    /// A unit's awareness of its underlings, and the underling tables every unit reads: the
    /// underlings by name and the cubes (weighted lists of underlings) a leader calls from.
    /// </summary>
    public class SightSensor
    {
        /// <summary>
        /// The underling cubes by name.
        /// </summary>
        [Serializable]
        public class UnderlingCubes
        {
            public FlowActionDB.Cube[] datas = new FlowActionDB.Cube[0];

            /// <summary>
            /// The index of the cube with that name, or -1.
            /// </summary>
            public int GetIndex(string name)
            {
                return Array.FindIndex(this.datas, cube => cube.name == name);
            }
        }

        public static readonly SightSensor Default = new SightSensor();
        public static UnderlingDB UnderlingDatabase = new UnderlingDB();
        public static UnderlingCubes Registry = new UnderlingCubes();

        /// <summary>
        /// Empties the underling tables.
        /// </summary>
        public static void Reset()
        {
            UnderlingDatabase = new UnderlingDB();
            Registry = new UnderlingCubes();
        }

        /// <summary>
        /// Reads the underling tables (chars/UnderlingData.xml, chars/UnderlingCubes.xml); an
        /// unreadable file leaves its table empty.
        /// </summary>
        public void Init()
        {
            UnderlingDatabase = Common.LoadGeneric<UnderlingDB>(PackingOptions.Gamedata, "chars/UnderlingData.xml", "chars/UnderlingData.xml") ?? UnderlingDatabase;
            Registry = Common.LoadGeneric<UnderlingCubes>(PackingOptions.Gamedata, "chars/UnderlingCubes.xml", "chars/UnderlingCubes.xml") ?? Registry;
        }

        public int targetId = -1;
        public int underlingCube = -1;
        public int leadership;
        public int calledCount;
        public readonly List<int> underlings = new List<int>();
        /// <summary>
        /// Underlings this unit has in the battle now.
        /// </summary>
        public int aliveUnderlings;
        private readonly Queue<int> calls = new Queue<int>();

        public void SetTarget(int id)
        {
            this.targetId = id;
        }

        /// <summary>
        /// Takes the underlings (indexes into UnderlingDatabase) the cube names; none for a
        /// negative or unknown cube.
        /// </summary>
        public void LoadUnderlings(int cube)
        {
            this.underlingCube = cube;
            this.underlings.Clear();
            this.calledCount = 0;
            if (cube < 0 || cube >= Registry.datas.Length)
            {
                return;
            }
            foreach (string name in Registry.datas[cube].itemNames)
            {
                int index = UnderlingDatabase.GetIndex(name);
                if (index >= 0)
                {
                    this.underlings.Add(index);
                }
            }
        }

        /// <summary>
        /// Whether underlings can be called on the target now: there are some and the leadership
        /// allows more calls.
        /// </summary>
        public bool CanCallUnderlings()
        {
            return this.targetId >= 0 && this.underlings.Count > 0 && this.calledCount < this.leadership;
        }
    
        /// <summary>
        /// Queues a call of the cube's underlings, as many as the leadership allows beside the
        /// alive ones in the battle (each underling's own count); returns how many.
        /// </summary>
        public int QueueUnderlingCalls(int alive)
        {
            this.calls.Clear();
            foreach (int index in this.underlings)
            {
                for (int i = 0; i < UnderlingDatabase.datas[index].count && alive + this.calls.Count < this.leadership; i++)
                {
                    this.calls.Enqueue(index);
                }
            }
            return this.calls.Count;
        }

        /// <summary>
        /// Queues a call of the underling (an army): its count of units.
        /// </summary>
        public void QueueArmyCall(int index)
        {
            this.calls.Clear();
            for (int i = 0; index >= 0 && i < UnderlingDatabase.datas[index].count; i++)
            {
                this.calls.Enqueue(index);
            }
        }

        /// <summary>
        /// Units queued to be called.
        /// </summary>
        public int GetQueuedCallCount()
        {
            return this.calls.Count;
        }

        /// <summary>
        /// The next queued unit, a fresh unit of its type; false when none is left.
        /// </summary>
        public bool TakeNextCalledUnit(ref UnitInside unit)
        {
            if (this.calls.Count == 0)
            {
                return false;
            }
            UnderlingDB.Data data = UnderlingDatabase.datas[this.calls.Dequeue()];
            unit = new UnitInside();
            unit.InitAsPlayer(CombatAi.ActorBody.UnitDatabase.datas[(int)data.type].MaxLife(int.MaxValue), 1, string.Empty, data.type);
            this.calledCount++;
            return true;
        }
    }
}
