using com.talrerex.HurricaneXOL.Engine;
using Gameplay;
using GUIEngine;

namespace MatchFlow
{
    /// <summary>
    /// The match flow: a handler registered to run when the player confirms, started with the
    /// screen shown; no online service is reached, so connecting only shows it.
    /// </summary>
    internal class FlowController : ScreenBase
    {
        private Control.OnEvent onConfirm;
        private bool once;

        public FlowController(MainGame owner)
            : base(owner)
        {
        }

        /// <summary>
        /// The handler confirm runs; with once, it is dropped after running.
        /// </summary>
        public void Register(Control.OnEvent handler, bool once)
        {
            this.onConfirm = handler;
            this.once = once;
        }

        public void Start(Control.OnEvent handler, bool once)
        {
            this.Register(handler, once);
            this.Activate();
        }

        public void Connect()
        {
            this.Activate();
        }

        public void Close()
        {
            this.Deactivate();
        }

        /// <summary>
        /// Closes the flow; with forget, the handler is dropped too.
        /// </summary>
        public void Reset(bool forget)
        {
            this.Deactivate();
            if (forget)
            {
                this.onConfirm = null;
            }
        }

        public override void Update(float elapsed, IGameInput input)
        {
            if (this.onConfirm == null || !(input.GetKeyPressed(25) || input.GetKeyPressed(39)))
            {
                return;
            }
            Control.OnEvent handler = this.onConfirm;
            if (this.once)
            {
                this.onConfirm = null;
            }
            handler(null, null, 0);
        }
    }
}
