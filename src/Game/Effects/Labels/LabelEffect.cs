using GUIEngine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace Game.Effects.Labels
{
    /// <summary>
    /// A cutscene line: when reached it shows (or, if not active, hides) its label with its
    /// colours (m_iType bits 1 font, 2 highlight, 4 border, 8 shadow, 16 shadow's colour) and
    /// place (bit 32); the text appears at once, or a character a frame unless m_bInstText.
    /// </summary>
    internal class LabelEffect : ScheduledCue
    {
        public string m_sText;
        public byte m_iType;
        public Label m_oObject;
        public Color m_cFontColor;
        public Color m_cForeLight;
        public Color m_cForeDark;
        public Color m_cBackLight;
        public Color m_cBackDark;
        public bool m_bActive;
        public bool m_bInstText;
        public bool m_bTalkMedium;
        public bool m_bColorLock;
        public Point m_oPoint;

        protected override void OnPlay(int frame, ref Cue cue, float time)
        {
            if (!this.m_bInstText)
            {
                this.m_oObject.Text = this.m_sText.Substring(0, System.Math.Min(this.m_sText.Length, frame + 1));
            }
        }

        public override void ChangeTo()
        {
            this.m_oObject.Visible = this.m_bActive;
            this.m_oObject.Text = this.m_bInstText ? this.m_sText : "";
            if ((this.m_iType & 1) != 0)
            {
                this.m_oObject.Color = this.m_cFontColor;
            }
            if ((this.m_iType & 2) != 0)
            {
                this.m_oObject.HighlightColor = this.m_cForeLight;
            }
            if ((this.m_iType & 4) != 0)
            {
                this.m_oObject.BorderColor = this.m_cForeDark;
            }
            if ((this.m_iType & 8) != 0)
            {
                this.m_oObject.ShadowColor = this.m_cBackLight;
            }
            if ((this.m_iType & 16) != 0)
            {
                this.m_oObject.ColorOfShadow = this.m_cBackDark;
            }
            if ((this.m_iType & 32) != 0)
            {
                this.m_oObject.Left = this.m_oPoint.X;
                this.m_oObject.Top = this.m_oPoint.Y;
            }
        }
    }
}
