/*
 * Builds a per-particle color vector between two four-component bounds, then either adds it to the
 * particle's color or replaces the color with it. The constructor reads begin, end and a
 * blend-mode flag, plus an optional operator and an optional fade time; missing options default to
 * adding and to no fade. On each update with a positive lifetime counter, Update blends the
 * bounds, can scale the result down as allCounter grows, and then applies it.
 */
using System;
using Microsoft.Xna.Framework;
using Engine.Scene;
using Engine.Base;
using App.Sfx.Core;

namespace Particles.RandomColorFade
{
    class ColorFadeModifier: SfxControlBase
    {
        Vector4 m_BeginPos;
        Vector4 m_EndPos;

        /// <summary>
        /// When true, one random rate blends all four channels together, so the result stays on the
        /// straight line between the bounds; when false, each channel gets its own rate.
        /// </summary>
        bool m_RandomVector;

        /// <summary>
        /// A value of 1 replaces the color; any other value adds to it.
        /// </summary>
        int m_Operator;
        /// <summary>
        /// A value of zero or less turns off the time-based fade.
        /// </summary>
        float m_timeMax;


        public ColorFadeModifier(  SFXData[] data,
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
            if(!Utility.SplitStringGroup(strParams,out paramList)
                || paramList.Length<3)
            {
                throw (new Exception(StringManager.Instance.StaticStrings.StaticParamsError160732));
            }

            m_BeginPos = Utility.GetVector4FromString(paramList[0]);
            m_EndPos = Utility.GetVector4FromString(paramList[1]);

            // Any nonzero integer selects the shared-rate blend; a string that is not an integer
            // makes Convert.ToInt32 throw.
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
                m_Operator = 0;
            }

            if (paramList.Length >= 5)
            {
                // The invariant culture makes the dot the decimal separator here whatever the
                // system locale is.
                m_timeMax = Convert.ToSingle(paramList[4],
                    System.Globalization.CultureInfo.InvariantCulture);
            }
            else
            {
                m_timeMax = 0.0f;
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

            float rate = FastFunctions.Instance.FastRand(objectIndex);
            Vector4 vecControl = Vector4.Zero;
            if (m_RandomVector)
            {
                vecControl = m_BeginPos * (1 - rate) + m_EndPos * rate;
            }
            else
            {
                float r1 = FastFunctions.Instance.FastRand(objectIndex + 1);
                float r2 = FastFunctions.Instance.FastRand(objectIndex + 2);
                // Each channel uses a draw at the object index plus 0 to 3, so W gets its own rate
                // as well.
                float r3 = FastFunctions.Instance.FastRand(objectIndex + 3);
                vecControl.X = m_BeginPos.X * (1 - rate) + m_EndPos.X * rate;
                vecControl.Y = m_BeginPos.Y * (1 - r1) + m_EndPos.Y * r1;
                vecControl.Z = m_BeginPos.Z * (1 - r2) + m_EndPos.Z * r2;
                vecControl.W = m_BeginPos.W * (1 - r3) + m_EndPos.W * r3;
            }

            if (m_timeMax > 0.0f)
            {
                // Example: allCounter 25 gives a timeRate of 1.0, and with m_timeMax 2 the vector
                // is scaled by 0.5. From allCounter 50 on the factor is 0, because Math.Min caps
                // the ratio at 1.
                float timeRate = (float)allCounter * 0.04f;
                vecControl *= (1 - Math.Min(1.0f, timeRate / m_timeMax));
            }

            switch (m_Operator)
            {
                case 1:
                    // With operator 1 and a fade, the color itself falls toward zero, not just the
                    // added amount.
                    color = vecControl;
                    break;
                default:
                    color = color + vecControl;
                    break;
            }
        }
    }
}
