/*
 * Eases each particle toward a target point picked per particle inside the box spanned by two
 * vectors from the parameter string. On every update where the lifetime counter is positive, the
 * position moves by the remaining gap divided by that counter. This works like a point attraction
 * whose target differs per particle, and when both vectors are equal the single point is used
 * directly.
 */
using System;
using Microsoft.Xna.Framework;
using Engine.Scene;
using Engine.Base;
using App.Sfx.Core;

namespace Particles.PositionRangeSeek
{
    class PositionRangeSeekModifier : SfxControlBase
    {
        Vector3 m_BeginPos;
        Vector3 m_EndPos;

        public PositionRangeSeekModifier( SFXData[] data,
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
            // Begin and end are both required; fewer than two groups, or a string that cannot be
            // split, throws during construction.
            if (!Utility.SplitStringGroup(strParams, out paramList)
                || paramList.Length < 2)
            {
                throw (new Exception(StringManager.Instance.StaticStrings.StaticParamsError160528));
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
            //Check the counter
            int iCounter = ComputeLifetime(allCounter, objectIndex);
            if (iCounter <= 0)
                return;

            Vector3 targetPos = Vector3.Zero;
            // Equal corners make every blend give the same point, so the random draws are skipped.
            if (m_BeginPos == m_EndPos)
            {
                targetPos = m_BeginPos;
            }
            else
            {
                // Draws at consecutive indices choose X, Y and Z independently. Example: rate 0.5
                // on every axis with corners (0,0,0) and (4,2,6) gives the target (2,1,3).
                float rate = FastFunctions.Instance.FastRand(objectIndex);
                float rate1 = FastFunctions.Instance.FastRand(objectIndex + 1);
                float rate2 = FastFunctions.Instance.FastRand(objectIndex + 2);
                targetPos.X = m_BeginPos.X * (1 - rate) + m_EndPos.X * rate;
                targetPos.Y = m_BeginPos.Y * (1 - rate1) + m_EndPos.Y * rate1;
                targetPos.Z = m_BeginPos.Z * (1 - rate2) + m_EndPos.Z * rate2;
            }

            Vector3 vv = Vector3.Zero;
            // Example: a gap of (6,0,0) with counter 3 gives a step of (2,0,0). The earlier return
            // keeps the counter from being zero here.
            vv = (targetPos - position) / iCounter;
            position = position + vv;
        }
    }
}
