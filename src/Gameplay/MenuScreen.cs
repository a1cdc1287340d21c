using System;
using com.talrerex.HurricaneXOL.Engine;
using com.talrerex.HurricaneXOL.Protocols;
using GUIEngine;

namespace Gameplay
{
    /// <summary>
    /// A menu screen: a page whose TextMenu "Menu" lists items (each a page holding its
    /// background image, highlight image and label); up and down move the selection over the
    /// enabled items, confirm (A or Start) runs the selected item's handler (the last handler serves
    /// the items after it, as a list's items share one) and back (B or Back) runs the back handler.
    /// MainGame animates the items.
    /// </summary>
    internal class MenuScreen : ScreenBase
    {
        private const int KeyUp = 2;
        private const int KeyDown = 3;
        private const int KeyConfirm = 25;
        private const int KeyStart = 39;
        private const int KeyBack = 27;
        private const int KeyBackButton = 310;

        private readonly string pageFile;
        private readonly TextMenu menu;
        private readonly Control.OnEvent[] handlers;
        private readonly Control.OnEvent onBack;
        private int selected;
        private AdvancedImage portrait;

        /// <summary>
        /// A menu over the page file (null: a screen without a page, whose items are none), with one
        /// handler per item in order and the style of Owner.Enemies[style].
        /// </summary>
        public MenuScreen(MainGame owner, string pageFile, int style, Control.OnEvent onBack, params Control.OnEvent[] handlers)
            : base(owner)
        {
            this.pageFile = pageFile;
            this.handlers = handlers;
            this.onBack = onBack;
            this.Page = pageFile == null ? null : Page.FromFile(pageFile);
            this.menu = this.Page == null ? new TextMenu() : (TextMenu)this.Page.FindChild("Menu", true);
            this.menu.TagInt = style;
            this.menu.Tag = new FloatParamData.FloatParamBlock[this.menu.ItemCount];
            this.menu.SoundSelect = GameConstant.UISoundSelect;
            this.menu.SoundConfirm = GameConstant.UISoundConfirm;
            this.menu.SoundBack = GameConstant.UISoundBack;
            this.menu.SoundPlayEventHanlder = owner.playSoundCallback;
        }

        public TextMenu Menu
        {
            get { return this.menu; }
        }

        public int Selected
        {
            get { return this.selected; }
        }

        /// <summary>
        /// The phase back returns to when the screen has no back handler.
        /// </summary>
        public GameStates.GamePhase PreviousPhase { get; private set; }

        /// <summary>
        /// Shows the menu with its items at rest and the selection where it was.
        /// </summary>
        public override void Activate()
        {
            this.Owner.ResetMenuAnimation(this.menu, this.selected);
            base.Activate();
        }

        /// <summary>
        /// Shows the menu with the first enabled item selected.
        /// </summary>
        public void Focus()
        {
            this.selected = Math.Max(0, this.NextEnabled(-1, 1));
            this.Activate();
        }

        public override void Reset()
        {
            this.selected = 0;
        }

        public void Prepare()
        {
            this.Reset();
        }

        public void SetPreviousPhase(GameStates.GamePhase phase)
        {
            this.PreviousPhase = phase;
        }

        /// <summary>
        /// Sets the text of the page's label of that name.
        /// </summary>
        public void SetText(string label, string text)
        {
            ((Label)this.Page.FindChild(label, true)).Text = text;
        }

        /// <summary>
        /// Enables the items of the moves, customisation and army menus (items named Moves,
        /// Customization and MyArmy, where the menu has them).
        /// </summary>
        public void SetFeatures(bool moves, bool customization, bool army)
        {
            this.Owner.SetMenuItemEnabled(this.menu, "Moves", moves);
            this.Owner.SetMenuItemEnabled(this.menu, "Customization", customization);
            this.Owner.SetMenuItemEnabled(this.menu, "MyArmy", army);
        }

        /// <summary>
        /// The picture shown beside the menu, drawn over the page.
        /// </summary>
        public void SetPortrait(AdvancedImage image)
        {
            this.portrait = image;
        }

        /// <summary>
        /// Shows frame index of the portrait's sheet.
        /// </summary>
        public void SetPortraitIndex(int index)
        {
            this.portrait.SrcRegion.X = index * this.portrait.SrcRegion.Width;
        }

        /// <summary>
        /// Lists the files (the saves to load, or names) as the menu's items, each the page's first
        /// item read afresh, one below the other; its label is named by the file.
        /// </summary>
        public void SetFiles(string[] files)
        {
            while (this.menu.ChildCount > 0)
            {
                this.menu.RemoveChild(this.menu.GetChild(0));
            }
            foreach (string file in files)
            {
                Page item = ((TextMenu)Page.FromFile(this.pageFile).FindChild("Menu", true)).GetChild(0);
                item.Top = this.menu.ChildCount * (item.Height + 8);
                this.menu.AddChild(item);
                Label label = this.menu.GetLabel(this.menu.ItemCount - 1);
                label.Name = file;
                label.Text = System.IO.Path.GetFileName(file);
            }
            this.menu.Tag = new FloatParamData.FloatParamBlock[files.Length];
            this.selected = 0;
        }

        public override void Update(float elapsed, IGameInput input)
        {
            if (input.GetKeyPressed(KeyUp) || input.GetKeyPressed(KeyDown))
            {
                int next = this.NextEnabled(this.selected, input.GetKeyPressed(KeyUp) ? -1 : 1);
                if (next >= 0 && next != this.selected)
                {
                    this.Owner.OnMenuItemUnfocused(this.menu, null, this.selected);
                    this.selected = next;
                    this.Owner.OnMenuItemFocused(this.menu, null, this.selected);
                    this.menu.SoundPlayEventHanlder(this.menu, this.menu.SoundSelect, this.selected);
                }
            }
            else if ((input.GetKeyPressed(KeyConfirm) || input.GetKeyPressed(KeyStart)) && this.selected < this.menu.ItemCount && this.handlers.Length > 0 && this.menu.IsEnable(this.selected))
            {
                this.menu.SoundPlayEventHanlder(this.menu, this.menu.SoundConfirm, this.selected);
                this.handlers[Math.Min(this.selected, this.handlers.Length - 1)](this.menu, null, this.selected);
            }
            else if (input.GetKeyPressed(KeyBack) || input.GetKeyPressed(KeyBackButton))
            {
                this.menu.SoundPlayEventHanlder(this.menu, this.menu.SoundBack, this.selected);
                if (this.onBack == null)
                {
                    this.Owner.QueueScreen(this.PreviousPhase);
                }
                else
                {
                    this.onBack(this.menu, null, this.selected);
                }
            }
            if (this.menu.ItemCount > 0)
            {
                this.Owner.UpdateMenuAnimation(this.menu, this.selected, elapsed, input);
            }
        }

        public override void Draw(float elapsed)
        {
            base.Draw(elapsed);
            if (this.portrait != null)
            {
                this.portrait.Draw(AppHost.GameContext.GetInstance().GetInterfaceManager(), elapsed);
            }
        }

        /// <summary>
        /// The next enabled item from the one given, stepping by step and wrapping; -1 when none.
        /// </summary>
        private int NextEnabled(int from, int step)
        {
            int count = this.menu.ItemCount;
            for (int i = 1; i <= count; i++)
            {
                int index = ((from + step * i) % count + count) % count;
                if (this.menu.IsEnable(index))
                {
                    return index;
                }
            }
            return -1;
        }
    }
}
