/*
 * Holds one actor's per-frame drawing values: frame index, position, scale factor, rotation, bone
 * matrices and the RenderableActor itself.
 */
using Engine.Scene;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace HurricaneXOL.RenderState
{
    class ActorRenderState
    {
        public int FrameIndex;
        public Vector3 Position;
        public float Scale;
        public float Rotation;
        public Matrix[] BoneMatrices;
        public RenderableActor Actor;
    }
}
