/*
 * Wraps a named SFX actor taken from the game context, parents it under a character's attach point
 * or under the scene root, and passes transforms, state switches and node RPCs on to it.
 * Initialize assigns a fresh ID and creates the actor, ChangeTo swaps in a new actor, and Activate
 * and Deactivate attach and detach it. Most of these steps are also reported to the session record
 * under the effect's ID. Release takes the effect off the active list it was given, hands the
 * actor back to the context and removes the effect from the camera.
 */
using System;
using System.Collections.Generic;
using HurricaneX.Game;
using Engine;
using Engine.Scene;
using Microsoft.Xna.Framework;
using Engine.Base;
using com.talrerex.HurricaneXOL.Protocols;
using Camera = EngineHosting.Camera;

namespace HurricaneX.GameEffects
{
    class SfxEffect : IGameEffectEx, IGameEffect
    {
        /// <summary>
        /// Camera that Release detaches this effect from.
        /// </summary>
        private Camera m_camera;
        public IGameCharacter Character;
        /// <summary>
        /// An empty string means no named attach point, and SetState(position, rotation) then
        /// leaves the rotation unshifted.
        /// </summary>
        private string m_attachPointName;
        /// <summary>
        /// Set only when the character passed to SetCharacter is a SceneCharacter; it decides
        /// whether the actor goes under that character's actor or under the scene root.
        /// </summary>
        private SceneCharacter m_sceneCharacter;
        private int m_attachPointIndex;
        private int m_id;
        private float m_size;
        private float m_rotation;
        /// <summary>
        /// Set through SetActiveEffects. It is cleared in Release, so a second Release neither
        /// removes the effect again nor records a second release.
        /// </summary>
        private FastList<SfxEffect> m_activeEffects;
        private String m_name;
        private SFXActor m_actor;

        public SfxEffect(Camera camera)
        {
            m_attachPointName = "";
            m_attachPointIndex = -1;
            m_size = 1.0f;
            m_rotation = -MathHelper.Pi;
            m_camera = camera;
        }

        public void Release()
        {
            if (m_activeEffects != null)
            {
                m_activeEffects.Remove(this);
                m_activeEffects = null;
                AppHost.GameContext.GetInstance().GetSession().Record.EffectReleased(ID);
            }

            if (m_actor != null)
            {
                // The actor is returned under m_name, so m_name must always name the current
                // actor.
                AppHost.GameContext.GetInstance().ReleaseSfxActor(m_name, m_actor);
                m_actor = null;
            }

            m_camera.RemoveEffect(this);
            m_sceneCharacter = null;
        }

        public void SetCharacter(IGameCharacter character, int attachPointIndex)
        {
            Character = character;
            m_sceneCharacter = character as SceneCharacter;

            m_attachPointIndex = attachPointIndex;
            // A character that is not a SceneCharacter cannot host the actor, so it is detached
            // here. Activate or ChangeTo later puts it under the scene root.
            if (m_sceneCharacter == null && m_actor != null)
            {
                m_actor.DetachFromParent();
            }
        }

        public void AttachTo(IGameCharacter character, string attachPoint)
        {
            m_attachPointName = attachPoint;

            AppHost.GameContext.GetInstance().GetSession().Record.EffectAttached(ID, attachPoint, character == null ? -1 : character.ID);
            // The attach point is found by the hash of its name. A null character gives index -1.
            SetCharacter(character, character == null ? -1 : character.Actor.GetAttachPointIndexByID(Utility.GetStringHash(attachPoint)));


        }

        public string GetAttachPoint()
        {
            return m_attachPointName;
        }

        public com.talrerex.HurricaneXOL.Engine.IActor Actor
        {
            get
            {
                return m_actor;
            }
        }

        public bool IsActive
        {
            get { return m_actor != null && m_actor.IsActive; }
        }

        public bool IsValid
        {
            get { return m_actor != null; }
        }

        /// <summary>
        /// Needs an actor from Initialize or ChangeTo. After switching to the "On" state, the actor
        /// is reparented to the character's attach point, or to the scene root at index -1.
        /// </summary>
        public void Activate()
        {
            m_actor.Activate();
            m_actor.SwtichState("On");

            AppHost.GameContext.GetInstance().GetSession().Record.EffectActivated(ID);

            if (m_sceneCharacter != null)
            {
                if (m_actor != null)
                {
                    m_actor.DetachFromParent();
                    m_actor.AttachTo(Character.Actor, m_attachPointIndex);
                }
            }
            else
            {
                if (m_actor != null)
                {
                    m_actor.DetachFromParent();
                    m_actor.AttachTo(AppHost.GameContext.GetInstance().GetSceneHost().Scene.RootActor, -1);
                }
            }

        }

        public void Deactivate()
        {
            // This leaves the actor without a parent, and ChangeTo with activate set checks for
            // that to reattach it.
            m_actor.Deactivate();
            m_actor.DetachFromParent();

            AppHost.GameContext.GetInstance().GetSession().Record.EffectDeactivated(ID);
        }

        public string GetActorState()
        {
            return m_actor.CurrentState;
        }

        public void SwtichActorState(string state)
        {
            // An empty state name is ignored.
            if (state == "")
                return;
            m_actor.SwtichState(state);
        }

