/*
 * Wraps an effect instance for the scene graph: activation and state changes pass straight to it,
 * and each scene update copies the actor's world transform into the instance, runs the instance's
 * frames, then updates the actor's children.
 */
using com.talrerex.HurricaneXOL.Engine;

namespace Engine.Scene
{
    /// <summary>
    /// The scene actor that holds an effect instance and runs it, placed at its world transform,
    /// when the scene updates it.
    /// </summary>
    public class SFXActor : SceneActor
    {
        private readonly SFXSystemInstance instance;

        public SFXActor(SFXSystemInstance instance)
        {
            this.instance = instance;
        }

        public SFXSystemInstance Instance
        {
            get { return this.instance; }
        }

        public bool IsActive
        {
            get { return this.instance.IsActive; }
        }

        public string CurrentState
        {
            get { return this.instance.CurrentState; }
        }

        public void Activate()
        {
            this.instance.Activate();
        }

        public void Deactivate()
        {
            this.instance.Deactivate();
        }

        public void SwtichState(string state)
        {
            // Only stores the state name; the running node instances are left as they are.
            this.instance.CurrentState = state;
        }

        public override void Update(float deltaTime, ViewState viewState)
        {
            // Root node instances are placed from Transform while they update, so it has to be set
            // first or they would follow the previous frame's position.
            this.instance.Transform = this.GetGlobalTransform();
            this.instance.Update(deltaTime, viewState);
            base.Update(deltaTime, viewState);
        }
    }
}
