/*
 * Moves each particle toward a point read from the effect's data table, by no more than a fixed
 * distance per update. The constructor takes a table index and a speed from the parameter string,
 * and it rejects an index that falls outside the data array passed in. While the lifetime counter
 * is positive, Update reads the target from the table again on every call before stepping toward
 * it.
 */
using System;
using Microsoft.Xna.Framework;
using Engine.Scene;
using Engine.Base;
using App.Sfx.Core;

namespace Particles.TargetSeek
{
    class TargetSeekModifier : SfxControlBase
    {
        int m_Table;
        float m_Speed;

        public TargetSeekModifier(    SFXData[] data,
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
            if(!Utility.SplitStringGroup(strParams,out paramList)
                || paramList.Length<2)
            {
                throw(new Exception(StringManager.Instance.StaticStrings.StaticParamsError160304));
            }
            m_Table = System.Convert.ToInt32(paramList[0]);
            m_Speed = System.Convert.ToSingle(paramList[1], System.Globalization.CultureInfo.InvariantCulture);

            // The index must lie between 0 and data.Length - 1; otherwise construction throws.
            if (m_Table < 0 || m_Table >= data.Length)
            {
                throw new Exception(StringManager.Instance.StaticStrings.StaticParamsError160332);
            }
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

            Vector3 targetPos = Vector3.Zero;
            // The target is read into a local on every update and is not cached in a field.
            table.GetData(m_Table, ref targetPos);

            Vector3 deltaVec = targetPos - position;
            // Squared lengths are compared, so no square root is needed.
            float lenSQ = Vector3.Dot(deltaVec, deltaVec);
            Vector3 vv;
            // Example: with speed 5, a target 3 units away is reached in one step, while a target
            // 10 units away is approached by 5. A zero gap falls into this branch, so Normalize
            // never sees a zero vector.
            if (lenSQ <= (m_Speed * m_Speed))
            {
                vv = deltaVec;
            }
            else
            {
                deltaVec.Normalize();
                vv = deltaVec * m_Speed;
            }

            position = position + vv;
        }
    }
}
