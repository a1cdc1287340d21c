/*
 * Eases each particle's scale, not its position, toward a per-particle target vector. Each axis of
 * the target is blended between two vectors from the parameter string. On every update with a
 * positive lifetime counter, the scale moves by the remaining gap divided by that counter, and the
 * position argument is not touched.
 */
using System;
using Microsoft.Xna.Framework;
using Engine.Scene;
using Engine.Base;
using App.Sfx.Core;

namespace Particles.RandomPosition
{
    class RandomPositionTarget : SfxControlBase
    {
        Vector3 m_BeginPos;
        Vector3 m_EndPos;

        public RandomPositionTarget(     SFXData[] data,
                                                int Life,
                                                int updateCount,
                                                int BeginFrame,
                                                int EndFrame,
                                                int Group,
                                                bool Enable,
                                                string strParams)
                                                : base(Life,updateCount,BeginFrame,EndFrame,Group)
        {
            //Parse the Params
            string[] paramList;
            // Begin and end are required; fewer than two groups, or a string that cannot be split,
            // throws during construction.
            if(!Utility.SplitStringGroup(strParams,out paramList)
                || paramList.Length<2)
            {
                throw(new Exception(StringManager.Instance.StaticStrings.StaticParamsError160256));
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

            // Separate draws at the object index plus 0, 1 and 2 let each axis pick its own point
            // in the range.
            float rate = FastFunctions.Instance.FastRand(objectIndex);
            float rate1 = FastFunctions.Instance.FastRand(objectIndex + 1);
            float rate2 = FastFunctions.Instance.FastRand(objectIndex + 2);

            Vector3 targetPos = Vector3.Zero;
            targetPos.X = m_BeginPos.X * (1 - rate) + m_EndPos.X * rate;
            targetPos.Y = m_BeginPos.Y * (1 - rate1) + m_EndPos.Y * rate1;
            targetPos.Z = m_BeginPos.Z * (1 - rate2) + m_EndPos.Z * rate2;

            Vector3 vv = Vector3.Zero;
            // Example: scale (1,1,1), target (3,1,1) and counter 4 give a step of (0.5,0,0). With
            // a counter of 1 the scale lands exactly on the target.
            vv = (targetPos - scale) / iCounter;
            scale = scale + vv;
            
        }
    }
}
