/*
 * Supplies the cone that new particles draw their velocity from. Each Execute call reads a
 * direction vector and a shape vector from two data-table rows, rebuilds the cone only when either
 * value has changed, and stores the cone in state.velD. The emitter calls Generate on that field.
 * Its sort layer of -1 is below the emitter's 0.
 */
using com.talrerex.HurricaneXOL.Base;
using Engine.Base;
using Engine.Scene;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Engine.View;
using com.talrerex.HurricaneXOL.Engine;
using Particles.Cone;


namespace Particles.DirectedVelocity
{   
    class ParticleDirectedVelocityAction : ParticleActionBase
    {
	    private ConeDomain	cone;
	    private int			directionRow;
	    private int			shapeRow;
	    private Vector3		lastDirection;
	    private Vector3		lastShape;

        public override int	GetSortLayer()				  
	    {
		    return -1;
	    }

        /// <summary>
        /// Settings: the data-table handles of the direction and of the shape (inner radius, outer
        /// radius, extra length).
        /// </summary>
        public ParticleDirectedVelocityAction(SFXDataTable dt, int row, int col, int v, string str) : base(row, col, v)
        {
            string[] strarr;
            if (!Utility.SplitStringGroup(str, out strarr) || strarr.Length < 2)
                throw new System.Exception("Invalid ParticleDirectedVelocityAction");
            // Both groups are row handles into the data table, not literal vectors. The values are
            // fetched on every Execute call, so they can change over time.
            directionRow = System.Convert.ToInt32(strarr[0], System.Globalization.CultureInfo.InvariantCulture);
            shapeRow = System.Convert.ToInt32(strarr[1], System.Globalization.CultureInfo.InvariantCulture);
            cone = new ConeDomain();
        }

        protected override void Execute(SFXDataTable dt, ref ParticleSystemState state, Particle[] particles, int[] idxArr, ref int count, bool wasDead)
	    {
            if (!OpFlags.ALLOW_PARTICLE_MOTION)
                return;
            Vector3 direction = Vector3.Zero;
            Vector3 shape = Vector3.Zero;
            dt.GetData(directionRow, ref direction);
            dt.GetData(shapeRow, ref shape);
            // The cached vectors start at zero. On the first call the cone is initialized only if
            // either value read is non-zero.
            if (direction != lastDirection || shape != lastShape)
            {
                lastDirection = direction;
                lastShape = shape;
                // The outer end lies along the direction, scaled by one plus the extra length,
                // with a floor of 0.01. For example, direction (0,1,0) and extra length 0.5 give
                // (0,1.5,0), and an extra length of zero gives (0,1.01,0).
                Vector3 outer = lastDirection * (1f + MathHelper.Max(0.01f, lastShape.Z));
                cone.Initialize(ref lastDirection, ref outer, lastShape.X, lastShape.Y);
            }
            // The same ConeDomain instance is assigned each time, so a rebuild above also changes
            // what a previously assigned velD generates.
            state.velD = cone;
        }
    }
}
