/*
 * Manages three timed visual effects (inner, middle and outer ring), each held in an EffectSlot
 * that pairs an IGameEffect with an intensity and a countdown in milliseconds. InitEffects must
 * run first: it creates the three effects through the event handler, and Activate and Tick call
 * the effect without a null check. A Play method then starts one ring at a position with a fixed
 * intensity and a 15000 ms duration and switches its effect to a start state. UpdateEffects,
 * called each frame, moves every active ring to the given position and switches a ring to an end
 * state on the frame its time runs out. ReleaseEffects releases all three effects.
 */
using System;
using Microsoft.Xna.Framework;
using com.talrerex.HurricaneXOL.Protocols;


namespace Effects.Aura
{
    /// <summary>
    /// 特效组
    /// </summary>
    [Serializable]
    internal class AuraEffects
    {
        /// <summary>
        /// One effect plus its intensity and remaining time in milliseconds; the slot counts as
        /// active only while RemainingTime is above zero.
        /// </summary>
        [Serializable]
        public class EffectSlot
        {
            public IGameEffect Effect;
            public float Intensity;
            public int RemainingTime;

            public EffectSlot()
            {
                // On construction Effect is still null, so Reset only zeroes the two numbers.
                Reset();
            }

            public void Reset()
            {
                // The slot owns its effect: Reset releases it and drops the reference, so the slot
                // needs a new Effect before it can be activated again.
                if (Effect != null)
                {
                    Effect.Release();
                    Effect = null;
                }
                Intensity = 0;
                RemainingTime = 0;
            }

            public bool IsActive()
            {
                return RemainingTime > 0;
            }

            public float GetIntensity()
            {
                // An expired slot reports zero intensity even though the Intensity field keeps its
                // last value.
                if (RemainingTime <= 0)
                {
                    return 0;
                }
                return Intensity;
            }

            /// <summary>
            /// 更新视觉效果状态
            /// </summary>
            /// <param name="vPosition">坐标</param>
            /// <param name="intensity">强度初始值</param>
            /// <param name="durationMs">持续时间(毫秒)</param>
            public void Activate(ref Vector3 vPosition, float intensity, int durationMs)
            {
                // The countdown is overwritten, not added to, so a second Activate restarts the
                // full duration.
                this.RemainingTime = durationMs;
                this.Intensity = intensity;
                this.Effect.SetState(ref vPosition);

            }


            /// <summary>
            /// 刷新
            /// </summary>
            /// <param name="deltaMs"></param>
            /// <param name="pos"></param>
            /// <returns></returns>
            public bool Tick(int deltaMs, ref Vector3 pos)
            {
                // An inactive slot leaves its effect untouched and reports no expiry.
                if (RemainingTime <= 0)
                {
                    return false;
                }
                // The position is applied even on the tick that expires the slot; for example,
                // with 16 ms left and deltaMs 33 the time drops to -17.
                RemainingTime -= deltaMs;
                Effect.SetState(ref pos);
                if (RemainingTime > 0)
                {
                    return false;
                }
                // Clamping to zero makes the next Tick take the early return, so expiry is
                // reported on exactly one frame.
                RemainingTime = 0;
                return true;
            }


        }

        public EffectSlot InnerRing;
        public EffectSlot MiddleRing;
        public EffectSlot OuterRing;


        public AuraEffects()
        {
            InnerRing = new EffectSlot();
            MiddleRing = new EffectSlot();
            OuterRing = new EffectSlot();
        }

        public void PlayInnerRing(Vector3 vPosition)
        {
            // Activate runs first so the effect is already at the position when its state changes;
            // 15000 ms is fifteen seconds.
            InnerRing.Activate(ref vPosition, 1f, 15000);
            InnerRing.Effect.ChangeTo(
                FeatureSwitches.FeatureFlags.HsrxRflV6Dj(58514), true);
        }

        public void PlayMiddleRing(Vector3 vPosition)
        {
            MiddleRing.Activate(ref vPosition, 1.5f, 15000);
            MiddleRing.Effect.ChangeTo(
                FeatureSwitches.FeatureFlags.HsrxRflV6Dj(58540), true);
        }

        public void PlayOuterRing(Vector3 vPosition)
        {
            OuterRing.Activate(ref vPosition, 0.5f, 15000);
            OuterRing.Effect.ChangeTo(
                FeatureSwitches.FeatureFlags.HsrxRflV6Dj(58566), true);
        }

        /// <summary>
        /// 初始化视觉效果组
        /// </summary>
        /// <param name="gameEventHandler"></param>
        public void InitEffects(IGameEventHandler2 gameEventHandler)
        {
            this.InnerRing.Effect =
                gameEventHandler.CreateEffect(FeatureSwitches.FeatureFlags.HsrxRflV6Dj(58592));

            this.MiddleRing.Effect =
                gameEventHandler.CreateEffect(FeatureSwitches.FeatureFlags.HsrxRflV6Dj(58618));

            this.OuterRing.Effect =
                gameEventHandler.CreateEffect(FeatureSwitches.FeatureFlags.HsrxRflV6Dj(58644));
        }

        /// <summary>
        /// 刷新各特效模块的状态
        /// </summary>
        /// <param name="deltaTimeMs"></param>
        /// <param name="vPosition"></param>
        public void UpdateEffects(int deltaTimeMs, Vector3 vPosition)
        {
            // All three rings receive the same delta and position, and each switches its effect
            // only on the frame Tick reports its expiry.
            if (InnerRing.Tick(deltaTimeMs, ref vPosition))
            {
                InnerRing.Effect.ChangeTo(
                    FeatureSwitches.FeatureFlags.HsrxRflV6Dj(58670), true);
            }

            if (MiddleRing.Tick(deltaTimeMs, ref vPosition))
            {
                MiddleRing.Effect.ChangeTo(
                    FeatureSwitches.FeatureFlags.HsrxRflV6Dj(58696), true);
            }

            if (OuterRing.Tick(deltaTimeMs, ref vPosition))
            {
                OuterRing.Effect.ChangeTo(
                    FeatureSwitches.FeatureFlags.HsrxRflV6Dj(58722), true);
            }
        }

        /// <summary>
        /// 释放视觉效果组
        /// </summary>
        public void ReleaseEffects()
        {
            // After this the slots hold no effects, so InitEffects must run again before any ring
            // is played.
            InnerRing.Reset();
            MiddleRing.Reset();
            OuterRing.Reset();
        }
    }

}