        public void SetState(ref Vector3 position, float rotation, float size)
        {
            m_size = size;
            m_rotation = rotation;

            // The scale is applied first, then the rotation about Z, then the translation. A size
            // of 0 or below scales only X and Y by its magnitude and keeps Z at 1, so -2 gives (2,
            // 2, 1). The stored m_size keeps its sign.
            if (size > 0.0f)
                SetTransform(Matrix.CreateScale(size) * Matrix.CreateFromAxisAngle(Vector3.UnitZ, rotation) * Matrix.CreateTranslation(position));
            else
                SetTransform(Matrix.CreateScale(-size, -size, 1) * Matrix.CreateFromAxisAngle(Vector3.UnitZ, rotation) * Matrix.CreateTranslation(position));
        }

        public void SetState(ref Vector3 position, float rotation)
        {
            // On a named attach point the angle is shifted by π, so π/2 is stored and applied as
            // -π/2.
            rotation -= m_attachPointName == "" ? 0 : (float)Math.PI;
            m_rotation = rotation;

            SetTransform(Matrix.CreateFromAxisAngle(Vector3.UnitZ, rotation) * Matrix.CreateTranslation(position));
        }

        /// <summary>
        /// Unlike the overloads above, this one and the next write to the actor directly and leave
        /// m_size and m_rotation untouched.
        /// </summary>
        public void SetState(ref Vector3 position)
        {
            m_actor.SetLocalTransform(Matrix.CreateTranslation(position));
        }

        public void SetState(ref Matrix transform)
        {
            m_actor.SetLocalTransform(transform);
        }

        private void SetTransform(Matrix transform)
        {
            if (m_actor != null)
            {
                m_actor.SetLocalTransform(transform);
            }
        }

        public bool ChangeTo(string name, bool activate)
        {
            // The change is recorded before anything else, so it is recorded even when actor
            // creation fails.
            AppHost.GameContext.GetInstance().GetSession().Record.EffectChanged(ID, name, activate);
            if (name == "")
            {
                if (m_actor != null)
                {
                    AppHost.GameContext.GetInstance().ReleaseSfxActor(m_name, m_actor);
                    m_actor = null;
                }
                m_name = "";
                return true;
            }

            // A new actor is built only when the name changes or there is no actor. If creation
            // fails, false is returned and the old actor stays.
            if (name != m_name || m_actor == null)
            {
                SFXActor tmpActor = AppHost.GameContext.GetInstance().CreateSfxActor(name);
                if (tmpActor == null)
                    return false;

                tmpActor.SetEnable(true);
                tmpActor.AttachTo(m_sceneCharacter == null ? AppHost.GameContext.GetInstance().GetSceneHost().Scene.RootActor : m_sceneCharacter.Actor, m_sceneCharacter == null ? -1 : m_attachPointIndex);

                if (m_actor != null)
                {
                    // The new actor takes over the old one's local transform. The old actor is
                    // released while m_name still holds its name.
                    tmpActor.SetLocalTransform(m_actor.GetLocalTransform());

                    AppHost.GameContext.GetInstance().ReleaseSfxActor(m_name, m_actor);

                }
                m_name = name;
                m_actor = tmpActor;
            }

            if (activate)
            {
                if (m_actor != null)
                {
                    // An actor detached by Deactivate or SetCharacter has no parent and is put
                    // back before it is activated.
                    if (m_actor.GetParent() == null)
                    {
                        m_actor.AttachTo(m_sceneCharacter == null ? AppHost.GameContext.GetInstance().GetSceneHost().Scene.RootActor : m_sceneCharacter.Actor, m_sceneCharacter == null ? -1 : m_attachPointIndex);
                    }

                    m_actor.Activate();
                }
            }

            return true;
        }

        public bool SetRPC(int nameID, SFXNodeInstanceRPC rpc, bool record)
        {
            int nodeIndex = m_actor.Instance.GetNodeIndexByNameID(nameID);

            // A name ID that does not match any node returns false, and nothing is recorded.
            if (nodeIndex < 0)
                return false;

            m_actor.Instance.SetRPC(nodeIndex, rpc);

            if(record)
                AppHost.GameContext.GetInstance().GetSession().Record.EffectRpcSet(ID, nameID);

            return true;
        }

        public int ID
        {
            get
            {
                return m_id;
            }
            set
            {
                m_id = value;
            }
        }

        public string Name
        {
            get
            {
                return m_name;
            }
        }

        public float Size
        {
            get
            {
                return m_size;
            }
            set
            {
                m_size = value;
            }
        }

        public float GetRotation()
        {
            return m_rotation;
        }

        public void SetActiveEffects(FastList<SfxEffect> value)
        {
            m_activeEffects = value;
        }

        public void Initialize(string name)
        {
            // Each call takes a new ID, even when the effect is reused.
            m_id = GameObjectIDSystem.GenerateNewID();

            m_name = name;

            // With an empty name, m_actor keeps whatever it held before.
            if (name != "")
            {
                m_actor = AppHost.GameContext.GetInstance().CreateSfxActor(name);
                if (m_actor != null)
                    m_actor.SetEnable(true);
            }

            m_attachPointName = "";
            m_rotation = -MathHelper.Pi;
        }
    }
}
