using GUIEngine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace Game.Effects.Sprites
{
    /// <summary>
    /// A cutscene picture: when reached it shows its page (in m_cColor, m_iType bit 1); over the
    /// event its alpha goes from m_vColor.X to .Y (bit 2) and its size scales from m_oScale.X to
    /// .Y (bit 4); with m_bKillSelf it hides on the last frame.
    /// </summary>
    internal class SpriteEffect : ScheduledCue
    {
        public Color m_cColor;
        public byte m_iType;
        public Vector4 m_vColor;
        public Vector4 m_oScale;
        public bool m_bKillSelf;
        public Page m_oObject;
        private Point size;

        protected override void OnPlay(int frame, ref Cue cue, float time)
        {
            float amount = this.Duration <= 1 ? 1f : frame / (float)(this.Duration - 1);
            if ((this.m_iType & 2) != 0)
            {
                this.m_oObject.Alpha = (byte)(255f * MathHelper.Lerp(this.m_vColor.X, this.m_vColor.Y, amount));
            }
            if ((this.m_iType & 4) != 0)
            {
                float scale = MathHelper.Lerp(this.m_oScale.X, this.m_oScale.Y, amount);
                this.m_oObject.Width = (int)(this.size.X * scale);
                this.m_oObject.Height = (int)(this.size.Y * scale);
            }
            if (this.m_bKillSelf && frame == this.Duration - 1)
            {
                this.m_oObject.Visible = false;
            }
        }

        public override void ChangeTo()
        {
            this.size = new Point(this.m_oObject.Width, this.m_oObject.Height);
            this.m_oObject.Visible = true;
            if ((this.m_iType & 1) != 0)
            {
                this.m_oObject.Color = this.m_cColor;
            }
        }
    }
}
