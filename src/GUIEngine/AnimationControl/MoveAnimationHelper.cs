/*
 * Describes a move animation for a Page: it keeps a start and a target point, reads them from four
 * invariant-culture integers and writes them back as "(x, y) -> (x, y)", builds a
 * MoveAnimationControl from them with the base timing, and on revert puts the page back at the
 * start point.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using

System.Globalization;

namespace GUIEngine.AnimationControl
{
    public class MoveAnimationHelper : AnimationHelperBase
    {
        public const string TypeName = "Move";

        public Point StartPosition { get; set; }

        public Point TargetPosition { get; set; }

        public bool Relative { get; set; }

        /// <summary>
        /// Passes the base TotalTime and CycleTime along with both points; Relative is not handed
        /// to the control.
        /// </summary>
        protected override AnimationControl CreateControlImpl(Page target, IAnimationControlManager ac)
        {
            return new MoveAnimationControl(target, StartPosition, TargetPosition, base.TotalTime, base.CycleTime, null, ac);
        }

        public override string ToString()
        {
            return string.Format("Move", Target);
        }

        protected override bool IsValid
        {
            get { return true; }
        }

        protected override void RevertImpl(Page target)
        {
            target.Left = StartPosition.X;
            target.Top = StartPosition.Y;
        }

        public override string TypeString
        {
            get { return TypeName; }
        }

        protected override string GetParamStringImpl()
        {
            return string.Format(	"({0}, {1}) -> ({2}, {3})"
                                , StartPosition.X
                                , StartPosition.Y
                                , TargetPosition.X
                                , TargetPosition.Y);
        }

        /// <summary>
        /// Reads start X, start Y, target X and target Y from param[from] onward. For example, with
        /// a param length of 5 and from 2, six entries are needed, so it returns false and leaves
        /// both points unchanged. A non-numeric entry makes Convert.ToInt32 throw.
        /// </summary>
        public override bool ParseParamImpl(string[] param, int from)
        {
            if (param.Length < from + 4)
                return false;

            int left = Convert.ToInt32(param[from + 0], CultureInfo.InvariantCulture);
            int top = Convert.ToInt32(param[from + 1], CultureInfo.InvariantCulture);
            this.StartPosition = new Point(left, top);

            left = Convert.ToInt32(param[from + 2], CultureInfo.InvariantCulture);
            top = Convert.ToInt32(param[from + 3], CultureInfo.InvariantCulture);
            this.TargetPosition = new Point(left, top);

            return true;
        }
    }
}
