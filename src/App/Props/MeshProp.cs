/*
 * Wraps one scene actor built from a mesh name. LoadActor creates it and must run before the other
 * calls; SetState places it, and AttachToScene enables it, unfreezes it and hangs it under the
 * scene root.
 */
using Engine.Scene;
using Microsoft.Xna.Framework;
using AppHost;
using System;
using Camera = EngineHosting.Camera;

namespace App.Props
{
    class MeshProp : com.talrerex.HurricaneXOL.Protocols.IStaticMesh
    {
        private Camera m_Layer;
        private RenderableActor m_Actor;
        public MeshProp(Camera layer)
        {
            m_Layer = layer;
        }

        public void LoadActor(String a)
        {
            this.m_Actor = GameContext.GetInstance().CreateMesh(a);
        }

        /// <summary>
        /// XNA multiplies row vectors, so scale applies first, then rotation by angle radians about
        /// Z, then translation by a. Example: scale 2 and angle 0 put local (1,0,0) at a+(2,0,0).
        /// </summary>
        public void SetState(ref Vector3 a, float angle, ref Vector3 scale)
        {
            this.m_Actor.SetLocalTransform(Matrix.CreateScale(scale) * Matrix.CreateFromAxisAngle(Vector3.UnitZ, angle) *
                Matrix.CreateTranslation(a));
        }

        public void AttachToScene()
        {
            this.m_Actor.SetEnable(true);
            this.m_Actor.Renderable.Freeze(false);
            this.m_Actor.AttachTo(GameContext.GetInstance().GetSceneHost().Scene.RootActor, -1);
        }

        public void DeAttachToScene()
        {
            this.m_Actor.DetachFromParent();
        }

        public void Release()
        {
            this.m_Actor.DetachFromParent();
        }
    }
}
