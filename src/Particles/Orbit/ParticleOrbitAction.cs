/*
 * Gives particles a circular sideways motion by writing, into velExtend, the step a point on a
 * circle would make between the particle's current age and the next one. The circle's radius, its
 * angular speed in degrees per unit of age, and an age window (no modulo) come from three settings
 * groups. When the particle has a non-zero velocity, the step is transformed by a matrix built
 * from the +Z axis and the unit velocity. vel itself is not changed.
 */
using System;
using com.talrerex.HurricaneXOL.Base;
using Engine.Base;
using Engine.Scene;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Engine.View;
using com.talrerex.HurricaneXOL.Engine;

namespace Particles.Orbit
{   
    class ParticleOrbitAction : ParticleActionBase
    {
        public int MinAge;
        public int MaxAge;
        public float Radius;
        public float AngularSpeed;
        public override int	GetSortLayer()				  
        {
	        return 2;
        }

        public ParticleOrbitAction(SFXDataTable dt, int row, int col, int v, string str)
            : base(row, col, v)
        {
            string[] strarr;
            if (!Utility.SplitStringGroup(str, out strarr) || strarr.Length < 3)
                throw new Exception("Invalid Rotation2DParticleAction");
            Radius = Convert.ToSingle(strarr[0], System.Globalization.CultureInfo.InvariantCulture);
            AngularSpeed = Convert.ToSingle(strarr[1], System.Globalization.CultureInfo.InvariantCulture);
            Vector2 v2 = Utility.GetVector2FromString(strarr[2]);
            MinAge = (int)v2.X;
            MaxAge = (int)v2.Y;
        }

        private Vector2 GetCurCoord(float t)
        {
            // AngularSpeed is in degrees per unit of t and is converted here. The result is the
            // point at angle AngularSpeed * t on a circle of the given radius in the XY plane.
            float fAngle = MathHelper.ToRadians(AngularSpeed);
            float fRadius = Radius;
            Vector2 pos;
            fAngle = fAngle * t;
            pos.X = (float)Math.Cos(fAngle);
            pos.Y = (float)Math.Sin(fAngle);
            pos *= fRadius;
            return pos;
        }

        private void SetUpDir(ref Particle p)
        {
            // The chord between consecutive ages approximates the tangent. With Radius 1,
            // AngularSpeed 90 and age 0, the points are (1,0) and (0,1), so dir is (-1,1). With a
            // small angular speed the chord is close to the tangent scaled by the per-age arc
            // length.
            Vector2 dir = GetCurCoord(p.age + 1);
            dir -= GetCurCoord(p.age);
            Vector3 dir3D = new Vector3(dir, 0f);
            // This is the squared length; its square root is used below only to normalize vel
            // before building the matrix.
            float len = p.vel.LengthSquared();
            if (len > float.Epsilon)
            {
                // The rotation matrix comes from Math3D.SetRotationV0V1 with +Z and the unit
                // velocity as inputs, and the XY-plane step is transformed by it.
                Matrix mat = Math3D.SetRotationV0V1(new Vector3(0f, 0f, 1f), p.vel / (float)Math.Sqrt(len));
                p.velExtend = Math3D.Vector3TransformCoord(dir3D, mat);
            }
            else
            {
                // A velocity below float.Epsilon in squared length has no usable direction, so the
                // step is stored unrotated in the XY plane.
                p.velExtend = dir3D;
            }
        }
        protected override void Execute(SFXDataTable dt, ref ParticleSystemState state, Particle[] particles, int[] idxArr, ref int count, bool wasDead)
        {
            if (!OpFlags.ALLOW_PARTICLE_MOTION)
                return;
            // velExtend is overwritten, not accumulated, so each call replaces the previous step
            // with the one for the current age.
            if (MaxAge == -1)
            {
                for (int i = 0; i < count; i++)
                {
                    int idx = idxArr[i];
                    if (particles[idx].age >= MinAge)
                    {
                        SetUpDir(ref particles[idx]);
                    }
                }
            }
            else
            {
                for (int i = 0; i < count; i++)
                {
                    int idx = idxArr[i];
                    if (particles[idx].age >= MinAge && particles[idx].age < MaxAge)
                    {
                        SetUpDir(ref particles[idx]);
                    }
                }
            }
        }
    }
}
