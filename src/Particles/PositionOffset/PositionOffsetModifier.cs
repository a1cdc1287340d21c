/*
 * Adds a per-particle offset to position. Each axis of the offset is chosen between a begin vector
 * and an end vector, read from the first two parameter groups. The offset is added again on every
 * update where the lifetime counter is positive, so it acts as a constant per-particle drift and
 * not a one-time displacement.
 */
using System;
using Microsoft.Xna.Framework;
using Engine.Scene;
using Engine.Base;
using App.Sfx.Core;


namespace Particles.PositionOffset
{
    class PositionOffsetModifier:SfxControlBase
    {
        Vector3 m_BeginPos;
        Vector3 m_EndPos;

        public PositionOffsetModifier(  SFXData[] data,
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
            string[] paramList;
            // At least two groups, begin and end, are required; otherwise construction throws.
            if(!Utility.SplitStringGroup(strParams,out paramList)
                || paramList.Length<2)
            {
                throw(new Exception(StringManager.Instance.StaticStrings.StaticParamsError160452));
            }
            m_BeginPos = Utility.GetVector3FromString(paramList[0]);
            m_EndPos = Utility.GetVector3FromString(paramList[1]);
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


            // Three draws keyed by the object index and the next two indices let X, Y and Z vary
            // independently of each other.
            float rate = FastFunctions.Instance.FastRand(objectIndex);
            float rate1 = FastFunctions.Instance.FastRand(objectIndex+1);
            float rate2 = FastFunctions.Instance.FastRand(objectIndex+2);
            Vector3 offset = Vector3.Zero;
            // Each axis is a linear blend: rate 0 gives the begin value and rate 1 gives the end
            // value. For example, begin X -2, end X 2 and rate 0.25 give -1.
            offset.X = m_BeginPos.X * (1 - rate) + m_EndPos.X * rate;
            offset.Y = m_BeginPos.Y * (1 - rate1) + m_EndPos.Y * rate1;
            offset.Z = m_BeginPos.Z * (1 - rate2) + m_EndPos.Z * rate2;

            position = position + offset;
        }
    }
}
