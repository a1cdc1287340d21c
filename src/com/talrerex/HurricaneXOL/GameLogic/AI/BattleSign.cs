using Microsoft.Xna.Framework;
using Engine.Base;
using com.talrerex.HurricaneXOL.GameLogic.AI.Activate;
using com.talrerex.HurricaneXOL.Protocols;

namespace com.talrerex.HurricaneXOL.GameLogic.AI
{
    /// <summary>
    /// A battle sign planted in the arena by a leader: it appears, stays around an anchor and
    /// offers its kind's flow actions one at a time to the leader's AI.
    /// </summary>
    public class BattleSign : IDObject
    {
        private const float Radius = 3f;
        private const int AppearMs = 500;
        private const int UseCooldownMs = 3000;
        private const int DecideDelayMs = 1000;
        private const int HoldMs = 2000;

        public int SignIndex = -1;
        public BattleSignDB.Data Data;
        public BattleSignDB.State State;
        public bool Deployed;
        public int Cooldown;
        public int DecideDelay;
        public int HoldTime;
        public int StateTime;
        public int LastUsedTime;
        public int NextProp;
        public Vector3 AnchorPosition;
        public Vector3 FallbackPosition;
        public Vector3 FacingTarget;
        public IGameEffect Effect;

        /// <summary>
        /// Takes the sign kind by index and the effect of its name; an index the table lacks
        /// leaves the sign without data, never used.
        /// </summary>
        public void Setup(int signIndex, IGameEventHandler2 handler)
        {
            this.SignIndex = signIndex;
            this.Data = signIndex < BattleSigns.Registry.datas.Length ? BattleSigns.Registry.datas[signIndex] : null;
            this.Effect = this.Data == null ? null : handler.CreateEffect(this.Data.name);
            this.Reset();
        }

        /// <summary>
        /// Takes the sign away: not deployed, timers and offered actions restarted.
        /// </summary>
        public void Reset()
        {
            this.Deployed = false;
            this.State = BattleSignDB.State.Disappear;
            this.Cooldown = 0;
            this.DecideDelay = DecideDelayMs;
            this.HoldTime = HoldMs;
            this.NextProp = 0;
            if (this.Effect != null)
            {
                this.Effect.Deactivate();
            }
        }

        /// <summary>
        /// Advances the sign's state; true while it is deployed.
        /// </summary>
        public bool Update(int ms, Vector3 ownerPosition, float ownerFacing)
        {
            this.StateTime += ms;
            if (this.State == BattleSignDB.State.Appear && this.StateTime >= AppearMs)
            {
                this.State = BattleSignDB.State.Stay;
            }
            return this.Deployed;
        }

        /// <summary>
        /// Plants the sign ahead of its owner (behind when flipped).
        /// </summary>
        public void Deploy(Vector3 position, bool flipped, float facing)
        {
            float direction = flipped ? facing + MathHelper.Pi : facing;
            this.FallbackPosition = position;
            this.Place(position + Radius * new Vector3(FastFunctions.Instance.FastCos(direction), FastFunctions.Instance.FastSin(direction), 0f), position);
            this.Deployed = true;
            this.State = BattleSignDB.State.Appear;
            this.StateTime = 0;
            if (this.Effect != null)
            {
                this.Effect.Activate();
            }
        }

        public bool Contains(Vector3 position)
        {
            return Common.DistanceIn(Radius, position.X - this.AnchorPosition.X, position.Y - this.AnchorPosition.Y);
        }

        public bool IsNear(Vector3 position)
        {
            return Common.DistanceIn(2f * Radius, position.X - this.AnchorPosition.X, position.Y - this.AnchorPosition.Y);
        }

        /// <summary>
        /// The next action the sign offers; false when all have been offered.
        /// </summary>
        public bool TryPickProp(ref BattleSignDB.Prop prop)
        {
            if (this.Data == null || this.NextProp >= this.Data.props.Length)
            {
                return false;
            }
            prop = this.Data.props[this.NextProp];
            return true;
        }

        /// <summary>
        /// The offered action was taken: the next one waits for the cooldown and decide delay.
        /// </summary>
        public void MarkUsed(int time)
        {
            this.LastUsedTime = time;
            this.NextProp++;
            this.Cooldown = UseCooldownMs;
            this.DecideDelay = DecideDelayMs;
        }

        /// <summary>
        /// Puts the sign at position, turned toward target.
        /// </summary>
        public void Place(Vector3 position, Vector3 target)
        {
            this.AnchorPosition = position;
            this.FacingTarget = target;
            if (this.Effect != null)
            {
                this.Effect.SetState(ref this.AnchorPosition, FastFunctions.FastAtan2(target.Y - position.Y, target.X - position.X));
            }
        }

        /// <summary>
        /// Keeps the sign shown where it is.
        /// </summary>
        public void Refresh()
        {
            if (this.Effect != null && !this.Effect.IsActive)
            {
                this.Effect.Activate();
            }
        }

        /// <summary>
        /// Moves the anchor to the target, the old anchor becoming the fallback; the kept
        /// distance is widened to reach it.
        /// </summary>
        public void Reposition(Vector3 target, ref Move.Range keepDistance, float extra)
        {
            this.FallbackPosition = this.AnchorPosition;
            this.Place(target, target);
            keepDistance.max = System.Math.Max(keepDistance.max, Radius + extra);
            this.HoldTime = HoldMs;
        }
    }
}
