using System;
using System.Xml.Serialization;
using Engine.Base;
using com.talrerex.HurricaneXOL.Engine;
using com.talrerex.HurricaneXOL.Protocols;

namespace com.talrerex.HurricaneXOL.GameLogic
{
    /// <summary>
    /// The pose table: every act ("name_UnitType"), its motion, pose keys, timing and per-frame
    /// facing and attack data. Acts are found by the hash of their name.
    /// </summary>
    [Serializable]
    public class NewPoseTable
    {
        /// <summary>
        /// One frame of an act: where the body faces and what it attacks.
        /// </summary>
        [Serializable]
        public class Frame
        {
            public bool keyFace;
            public bool attacking;
            public bool fighting;
            public bool fullRangeAttack;
            public float faceDirect;
            public float damageDirect;
            public float damageDistance;
            public float damageHeight;
            public float damageHeightRange;
            public float damageAngleRange;
            public uint usePart;
        }

        /// <summary>
        /// One act: the motion it plays, its pose keys with their mirror and rotation, timing
        /// and frames.
        /// </summary>
        [Serializable]
        public class Act
        {
            public string name;
            public string motion;
            public int[] poseIds = new int[0];
            public bool[] mirrors = new bool[0];
            public float[] rotations = new float[0];
            public int frameDelay = 50;
            public float frameDelayRand;
            public int skipFrame;
            public Frame[] frames = new Frame[0];

            [XmlIgnore]
            public int nameHash;
        }

        public Act[] acts = new Act[0];

        /// <summary>
        /// Reads the table from the server path when that file exists, else from path, and
        /// hashes the act names.
        /// </summary>
        public void Init(string serverPath, string path)
        {
            string file = !string.IsNullOrEmpty(serverPath) && FileSystem.Instance.FileExist(PackingOptions.Gamedata, serverPath) ? serverPath : path;
            NewPoseTable table = Common.LoadGeneric<NewPoseTable>(PackingOptions.Gamedata, file, file);
            this.acts = table == null ? new Act[0] : table.acts;
            foreach (Act act in this.acts)
            {
                act.nameHash = Utility.GetStringHash(act.name);
            }
        }

        /// <summary>
        /// How many acts have the name hash.
        /// </summary>
        public int TotalAct(int hash)
        {
            return Array.FindAll(this.acts, act => act.nameHash == hash).Length;
        }

        /// <summary>
        /// Moves index to the next act after it with the name hash (start from -1); false, index
        /// unchanged, when there is none.
        /// </summary>
        public bool SearchByName(ref int index, int hash)
        {
            for (int i = index + 1; i < this.acts.Length; i++)
            {
                if (this.acts[i].nameHash == hash)
                {
                    index = i;
                    return true;
                }
            }
            return false;
        }

        public int Length(int act)
        {
            return this.acts[act].frames.Length;
        }

        public int FrameDelay(int act)
        {
            return this.acts[act].frameDelay;
        }

        public float FrameDelayRand(int act)
        {
            return this.acts[act].frameDelayRand;
        }

        public string GetMotionString(int act)
        {
            return this.acts[act].motion;
        }

        public int[] GetActListID(int act)
        {
            return this.acts[act].poseIds;
        }

        public bool[] GetActMirror(int act)
        {
            return this.acts[act].mirrors;
        }

        public float[] GetActRotation(int act)
        {
            return this.acts[act].rotations;
        }

        public int GetSkipFrame(int act)
        {
            return this.acts[act].skipFrame;
        }

        public bool IsKeyFaceFrame(int act, int frame)
        {
            return this.acts[act].frames[frame].keyFace;
        }

        public bool IsAttacking(int act, int frame)
        {
            return this.acts[act].frames[frame].attacking;
        }

        public bool IsFighting(int act, int frame)
        {
            return this.acts[act].frames[frame].fighting;
        }

        public bool IsFullRangeAttack(int act, int frame)
        {
            return this.acts[act].frames[frame].fullRangeAttack;
        }

        public float CurrentFaceDirect(int act, int frame)
        {
            return this.acts[act].frames[frame].faceDirect;
        }

        /// <summary>
        /// A mirrored body attacks toward the mirrored side.
        /// </summary>
        public float CurrentDamageDirect(int act, int frame, bool mirrored)
        {
            float direct = this.acts[act].frames[frame].damageDirect;
            return mirrored ? -direct : direct;
        }

        public float CurrentDamageDistance(int act, int frame)
        {
            return this.acts[act].frames[frame].damageDistance;
        }

        public float CurrentDamageHeight(int act, int frame)
        {
            return this.acts[act].frames[frame].damageHeight;
        }

        public float CurrentDamageHeightRange(int act, int frame)
        {
            return this.acts[act].frames[frame].damageHeightRange;
        }

        public float CurrentDamageAngleRange(int act, int frame)
        {
            return this.acts[act].frames[frame].damageAngleRange;
        }

        /// <summary>
        /// Copies the frame's attacking parts into usePart.
        /// </summary>
        public void CurrentUsePart(int act, int frame, UnitDB.UsePart usePart)
        {
            usePart.parts = this.acts[act].frames[frame].usePart;
        }
    }
}
