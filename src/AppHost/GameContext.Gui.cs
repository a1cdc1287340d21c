using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using com.talrerex.HurricaneXOL.Protocols;
using GUIEngine;

namespace AppHost
{
    /// <summary>
    /// The UI: the one Display (under its several getters), the game screen page, and the
    /// tutorial tips handed out and taken back.
    /// </summary>
    public partial class GameContext
    {
        /// <summary>
        /// The placeholder font (Content/ui/font.png and font.txt) every font name points at.
        /// </summary>
        private const string DefaultFontTexture = "font";

        private Display display;
        private Page gameScreen;
        private readonly Dictionary<Type, Stack<object>> released = new Dictionary<Type, Stack<object>>();

        /// <summary>
        /// Builds the Display on the device, with UI textures from Content/ui and the fonts of
        /// Display.FontNames loaded; start-up calls it once the device and FileSystem are ready.
        /// </summary>
        public Display InitInterface(GraphicsDevice device)
        {
            this.resourceManager = new Engine.ResourceManager(device);
            FontManager fonts = new FontManager(this.resourceManager);
            foreach (string name in Display.FontNames)
            {
                fonts.ChangeFont(name, DefaultFontTexture);
            }
            fonts.LoadTexture();
            this.display = new Display(device, this.resourceManager, fonts);
            return this.display;
        }

        public Display GetInterfaceManager()
        {
            return this.display;
        }

        public Display GetSpriteBatch()
        {
            return this.display;
        }

        public Display GetGL()
        {
            return this.display;
        }

        public Display GetDisplay()
        {
            return this.display;
        }

        /// <summary>
        /// The page the game's HUD draws, whose direct children include the tutorial tips.
        /// </summary>
        public Page GetGameScreen()
        {
            return this.gameScreen;
        }

        public void SetGameScreen(Page page)
        {
            this.gameScreen = page;
        }

        /// <summary>
        /// A tutorial tip, reusing one given back through GC when there is one.
        /// </summary>
        public IGameTip GetTutorialTip()
        {
            Stack<object> tips;
            return this.released.TryGetValue(typeof(GameTips.TutorialTip), out tips) && tips.Count > 0 ? (IGameTip)tips.Pop() : new GameTips.TutorialTip();
        }

        /// <summary>
        /// Takes back an object that is no longer used, to be handed out again.
        /// </summary>
        public void GC(object obj)
        {
            Stack<object> objects;
            if (!this.released.TryGetValue(obj.GetType(), out objects))
            {
                objects = new Stack<object>();
                this.released.Add(obj.GetType(), objects);
            }
            objects.Push(obj);
        }
    }
}
