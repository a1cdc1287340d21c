/*
 * Slides a page from a start point to a target point along a sine ease, with the AnimationControl
 * base class calling UpdateImpl on each update. The constructor and Start put the page at the
 * start point, and UpdateImpl adds up elapsed time and sets the page's Left and Top each call.
 * Stop snaps the page to the target and raises the optional arrival callback, and Revert puts it
 * back at the start.
 */
using System;
using Microsoft.Xna.Framework;
using System.Runtime.CompilerServices;

namespace GUIEngine.AnimationControl
{
    public class MoveAnimationControl : AnimationControl
    {
        public delegate void OnmoveArrived();
        Page thepage ;
        private OnmoveArrived onArrived;
        Point startposition ;
        Point targetposition;
        float elapsetime;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MoveAnimationControl(Page thepage,Point startposition,Point targetposition, float time, float cycletime, OnmoveArrived onArrived, IAnimationControlManager ac)
            : base(time, cycletime, ac) 
        {
            this.thepage = thepage;
            // The page is moved to the start point at construction, so it sits there before Start
            // is called.
            this.thepage.Left = startposition.X;
            this.thepage.Top = startposition.Y;
            this.onArrived = onArrived;
            this.startposition = startposition;
            this.targetposition = targetposition;
            elapsetime = 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Start()
        {
            thepage.Left = startposition.X;
            thepage.Top = startposition.Y;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Stop()
        {
            this.thepage.Left = targetposition.X;
            this.thepage.Top = targetposition.Y;
            if (onArrived != null)
            { 
                onArrived();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void UpdateImpl(float deltatime)
        {
            elapsetime += deltatime;
            // A TotalTime of zero or less never ends the move here, and after Dispose this same
            // call still sets a position below.
            if(this.elapsetime>this.TotalTime&&this.TotalTime >0)
            {
                if (onArrived != null)
                {
                    onArrived();
                }
                this.Dispose();
            }

            // The eased fraction (1 + sin(t/CycleTime·π − π/2))/2 is 0 at t=0 and 1 at
            // t=CycleTime. For X from 0 to 100 with CycleTime 1 and t=0.5, it gives 50.
            int newvalueX = Convert.ToInt32(this.startposition.X + (this.targetposition.X - this.startposition.X) * (1+Math.Sin(this.elapsetime / this.CycleTime * Math.PI- Math.PI * 0.5)) * 0.5);
            int newvalueY = Convert.ToInt32(this.startposition.Y + (this.targetposition.Y - this.startposition.Y) * (1 + Math.Sin(this.elapsetime / this.CycleTime * Math.PI- Math.PI * 0.5)) * 0.5);
            Point newvalue = new Point(newvalueX, newvalueY);
            this.thepage.Left = newvalueX;
            this.thepage.Top = newvalueY;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Revert()
        {
            this.thepage.Left = startposition.X;
            this.thepage.Top = startposition.Y;
            
        }
    }
}
