using Microsoft.Xna.Framework;
using Engine.Base;
using com.talrerex.HurricaneXOL.Engine;
using com.talrerex.HurricaneXOL.Protocols;

namespace com.talrerex.HurricaneXOL.GameLogic.AI
{
    /// <summary>
    /// An AI unit's movement; the move style table all units read is DB.
    /// </summary>
    public class Move
    {
        /// <summary>
        /// Names of the styles the code asks for.
        /// </summary>
        public static class Style
        {
            public const string strAttackForce = "AttackForce";
        }

        public static MoveDB DB = new MoveDB();

        /// <summary>
        /// Reads chars/MoveData.xml; an unreadable file leaves an empty table.
        /// </summary>
        public static void LoadFile()
        {
            DB = Common.LoadGeneric<MoveDB>(PackingOptions.Gamedata, "chars/MoveData.xml", "chars/MoveData.xml") ?? new MoveDB();
        }

        /// <summary>
        /// A range kept between min and max (distances, or directions in radians).
        /// </summary>
        public struct Range
        {
            public float min;
            public float max;

            public void Init(float min, float max)
            {
                this.min = min;
                this.max = max;
            }
        }

        /// <summary>
        /// Where the unit is heading (a place on a platform), if anywhere.
        /// </summary>
        public class Goal
        {
            public Vector3 position;
            public StageData.Platform platform;
            public bool isSet;

            public void Set(Vector3 position, StageData.Platform platform)
            {
                this.position = position;
                this.platform = platform;
                this.isSet = true;
            }

            public void Clear()
            {
                this.platform = null;
                this.isSet = false;
            }
        }

        /// <summary>
        /// How often the circling choice of a move style is made again.
        /// </summary>
        private const int StyleChangeMs = 2000;

        public int cubeID;
        public float targetDistXY;
        public float targetDistZ;
        public float targetDirectXY;
        public float targetRadius;
        public Range keepTargetDistance;
        public Range keepTargetDirect;
        public float activeRange;
        public float speed;
        public float moveDesire;
        public float forceDirect;
        public float cricleMoveAngle;
        public int aiming;
        public int changeInMS;
        public int updateTimeCount;
        public int styleTimeCount;
        public Skill moveSkill = Skill.Stand;
        public readonly Goal moveGoal = new Goal();

        public void Reset()
        {
            this.SetToDefault(this.cubeID);
            this.ClearTarget(0f);
            this.aiming = 0;
            this.moveGoal.Clear();
        }

        /// <summary>
        /// Takes the move style and restarts its timers, the next change due at once.
        /// </summary>
        public void SetToDefault(int styleIndex)
        {
            this.cubeID = styleIndex;
            this.cricleMoveAngle = 0f;
            this.changeInMS = 0;
            this.updateTimeCount = 0;
            this.styleTimeCount = 0;
            this.moveSkill = Skill.Stand;
        }

        /// <summary>
        /// True, restarting the count, once the time counted reaches the change delay.
        /// </summary>
        public bool TickingOver(int ms)
        {
            if (this.updateTimeCount < this.changeInMS)
            {
                return false;
            }
            this.updateTimeCount = 0;
            return true;
        }

        /// <summary>
        /// Counts the style's own timer down; true each time it runs out.
        /// </summary>
        public bool MoveStyleTickingOver(int ms)
        {
            this.styleTimeCount -= ms;
            if (this.styleTimeCount > 0)
            {
                return false;
            }
            this.styleTimeCount = StyleChangeMs;
            return true;
        }

        /// <summary>
        /// Makes the next movement change due at once.
        /// </summary>
        public void ReadyToUpdate()
        {
            this.updateTimeCount = this.changeInMS;
        }

        /// <summary>
        /// No target: it lies nowhere, ahead along the facing, and there is no wish to move.
        /// </summary>
        public void ClearTarget(float facing)
        {
            this.targetDistXY = 0f;
            this.targetDistZ = 0f;
            this.targetRadius = 0f;
            this.targetDirectXY = facing;
            this.forceDirect = facing;
            this.moveDesire = 0f;
        }

        /// <summary>
        /// Measures the target from its offset and radius and chooses the way to move: toward it
        /// (turned by the circling angle) beyond the kept distance, away from it within it, none
        /// between.
        /// </summary>
        public void SnapTarget(Vector3 offset, float radius)
        {
            this.targetDistXY = Common.GetDistance(offset.X, offset.Y);
            this.targetDistZ = offset.Z;
            this.targetRadius = radius;
            this.targetDirectXY = FastFunctions.FastAtan2(offset.Y, offset.X);
            float distance = this.targetDistXY - radius;
            this.moveDesire = 1f;
            if (distance > this.keepTargetDistance.max)
            {
                this.forceDirect = this.targetDirectXY + this.cricleMoveAngle;
            }
            else if (distance < this.keepTargetDistance.min)
            {
                this.forceDirect = this.targetDirectXY + MathHelper.Pi;
            }
            else
            {
                this.moveDesire = 0f;
            }
        }
    }
}
