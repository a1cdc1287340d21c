using com.talrerex.HurricaneXOL.Engine;
using Gameplay;
using com.talrerex.HurricaneXOL.Protocols;
using GUIEngine;

namespace MessageBoxes
{
    /// <summary>
    /// The message box: a text with confirm (A or Start) and back (B or Back); each closes the box
    /// and calls its handler, if it has one. The army tables it is built with are not read by the
    /// box.
    /// </summary>
    internal class LocalizedText : ScreenBase
    {
        public const string PageFile = "messagebox.xml";

        private Label text;
        private Control.OnEvent onConfirm;
        private Control.OnEvent onBack;

        public LocalizedText(MainGame owner, string armyList, string armyData, string modeData)
            : base(owner)
        {
        }

        protected override void Init()
        {
            this.Page = Page.FromFile(PageFile);
            this.text = (Label)this.Page.FindChild("Text", true);
        }

        /// <summary>
        /// Shows the text; confirm calls onConfirm and back calls onBack. The flag, the third
        /// handler and the number are not used by this box.
        /// </summary>
        public void ShowMessage(string message, bool flag, Control.OnEvent onConfirm, Control.OnEvent onBack, Control.OnEvent third, int number)
        {
            this.text.Text = message;
            this.onConfirm = onConfirm;
            this.onBack = onBack;
            this.Activate();
        }

        public override void Update(float elapsed, IGameInput input)
        {
            Control.OnEvent handler;
            if (input.GetKeyPressed(25) || input.GetKeyPressed(39))
            {
                this.Owner.GetUiSound().PlaySound(null, GameConstant.UISoundConfirm, 0);
                handler = this.onConfirm;
            }
            else if (input.GetKeyPressed(27) || input.GetKeyPressed(310))
            {
                this.Owner.GetUiSound().PlaySound(null, GameConstant.UISoundBack, 0);
                handler = this.onBack;
            }
            else
            {
                return;
            }
            this.Deactivate();
            if (handler != null)
            {
                handler(null, null, 0);
            }
        }
    }
}
