namespace Gameplay
{
    /// <summary>
    /// A versus match's start: each player's health and energy stocks.
    /// </summary>
    internal class VersusSettings
    {
        public const int DefaultStock = 3;

        public void GetStartStats(int player, ref int healthStock, ref int energyStock)
        {
            healthStock = DefaultStock;
            energyStock = DefaultStock;
        }
    }
}
