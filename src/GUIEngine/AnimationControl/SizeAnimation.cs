/*
 * Animates a Page's width and height around a centre point captured when the animation is set up.
 * SizeAnimationHelper holds a start and a target size, read from four comma-separated integers,
 * and hands out SizeAnimationControl instances, reusing one from a shared static stack when it
 * can. On each update a control eases the size along a half-cosine curve and writes both float and
 * rounded integer bounds to the page. When the elapsed time reaches TotalTime, the control calls
 * its callback and disposes, and disposing pushes it back onto the stack for the helper to reuse.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.Xna.Framework;
using System.Diagnostics;

namespace GUIEngine.AnimationControl
{
    public class SizeAnimationHelper : AnimationHelperBase
    {
        public const string TypeName = "Size";

        /// <summary>
        /// This pool is shared by every helper. SizeAnimationControl.Dispose fills it and
        /// CreateControlImpl empties it.
        /// </summary>
        public static Stack<SizeAnimationControl> s_cachecontrol = new Stack<SizeAnimationControl>();
        private Point _startsize;
        public Point StartSize
        {
            get { return _startsize; }
            set { _startsize = value; }
        }
        private Point _targetsize;
        public Point TargetSize
        {
            get { return _targetsize; }
            set { _targetsize = value; }
        }

        public SizeAnimationHelper()
        {
        }

        protected override AnimationControl CreateControlImpl(Page target, IAnimationControlManager ac)
        {
            // A pooled control is reused, and Reset recaptures the page, sizes, centre, times and
            // elapsed time.
            if (s_cachecontrol.Count != 0)
            {
                SizeAnimationControl ctrl = s_cachecontrol.Pop();
                ctrl.Reset(target, StartSize, TargetSize, TotalTime, CycleTime, null, ac);
                return ctrl;
            }
            else
            {
                SizeAnimationControl ctrl = new SizeAnimationControl(target, StartSize, TargetSize, TotalTime, CycleTime, null, ac);
                return ctrl;
            }
        }

        public override string ToString()
        {
            return string.Format("Size: {0}", Target);
        }

        protected override bool IsValid
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// This restores only the size, and only when Delay is zero. The page position is left as
        /// it is, unlike SizeAnimationControl.Revert.
        /// </summary>
        protected override void RevertImpl(Page target)
        {
            if (Delay == 0.0f)
            {
                target.Width = StartSize.X;
                target.Height = StartSize.Y;
            }
        }
        
        public override string TypeString
        {
            get
            {
                return TypeName;
            }
        }

        protected override string GetParamStringImpl()
        {
            // The values are written in the order start X, start Y, target X, target Y, which is
            // the order ParseParamImpl reads them back.
            return string.Format("{0},{1},{2},{3}",
                StartSize.X, StartSize.Y, TargetSize.X, TargetSize.Y);
        }

        public override bool ParseParamImpl(String[] param, int from)
        {
            // Four entries are needed from index from onward, so from = 2 needs a Length of at
            // least 6. If fewer remain, it returns false and leaves both sizes unchanged.
            if (param.Length < from + 4)
            {
                return false;
            }
            int x;
            int y;
            // A non-numeric entry makes Convert.ToInt32 throw a FormatException instead of
            // returning false.
            x = Convert.ToInt32(param[from], CultureInfo.InvariantCulture);
            y = Convert.ToInt32(param[from + 1], CultureInfo.InvariantCulture);
            StartSize = new Point(x, y);
            x = Convert.ToInt32(param[from + 2], CultureInfo.InvariantCulture);
            y = Convert.ToInt32(param[from + 3], CultureInfo.InvariantCulture);
            TargetSize = new Point(x, y);
            Trace.WriteLine(string.Format("size animation start size= {0},target size = {1}", StartSize, TargetSize));
            return true;
        }
    }

    public class SizeAnimationControl : AnimationControl
    {
        public delegate void OnSizeArrived();

        private Page _target;

        private Point _startsize;
        private Point _endsize;
        private Point _beginleft;

        /// <summary>
        /// The resize is centred here, so the page grows or shrinks evenly around this point.
        /// </summary>
        private Vector2 _center;
        private OnSizeArrived _osa;
        /// <summary>
        /// This is the elapsed time of the current run. The inherited TotalTime is the duration.
        /// </summary>
        private float _totaltime = 0;
        public SizeAnimationControl(Page page, Point startsize, Point endsize, float totaltime, float cycletime, OnSizeArrived osa, IAnimationControlManager ac)
            :base(totaltime, cycletime, ac)
        {
            _target = page;
            _beginleft.X = _target.Left;
            _beginleft.Y = _target.Top;

            _startsize = startsize;
            _endsize = endsize;
            // The centre is taken from the page's float temp bounds, which UpdateImpl writes back
            // each frame.
            _center = new Vector2(page._leftTemp + page._widthTemp / 2.0f, page._topTemp + page._heightTemp / 2.0f);
            _osa = osa;
        }
        
        public void Reset(Page page, Point startsize, Point endsize, float totaltime, float cycletime, OnSizeArrived osa, IAnimationControlManager ac)
        {
            _target = page;
            _beginleft.X = _target.Left;
            _beginleft.Y = _target.Top;

            _startsize = startsize;
            _endsize = endsize;
            _center = new Vector2(page._leftTemp + page._widthTemp / 2.0f, page._topTemp + page._heightTemp / 2.0f);
            _osa = osa;
            // Unlike the constructor, Reset has to set the times itself and zero the elapsed time
            // so that a pooled control starts from the beginning.
            TotalTime = totaltime;
            CycleTime = cycletime;
            _totaltime = 0;
        }
        
        public override void Start()
        {
            // This puts the page back at the position captured at construction or Reset. The size
            // does not change until the first update.
            _target.Left = _beginleft.X;
            _target.Top = _beginleft.Y;
        }

        public override void Stop()
        {
        }

        protected override void UpdateImpl(float deltatime)
        {
            _totaltime += deltatime;
            // Clamping makes the last frame land exactly on TotalTime, which the equality test
            // further down depends on. When TotalTime is zero or less, nothing is clamped and this
            // method never ends the animation.
            if (_totaltime > TotalTime && TotalTime > 0)
            {
                _totaltime = TotalTime;
            }
            //1 + sin(a)
            float w = _startsize.X + (_endsize.X - _startsize.X) * (float)(1 + Math.Sin((_totaltime / CycleTime) * Math.PI - (Math.PI / 2))) * 0.5f;
            // The factor (1+sin(πt/C−π/2))/2 equals (1−cos(πt/C))/2. It is 0 at t=0, 1 at t=C, and
            // 0 again at 2C. For example, with a start of 100, an end of 200, C=1 and t=0.5, the
            // factor is 0.5 and w is 150.
            float h = _startsize.Y + (_endsize.Y - _startsize.Y) * (float)(1 + Math.Sin((_totaltime / CycleTime) * Math.PI - (Math.PI / 2))) * 0.5f;
            
            // This keeps the centre fixed. With a centre X of 200 and w of 150, the left edge is
            // 125.
            _target._leftTemp = _center.X - w / 2;
            _target._topTemp = _center.Y - h / 2;
            _target._widthTemp = w;
            _target._heightTemp = h;

            // Convert.ToInt32 on a float rounds to the nearest integer, and a value exactly
            // halfway goes to the even integer.
            _target.Left = Convert.ToInt32(_target._leftTemp);
            _target.Top = Convert.ToInt32(_target._topTemp);
            _target.Width = Convert.ToInt32(_target._widthTemp);
            _target.Height = Convert.ToInt32(_target._heightTemp);

            // An exact comparison works here because the clamp above assigned TotalTime directly.
            if (_totaltime == TotalTime && TotalTime > 0)
            {
                if (_osa != null)
                {
                    _osa();
                }
                // Dispose also returns this control to the helper's pool.
                Dispose();
            }
        }
        
        public override void Revert()
        {
            _target.Width = _startsize.X;
            _target.Height = _startsize.Y;
            // _startsize.X / 2 is integer division, so an odd width loses half a pixel before it
            // is subtracted from the centre.
            _target.Left = Convert.ToInt32(_center.X - _startsize.X / 2, System.Globalization.CultureInfo.InvariantCulture);
            _target.Top = Convert.ToInt32(_center.Y - _startsize.Y / 2, System.Globalization.CultureInfo.InvariantCulture);
        }

        public override void Dispose()
        {
            // The control goes back onto the pool before the base class disposes it.
            SizeAnimationHelper.s_cachecontrol.Push(this);
            base.Dispose();
        }
    }
}
