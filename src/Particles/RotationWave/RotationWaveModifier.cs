/*
 * Sets each particle's rotation from its place along a row, not from time: rotation becomes a base
 * angle plus a spread angle scaled by curCounter over widthIndex. Both angles come from the
 * parameter string in degrees and are stored in radians. Any earlier rotation value is
 * overwritten, not added to.
 */
using System;
using Microsoft.Xna.Framework;
using Engine.Scene;
using Engine.Base;
using App.Sfx.Core;

namespace Particles.RotationWave
{
    class RotationWaveModifier : SfxControlBase
    {
        float m_Angle;
        float m_Base;
        
        public RotationWaveModifier(  SFXData[] data,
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
            string[] paramList;
            // Both the spread and the base angle are required; fewer than two groups throws during
            // construction.
            if(!Utility.SplitStringGroup(strParams,out paramList)
                || paramList.Length<2)
            {
                throw(new Exception(StringManager.Instance.StaticStrings.StaticParamsError160288));
            }
            m_Angle = System.Convert.ToSingle(paramList[0], System.Globalization.CultureInfo.InvariantCulture);
            m_Base = System.Convert.ToSingle(paramList[1], System.Globalization.CultureInfo.InvariantCulture);

            m_Angle = MathHelper.ToRadians(m_Angle);
            m_Base = MathHelper.ToRadians(m_Base);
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

            // m_Angle * curCounter is a float, so the division is done in floating point. Example:
            // base 0, spread 90 degrees, curCounter 2 and widthIndex 4 give pi/4. A widthIndex of
            // zero gives a non-finite value instead of an exception.
            rotation = m_Base + m_Angle * curCounter / widthIndex;
            

            // Wraps once by a full turn, so results just past plus or minus two pi fold back into
            // range.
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
