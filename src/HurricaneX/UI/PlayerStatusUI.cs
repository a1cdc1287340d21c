using com.talrerex.HurricaneXOL.Protocols;
using com.talrerex.HurricaneXOL.Protocols.Input;
using GUIEngine;

namespace HurricaneX.UI
{
    /// <summary>
    /// A player's panel on the HUD: the life bar of the enemy fought, whose lost part shrinks
    /// away, shown while the player's pad is there (always for the first player).
    /// </summary>
    public class PlayerStatusUI : IPlayerStatusUI
    {
        /// <summary>
        /// Pixels per second the lost part of the enemy's life bar shrinks by.
        /// </summary>
        public const float DeltaShrinkRate = 200f;

        private readonly Page page;
        private readonly Bar enemyLife;
        private readonly bool alwaysShown;
        private float delta;

        public PlayerStatusUI(Page page, bool alwaysShown)
        {
            this.page = page;
            this.enemyLife = (Bar)page.FindChild("EnemyLife", true);
            this.alwaysShown = alwaysShown;
        }

        /// <summary>
        /// The enemy's life bar full again, with nothing lost.
        /// </summary>
        public void Reset()
        {
            this.enemyLife.ValueLength = this.enemyLife.Width;
            this.enemyLife.DeltaLength = 0;
            this.delta = 0f;
        }

        public void UpdateEnemyLife(float elapsedTime)
        {
            this.delta = System.Math.Max(0f, System.Math.Min(this.delta, this.enemyLife.DeltaLength) - DeltaShrinkRate * elapsedTime);
            this.enemyLife.DeltaLength = (int)this.delta;
        }

        public void Update(float elapsedTime, VirtualGamePad pad)
        {
            this.page.Visible = this.alwaysShown || pad.IsConnected;
        }
    }
}
