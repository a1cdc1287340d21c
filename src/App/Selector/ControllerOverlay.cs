/*
 * Shows a tray of rank-gem indicators that mirrors a controller's live input: each item highlight
 * follows one button or trigger, and one of nine slot markers follows the selected slot.
 * SetPosition moves the tray and turns it on, and Hide or Reset turn it off. While the tray is on,
 * Update refreshes the highlights and Draw paints the background page with the tray inside it.
 * Init must run first, because it looks up every page by name.
 */
using GUIEngine;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Game.Input;
using AppHost;
using Gameplay;
using com.talrerex.HurricaneXOL.Protocols;

namespace App.Selector
{
    class ControllerOverlay : ScreenBase
    {
        private GUIEngine.Page BgIndicatorPage;
        private GUIEngine.Page MenuIndicatorPage;
        private GUIEngine.Page[] IndicatorPages;
        private GUIEngine.Page PlayerIconPage;
        private GUIEngine.Page GemIconPage;
        private GUIEngine.Page AstrocatIconPage;
        private GUIEngine.Page RankAPage;
        private GUIEngine.Page RankBPage;
        private GUIEngine.Page RankCPage;
        private bool TrayShow;

        public ControllerOverlay(MainGame a):base(a) {
        }
    
        /// <summary>
        /// The tray is the background page's first child. Slot markers are the MenuImage children
        /// of its SelectionIndicator child, in the order FindChildren returns them, and the six
        /// items are found by name.
        /// </summary>
        private void InitRankGemPage() {
            this.BgIndicatorPage = Page.FromFile(GameConstant.UI_RANKGEM_MAIN_2);
            this.MenuIndicatorPage = this.BgIndicatorPage.GetChild(0);
            var children = new List<Page>(9);
            this.MenuIndicatorPage.FindChild("SelectionIndicator", false).FindChildren(children, "MenuImage", false);
            this.IndicatorPages = children.ToArray();
            this.PlayerIconPage = this.MenuIndicatorPage.FindChild("MainRankItem0", false);
            this.GemIconPage = this.MenuIndicatorPage.FindChild("MainRankItem1", false);
            this.AstrocatIconPage = this.MenuIndicatorPage.FindChild("MainRankItem2", false);
            this.RankAPage = this.MenuIndicatorPage.FindChild("MainRankItem3", false);
            this.RankBPage = this.MenuIndicatorPage.FindChild("MainRankItem4", false);
            this.RankCPage = this.MenuIndicatorPage.FindChild("MainRankItem5", false);
            // Starts at 1, so the first marker's child keeps the visibility set in the layout
            // while all the other markers' children are made visible.
            for (int i = 1; i < this.IndicatorPages.Length; i++) {
                this.IndicatorPages[i].GetChild(0).Visible = true;
            }
        }
    
        /// <summary>
        /// Coordinates go to the tray page, not the background page, so the tray moves inside the
        /// background.
        /// </summary>
        public void SetPosition(Microsoft.Xna.Framework.Point a) {
            this.TrayShow = true;
            this.MenuIndicatorPage.Left = a.X;
            this.MenuIndicatorPage.Top = a.Y;
        }
    
        private void RankGemRefresh(float a) {
            if (!this.TrayShow) {
                return;
            }
            // Outside online mode the state is reset rather than read, so the highlights follow
            // the profile's input only when online.
            InputState state;
            state = new InputState();
            if (GameContext.GetInstance().GetMC().IsOnlineMode()) {
                state = GameContext.GetInstance().GetMC().GetProfile().GetInputState();
            } else {
                state.Reset();
            }
            this.PlayerIconPage.GetChild(0).Visible = state.ButtonX;
            this.GemIconPage.GetChild(0).Visible = state.ButtonY;
            this.AstrocatIconPage.GetChild(0).Visible = state.ButtonA;
            this.RankAPage.GetChild(0).Visible = state.ButtonB;
            this.RankBPage.GetChild(0).Visible = state.LeftTrigger;
            // The right trigger lights the last item only while the left trigger is not held; with
            // both held, only the fifth item lights.
            this.RankCPage.GetChild(0).Visible = (state.RightTrigger && !state.LeftTrigger);
            // Indexes nine markers, so the layout needs at least nine MenuImage children; a slot
            // outside 0 to 8 hides every marker.
            for (int i = 0; i < 9; i++) {
                this.IndicatorPages[i].Visible = (state.GetSlot() == i);
            }
        }
    
        public void Hide() {
            this.TrayShow = false;
        }

        /// <summary>
        /// Hides the tray (as when the menus are released).
        /// </summary>
        public override void Reset() {
            this.Hide();
        }
    
        public void DrawPanel(float a) {
            if (!this.TrayShow) {
                return;
            }
            this.BgIndicatorPage.Draw(GameContext.GetInstance().GetSpriteBatch(), a);
        }
    
        protected override void Init() {
            this.InitRankGemPage();
        }
    
        public override void Update(float a) {
            this.RankGemRefresh(a);
        }
    
        public override void Draw(float a) {
            this.DrawPanel(a);
        }
    }
}
