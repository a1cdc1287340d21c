/*
 * Tracks one page from the game screen as the current tip. ChangeTo looks the page up by name,
 * puts the previous tip back at its recorded position and hides it, then records the new page's
 * position. Alpha and Size walk the whole page tree, and SetRelativeLocation offsets from the
 * recorded position. Release restores and hides the tip and clears it, so later setters do nothing
 * until ChangeTo is called again.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GUIEngine;
using com.talrerex.HurricaneXOL.Protocols;

namespace GameTips
{
    class TutorialTip : IGameTip
    {
        /// <summary>
        /// Null until a successful ChangeTo; every member checks it first.
        /// </summary>
        private Page _tip = null; //提示窗口
        /// <summary>
        /// Only one position is kept, so it must be restored before _tip is replaced.
        /// </summary>
        private Point _vPos = new Point(0, 0); //提示窗口的原始位置

        public string Name
        {
            get 
            {
                if (_tip != null)
                    return _tip.Name;
                return "";
            }
        }

        public bool Visible
        {
            get { return _tip == null ? false : _tip.Visible; }
            set 
            {
                if (_tip == null)
                    return;
                _tip.Visible = value;
            }
        }

        public float Alpha
        {
            set
            {
                if (_tip == null)
                    return;
                // Values outside 0 to 1 are clamped first.
                SetAlpha(Math.Max(0, Math.Min(1, value)), _tip);
            }
        }

        void SetAlpha(float a, Page p)
        {
            // The page's UserNumber acts as its full alpha and is scaled by a; for example,
            // UserNumber 200 with a = 0.5 gives alpha 100.
            p.Color = new Color(p.Color.R, p.Color.G, p.Color.B, (Byte)(p.UserNumber * a));
            if (p.ChildCount > 0)
            {
                for (var i = 0; i < p.ChildCount; i++)
                {
                    SetAlpha(a, p.GetChild(i));
                }
            }
        }

        public void SetRelativeLocation(int x, int y)
        {
            if (_tip == null)
                return;
            _tip.Left = _vPos.X + x;
            _tip.Top = _vPos.Y + y;
        }

        public int Size
        {
            set
            {
                if (_tip == null)
                    return;
                SetFontSize(value, _tip);
            }
        }

        /// <summary>
        /// Only label nodes get the font size, but the recursion also reaches labels nested under
        /// pages that are not labels.
        /// </summary>
        void SetFontSize(int size, Page p)
        {
            var temp = p as LabelBase;
            if (temp != null)
                temp.FontSize = size;
            if (p.ChildCount > 0)
            {
                for (var i = 0; i < p.ChildCount; i++)
                {
                    SetFontSize(size, p.GetChild(i));
                }
            }
        }

        public bool ChangeTo(string tipname)
        {
            if (AppHost.GameContext.GetInstance().GetGameScreen() == null)
                return false;
            var temp = AppHost.GameContext.GetInstance().GetGameScreen().FindChild(tipname, false);
            // Returns false without touching the current tip.
            if (temp == null)
                return false;
            // Puts the old tip back where it started before _vPos is overwritten.
            ReleaseTip();
            if (_tip != null)
                _tip.Visible = false;
            _tip = temp;

            // With tutorial mode off, only TrainBaseTip is shown.
            if (AppHost.GameContext.GetInstance().GameSaveData.storyRecrod.tutorialModeOn)
                _tip.Visible = true;
            else
            {
                if (tipname == "TrainBaseTip") //过关任务提示
                    _tip.Visible = true;
                else
                    _tip.Visible = false;
            }

            // Recorded after the lookup, so later offsets are relative to where the page currently
            // sits.
            _vPos = new Point(_tip.Left, _tip.Top);
            return true;
        }


        public void Release()
        {
            if (_tip != null)
            {
                ReleaseTip();
                _tip.Visible = false;
            }
            _tip = null;
            AppHost.GameContext.GetInstance().GC(this);
        }

        void ReleaseTip()
        {
            if (_tip == null)
                return;
            _tip.Left = _vPos.X;
            _tip.Top = _vPos.Y;
        }

        public TutorialTip()
        {
        }
    }
}
