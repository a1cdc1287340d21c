using com.talrerex.HurricaneXOL.Engine;
using GUIEngine;

namespace Gameplay
{
    /// <summary>
    /// A screen of the game: built by MainGame, which it belongs to, loads its pages once, and is
    /// updated and drawn while it is shown.
    /// </summary>
    internal abstract class ScreenBase
    {
        protected ScreenBase(MainGame owner)
        {
            this.Owner = owner;
            this.Init();
        }

        public MainGame Owner { get; private set; }

        /// <summary>
        /// Whether the screen is shown (MainGame updates and draws the screens it shows).
        /// </summary>
        private bool active;

        public bool IsActive()
        {
            return this.active;
        }

        public virtual void Activate()
        {
            this.active = true;
        }

        public virtual void Deactivate()
        {
            this.active = false;
        }

        /// <summary>
        /// Loads the screen's pages; called once, from the constructor.
        /// </summary>
        protected virtual void Init()
        {
        }

        /// <summary>
        /// The page the screen shows, if it has one.
        /// </summary>
        protected Page Page;

        /// <summary>
        /// Draws the screen's page, if it has one.
        /// </summary>
        public virtual void Draw(float elapsed)
        {
            if (this.Page != null)
            {
                this.Page.Draw(AppHost.GameContext.GetInstance().GetInterfaceManager(), elapsed);
            }
        }

        public virtual void Update(float elapsed)
        {
        }

        public virtual void Update(float elapsed, IGameInput input)
        {
            this.Update(elapsed);
        }

        public virtual void Reset()
        {
        }
    }
}
