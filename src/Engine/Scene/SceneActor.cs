using System.Collections.Generic;
using com.talrerex.HurricaneXOL.Engine;
using Microsoft.Xna.Framework;

namespace Engine.Scene
{
    /// <summary>
    /// The scene graph's actor: a local transform under its parent (at an attach point), the world
    /// transform that follows from it, and its children. Plain actors have no attach points.
    /// </summary>
    public class SceneActor : IActor
    {
        private readonly List<SceneActor> children = new List<SceneActor>();
        private readonly List<IActor> updateChildren = new List<IActor>();
        private SceneActor parent;
        private int attachPointIndex = -1;
        private Matrix localTransform = Matrix.Identity;
        private Matrix globalTransform = Matrix.Identity;
        private string name;
        private IScene scene;
        private bool enabled = true;

        public string UserProperties { get; set; }

        public void SetName(string name)
        {
            this.name = name;
        }

        public string GetName()
        {
            return this.name;
        }

        public int GetChildNum()
        {
            return this.children.Count;
        }

        public IActor GetChild(int index)
        {
            return this.children[index];
        }

        public IActor GetParent()
        {
            return this.parent;
        }

        /// <summary>
        /// Actors run on no update task of their own: the scene updates them.
        /// </summary>
        public UpdateTask GetTask()
        {
            return null;
        }

        /// <summary>
        /// Turns to the camera when needed, then updates the children and the added update children.
        /// </summary>
        public virtual void Update(float deltaTime, ViewState viewState)
        {
            if (this.NeedCameraUpdate())
            {
                this.UpdateFaceToCamera(viewState);
                this.UpdatePositionToCamera(viewState);
            }
            for (int i = 0; i < this.children.Count; i++)
                this.children[i].Update(deltaTime, viewState);
            for (int i = 0; i < this.updateChildren.Count; i++)
                this.updateChildren[i].Update(deltaTime, viewState);
        }

        public virtual void UpdateFaceToCamera(ViewState viewState)
        {
        }

        public virtual void UpdatePositionToCamera(ViewState viewState)
        {
        }

        public virtual bool NeedCameraUpdate()
        {
            return false;
        }

        public void AddUpdateChild(IActor actor)
        {
            this.updateChildren.Add(actor);
        }

        public void SetLocalTransform(Matrix local)
        {
            this.localTransform = local;
            this.UpdateGlobalTransform();
        }

        public Matrix GetLocalTransform()
        {
            return this.localTransform;
        }

        public void SetGlobalTransform(Matrix global)
        {
            this.localTransform = this.parent == null ? global : global * Matrix.Invert(this.parent.GetGlobalTransformByAttachPoint(this.attachPointIndex));
            this.UpdateGlobalTransform();
        }

        public Matrix GetGlobalTransform()
        {
            return this.globalTransform;
        }

        public virtual int GetAttachPointNum()
        {
            return 0;
        }

        public virtual string GetAttachPointName(int index)
        {
            return null;
        }

        public virtual int GetAttachPointIndexByID(int ID)
        {
            return -1;
        }

        /// <summary>
        /// The world transform of an attach point; the actor's own for index -1 or when it has none.
        /// </summary>
        public virtual Matrix GetGlobalTransformByAttachPoint(int attachPointIndex)
        {
            return this.globalTransform;
        }

        public int GetCurrentAttachPointIndexToParent()
        {
            return this.attachPointIndex;
        }

        /// <summary>
        /// A name the parent does not have attaches at index -1.
        /// </summary>
        public void AttachTo(IActor parent, string attachPointName)
        {
            int index = -1;
            for (int i = 0; i < parent.GetAttachPointNum() && index < 0; i++)
            {
                if (parent.GetAttachPointName(i) == attachPointName)
                    index = i;
            }
            this.AttachTo(parent, index);
        }

        /// <summary>
        /// Detaches from any current parent first; the local transform is kept.
        /// </summary>
        public void AttachTo(IActor parent, int attachPointIndex)
        {
            this.DetachFromParent();
            this.parent = (SceneActor)parent;
            this.attachPointIndex = attachPointIndex;
            this.parent.children.Add(this);
            this.UpdateGlobalTransform();
        }

        /// <summary>
        /// Does nothing when unattached; afterwards the world transform is the local one.
        /// </summary>
        public void DetachFromParent()
        {
            if (this.parent == null)
                return;
            this.parent.children.Remove(this);
            this.parent = null;
            this.attachPointIndex = -1;
            this.UpdateGlobalTransform();
        }

        public void SetIScene(IScene scene)
        {
            this.scene = scene;
        }

        public IScene GetIScene()
        {
            return this.scene;
        }

        public void SetEnable(bool enable)
        {
            this.enabled = enable;
        }

        public bool IsEnabled()
        {
            return this.enabled;
        }

        public bool IsDescendantOf(IActor ancestor)
        {
            for (SceneActor actor = this.parent; actor != null; actor = actor.parent)
            {
                if (actor == ancestor)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Visible when it and all its ancestors are enabled.
        /// </summary>
        public bool IsVisible()
        {
            return this.enabled && (this.parent == null || this.parent.IsVisible());
        }

        /// <summary>
        /// Called after the world transform changed, before the children follow.
        /// </summary>
        protected virtual void OnGlobalTransformChanged()
        {
        }

        private void UpdateGlobalTransform()
        {
            this.globalTransform = this.parent == null ? this.localTransform : this.localTransform * this.parent.GetGlobalTransformByAttachPoint(this.attachPointIndex);
            this.OnGlobalTransformChanged();
            for (int i = 0; i < this.children.Count; i++)
                this.children[i].UpdateGlobalTransform();
        }
    }
}
