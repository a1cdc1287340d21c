/*
 * Spins each particle by a per-particle angle chosen between two limits given in degrees. The
 * angle is added to rotation on every update with a positive lifetime counter, so each particle
 * turns at its own constant rate. The result is wrapped by one full turn once it passes plus or
 * minus two pi.
 */
using Microsoft.Xna.Framework;
using Engine.Scene;
using Engine.Base;
using App.Sfx.Core;

namespace Particles.RandomRotation
{
    class RandomRotationModifier : SfxControlBase
    {
        Vector2 m_AngleRange;

        public RandomRotationModifier( SFXData[] data,
                                                        int Life,
                                                        int updateCount,
                                                        int BeginFrame,
                                                        int EndFrame,
                                                        int Group,
                                                        bool Enable,
                                                        string strParams)
                                                : base(Life, updateCount, BeginFrame, EndFrame, Group)
        {
            //Parse the Params
            m_AngleRange = Utility.GetVector2FromString(strParams);

            // The limits are stored in radians so the update can add them straight to rotation.
            m_AngleRange.X = MathHelper.ToRadians(m_AngleRange.X);
            m_AngleRange.Y = MathHelper.ToRadians(m_AngleRange.Y);
        }

        //update process
        public override void Update(SFXDataTable table,
            ref float rotation, ref Vector4 color, ref Vector3 scale,
            ref Quaternion direction, ref Vector3 position,
            int allCounter, int curCounter, int widthIndex,
            int objectIndex, int group)
        {
                    //Check The Counter
            int iCounter = ComputeLifetime(allCounter, objectIndex);
            if (iCounter <= 0)
                return;

            float rate = FastFunctions.Instance.FastRand(objectIndex);
            // Example: limits of 0 and 90 degrees with rate 0.5 give 45 degrees, about 0.785
            // radians, per update.
            float angle = (1 - rate) * m_AngleRange.X + rate * m_AngleRange.Y;

            rotation += angle;
            // Only one turn is removed per update, so rotation stays within range only while each
            // step is smaller than a full turn.
            if (rotation >= 2 * MathHelper.Pi)
            {
                rotation -= 2 * MathHelper.Pi;
            }
            else if (rotation <= -2 * MathHelper.Pi)
            {
                rotation += 2 * MathHelper.Pi;
            }
        }
    }
}
