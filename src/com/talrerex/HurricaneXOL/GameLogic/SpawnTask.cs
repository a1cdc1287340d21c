using System;
using Microsoft.Xna.Framework;
using com.talrerex.HurricaneXOL.Protocols;

namespace com.talrerex.HurricaneXOL.GameLogic
{
    /// <summary>
    /// One group of units a level spawns: how many, where (start points, a grid or anywhere in
    /// the region), facing which way and doing what.
    /// </summary>
    [Serializable]
    public class SpawnTask
    {
        /// <summary>
        /// A fixed place for one unit.
        /// </summary>
        [Serializable]
        public class StartPoint
        {
            public Vector3 pos;
            public float faceDirect;
            public Skill defaultSkill = Skill.Stand;
            public bool reverse;
        }

        public bool appearAtStart;
        public int remainSpawnNumber;
        public StartPoint[] startPoints;
        public Region region;
        public int rows;
        public int cols;
        public float defaultFaceDirect;
        public Skill defaultSkill = Skill.Stand;
        public UnitPropCube spawnForm = new UnitPropCube();

        /// <summary>
        /// The units this task has still to spawn.
        /// </summary>
        public int RemainSpawnUnits()
        {
            return Math.Max(0, this.remainSpawnNumber);
        }
    }
}
