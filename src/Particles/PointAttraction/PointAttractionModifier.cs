/*
 * Pulls each particle toward one fixed point, given as the first group of the parameter string.
 * Each update moves the position by the remaining gap divided by the lifetime counter from the
 * base class, so the step size depends on how that counter changes between updates.
 */
using System;
using Microsoft.Xna.Framework;
using Engine.Scene;
using Engine.Base;
using App.Sfx.Core;

namespace Particles.PointAttraction
{
    class PointAttractionModifier : SfxControlBase
    {
        Vector3 m_TargetPos;

        public PointAttractionModifier(  SFXData[] data,
                                                        int Life,
                                                        int updateCount,
                                                        int BeginFrame,
                                                        int EndFrame,
                                                        int Group,
                                                        bool Enable,
                                                        string strParams)
                                                : base(Life, updateCount,BeginFrame,EndFrame,Group)
        {
            //Parse the Params
            string[] paramList;
            // Construction throws when the string cannot be split into groups or yields no group;
            // groups after the first are ignored.
            if(!Utility.SplitStringGroup(strParams,out paramList)
                || paramList.Length<1)
            {
                throw(new Exception(StringManager.Instance.StaticStrings.StaticParamsError160490));
            }
            m_TargetPos = Utility.GetVector3FromString(paramList[0]);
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


            Vector3 vv = Vector3.Zero;
            // Example: position (0,0,0), target (10,0,0) and counter 5 give a step of (2,0,0), and
            // a counter of 1 puts the particle exactly on the target. The return above keeps the
            // divisor above zero.
            vv = (m_TargetPos - position) / iCounter;
            position = position + vv;
        }
    }
}
