/*
 * Turns each particle by the same fixed angle on every update where the lifetime counter is
 * positive. The parameter string holds one number in degrees. It is parsed with the invariant
 * culture, so a dot is the decimal separator, and converted to radians once at construction.
 */
using System;
using Microsoft.Xna.Framework;
using Engine.Scene;
using Engine.Base;
using App.Sfx.Core;

namespace Particles.RotationSpin
{
    class RotationSpinModifier : SfxControlBase
    {
        float m_fAngle;

        public RotationSpinModifier( SFXData[] data,
                                                        int Life,
                                                        int updateCount,
                                                        int BeginFrame,
                                                        int EndFrame,
                                                        int Group,
                                                        bool Enable,
                                                        string strParams)
                                                : base(Life,updateCount, BeginFrame, EndFrame, Group)
        {
            //Parse the Params
            m_fAngle = System.Convert.ToSingle(strParams, System.Globalization.CultureInfo.InvariantCulture);

            // Converting here keeps the update down to a single addition.
            m_fAngle = MathHelper.ToRadians(m_fAngle);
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

            rotation += m_fAngle;
            // Wraps by one full turn. Example: 6.2 plus a step of 0.2 gives 6.4, which becomes
            // about 0.117.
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
