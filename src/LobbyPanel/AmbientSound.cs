using System;
using Gameplay;
using Microsoft.Xna.Framework;

namespace LobbyPanel
{
    /// <summary>
    /// The lobby panel: where it stands, its two counts and the players' ids while shown.
    /// </summary>
    internal class AmbientSound : ScreenBase
    {
        public AmbientSound(MainGame owner)
            : base(owner)
        {
        }

        public Point Position { get; private set; }

        public int First { get; private set; }

        public int Second { get; private set; }

        public Guid[] Players { get; private set; }

        /// <summary>
        /// Shows the panel.
        /// </summary>
        public void ShowLobby(Point position, int first, int second, Guid[] players)
        {
            this.Position = position;
            this.First = first;
            this.Second = second;
            this.Players = players;
            this.Activate();
        }
    }
}
