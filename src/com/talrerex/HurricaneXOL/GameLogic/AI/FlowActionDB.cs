using System;

namespace com.talrerex.HurricaneXOL.GameLogic.AI
{
    /// <summary>
    /// The AI's flow actions (scripted attack sequences) and the cubes that group them by name.
    /// </summary>
    [Serializable]
    public class FlowActionDB
    {
        /// <summary>
        /// Where the target stands for an action to start.
        /// </summary>
        public enum ActRegion
        {
            Near,
            Middle,
            Far,
        }

        /// <summary>
        /// One step: the skill to use, how, and when to move on or branch.
        /// </summary>
        [Serializable]
        public class Step
        {
            public bool traceTarget;
            public Skill useSkill = Skill.Stand;
            public int startFrame;
            public float direct;
            public bool reverse;
            public float dashSpeed;
            public float dashSpeedByDistance;
            public Voice voice = Voice.Max;
            public int specialVoice = -1;
            public int changeToFlowActionID = -1;
            public bool changeToFlowAction_Touch;
            public bool changeToFlowAction_Hit;
            public int changeToFlowAction_AfterFrame;
            public int endinFrame;
            public bool continueWithHitTarget;
            public int skipToStepIndex = -1;

            /// <summary>
            /// The dash speed, plus a share of the planar distance to the target.
            /// </summary>
            public float DashSpeed(float targetDistXY, float targetDistZ)
            {
                return this.dashSpeed + this.dashSpeedByDistance * targetDistXY;
            }
        }

        /// <summary>
        /// A named sequence of steps and the target position it needs.
        /// </summary>
        [Serializable]
        public class Item
        {
            public string name;
            public bool interruptByAIChange;
            public bool terminateByThreat;
            public bool inAir;
            public float minDistance;
            public float maxDistance = float.MaxValue;
            public float maxDistanceZ = float.MaxValue;
            public float maxAngle = MathF.PI;
            public Step[] steps = new Step[0];

            /// <summary>
            /// Whether a target at that distance (edge to edge), height and relative direction
            /// suits the action, with the actor in the air or not as it needs.
            /// </summary>
            public bool TargetInRange(bool air, float distXY, float radius, float distZ, float relativeDirect)
            {
                float distance = distXY - radius;
                return air == this.inAir && distance >= this.minDistance && distance <= this.maxDistance
                    && Math.Abs(distZ) <= this.maxDistanceZ && Math.Abs(Protocols.Common.NormalizeAngleLR(relativeDirect)) <= this.maxAngle;
            }
        }

        /// <summary>
        /// A named choice of items, each with its chance.
        /// </summary>
        [Serializable]
        public class Cube
        {
            public string name;
            public string[] itemNames = new string[0];
            public int[] chances = new int[0];
        }

        public Item[] items = new Item[0];
        public Cube[] cubes = new Cube[0];

        /// <summary>
        /// The index of the cube with that name, or -1.
        /// </summary>
        public int GetCubeIndex(string name)
        {
            return Array.FindIndex(this.cubes, cube => cube.name == name);
        }

        /// <summary>
        /// The index of the item with that name, or -1.
        /// </summary>
        public int GetItemIndex(string name)
        {
            return Array.FindIndex(this.items, item => item.name == name);
        }
    }
}
