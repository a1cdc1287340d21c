/*
 * Changes each particle's scale using a vector blended per particle between two scale vectors from
 * the parameter string. The operator parameter picks how that vector is applied: add, replace,
 * blend toward it over time, or multiply component by component. Optional parameters default to
 * adding, a linear time curve and a span range of one. Update runs only while the lifetime counter
 * is positive and does not touch position.
 */
using System;
using Microsoft.Xna.Framework;
using Engine.Scene;
using Engine.Base;
using App.Sfx.Core;

namespace Particles.VelocityBlend
{
    class VelocityBlendModifier : SfxControlBase
    {
        Vector3 m_BeginScale;
        Vector3 m_EndScale;

        /// <summary>
        /// When true, one rate blends all three axes, so the result lies on the line between the
        /// two vectors; when false, each axis draws its own rate.
        /// </summary>
        bool m_RandomVector;
        /// <summary>
        /// 1 adds, 2 replaces, 3 blends over time, and any other value multiplies per component;
        /// the default when absent is 1.
        /// </summary>
        int m_Operator;

        /// <summary>
        /// A value of 1 selects the logarithmic time curve in operator 3; anything else is linear.
        /// </summary>
        int m_OffsetType;
        /// <summary>
        /// The range from which each particle picks its time span for operator 3; the default is
        /// (1,1).
        /// </summary>
        Vector2 m_OffsetMax;

        public VelocityBlendModifier(  SFXData[] data,
                                                        int Life,
                                                        int updateCount,
                                                        int BeginFrame,
                                                        int EndFrame,
                                                        int Group,
                                                        bool Enable,
                                                        string strParams)
                                                : base(Life, updateCount, BeginFrame, EndFrame, Group)
        {
            string[] paramList;
            if(  !Utility.SplitStringGroup(strParams,out paramList)
                || paramList.Length<3)
            {
                throw (new Exception(StringManager.Instance.StaticStrings.StaticParamsError160560));
            }

            m_BeginScale = Utility.GetVector3FromString(paramList[0]);
            m_EndScale = Utility.GetVector3FromString(paramList[1]);

            // Any nonzero integer turns on the shared rate; a string that is not an integer makes
            // Convert.ToInt32 throw.
            if (Convert.ToInt32(paramList[2]) == 0)
                m_RandomVector = false;
            else
                m_RandomVector = true;

            if (paramList.Length >= 4)
            {
                m_Operator = Convert.ToInt32(paramList[3]);
            }
            else
            {
                m_Operator = 1;
            }

            if (paramList.Length >= 5)
            {
                m_OffsetType = Convert.ToInt32(paramList[4]);
            }
            else
            {
                m_OffsetType = 0;
            }

            if (paramList.Length >= 6)
            {
                m_OffsetMax = Utility.GetVector2FromString(paramList[5]);
            }
            else
            {
                m_OffsetMax = Vector2.One;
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
                return ;

            float rate = FastFunctions.Instance.FastRand(objectIndex);
            Vector3 vecScale = Vector3.Zero;
            if (m_RandomVector)
            {
                vecScale = m_BeginScale * (1 - rate) + m_EndScale * rate;
            }
            else
            {
                float r1 = FastFunctions.Instance.FastRand(objectIndex + 1);
                float r2 = FastFunctions.Instance.FastRand(objectIndex + 2);
                vecScale.X = m_BeginScale.X * (1 - rate) + m_EndScale.X * rate;
                vecScale.Y = m_BeginScale.Y * (1 - r1) + m_EndScale.Y * r1;
                vecScale.Z = m_BeginScale.Z * (1 - r2) + m_EndScale.Z * r2;
            }

            switch (m_Operator)
            {
                case 1:
                    scale = scale + vecScale;
                    break;

                case 2:
                    scale = vecScale;
                    break;
                case 3:
                {
                    // timeRate grows by 0.04 per allCounter step; for example, 50 gives 2.
                    float timeRate = (float)allCounter * 0.04f;
                    float timeFactor = FastFunctions.Instance.FastRand(objectIndex + 3);
                    // Each particle picks its span between X and Y using a fourth draw at the
                    // object index plus 3.
                    float offsetMax = m_OffsetMax.X * (1 - timeFactor) + m_OffsetMax.Y * timeFactor;
                    float rateFactor = 0;
                    if (m_OffsetType == 1)
                    {
                        // Log curve example: allCounter 225 gives a timeRate of 9, and log10(10)
                        // is 1. A span of 100 gives log10 of 2, so the factor is 0.5.
                        rateFactor = Math.Min(1, (float)Math.Log10(timeRate + 1) / (float)Math.Log10(offsetMax));
                    }
                    else
                    {
                        // Linear example: a timeRate of 2 with a span of 4 gives 0.5. With the
                        // default span of 1, the factor reaches 1 at allCounter 25.
                        rateFactor = Math.Min(1, timeRate / offsetMax);
                    }

                    // A factor of 0 keeps the current scale and a factor of 1 replaces it with the
                    // blended vector; values between mix the two linearly.
                    scale = scale *  (1 - rateFactor) + vecScale * rateFactor;
                    break;
                }
                default:
                    // Example: scale (2,2,2) times (0.5,1,1.5) gives (1,2,3).
                    scale = new Vector3(scale.X * vecScale.X, scale.Y * vecScale.Y, scale.Z * vecScale.Z);
                    break;
            }
        }
    }
}
