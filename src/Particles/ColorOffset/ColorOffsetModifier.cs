/*
 * Shifts each particle's color by a fixed four-component offset, parsed once from the parameter
 * string. Each update adds the offset again while the lifetime counter from the base class is
 * positive, so the shift builds up over repeated updates instead of being applied once.
 */
using Microsoft.Xna.Framework;
using Engine.Scene;
using Engine.Base;
using App.Sfx.Core;

namespace Particles.ColorOffset
{
    class ColorOffsetModifier : SfxControlBase
    {
        Vector4 m_ColorOffset;

        public ColorOffsetModifier(   SFXData[] data,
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
            m_ColorOffset = Utility.GetVector4FromString(strParams);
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
            // A counter of zero or less skips the update and leaves color unchanged.
            if (iCounter <= 0)
                return;

            // Example: color (0.2,0.2,0.2,1) plus offset (0.1,0,0,0) gives (0.3,0.2,0.2,1); no
            // clamping is done here.
            color = color + m_ColorOffset;
        }
    }
}
