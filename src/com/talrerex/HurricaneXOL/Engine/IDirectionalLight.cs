/*
 * Extends ILight with a direction, a shadow Matrix refreshed from a ViewState and a LisPSM, and a
 * settable depth bias.
 */
using Microsoft.Xna.Framework;

using com.talrerex.HurricaneXOL.Base;

namespace com.talrerex.HurricaneXOL.Engine
{
    public interface IDirectionalLight : ILight
    {
        void GetDirection(out Vector3 dir);
        void UpdateShadowMatrix(ViewState viewState, LisPSM lisPSM);
        Matrix ShadowMatrix { get; }
        float DepthBias { get; set; }
    }
}
