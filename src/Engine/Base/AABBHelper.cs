/*
 * Static helpers that build and combine axis-aligned bounding boxes stored as min and max Vector3
 * corners. The two Merge overloads take the per-axis union of two boxes, either in place or into a
 * third box. AABBFromPointArray reads points from a VertexStreamReader and widens a box to enclose
 * them, optionally after a matrix transform.
 */
using System;
using Microsoft.Xna.Framework;
namespace Engine.Base
{
    public static class AABBHelper
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void Merge(ref com.talrerex.HurricaneXOL.Base.AABB source, ref com.talrerex.HurricaneXOL.Base.AABB target)
        {
            source.min.X = Math.Min(source.min.X, target.min.X);
            source.min.Y = Math.Min(source.min.Y, target.min.Y);
            source.min.Z = Math.Min(source.min.Z, target.min.Z);
            source.max.X = Math.Max(source.max.X, target.max.X);
            source.max.Y = Math.Max(source.max.Y, target.max.Y);
            source.max.Z = Math.Max(source.max.Z, target.max.Z);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void Merge(ref com.talrerex.HurricaneXOL.Base.AABB aabb1, ref com.talrerex.HurricaneXOL.Base.AABB aabb2, ref com.talrerex.HurricaneXOL.Base.AABB result)
        {
            result.min.X = Math.Min(aabb1.min.X, aabb2.min.X);
            result.min.Y = Math.Min(aabb1.min.Y, aabb2.min.Y);
            result.min.Z = Math.Min(aabb1.min.Z, aabb2.min.Z);
            result.max.X = Math.Max(aabb1.max.X, aabb2.max.X);
            result.max.Y = Math.Max(aabb1.max.Y, aabb2.max.Y);
            result.max.Z = Math.Max(aabb1.max.Z, aabb2.max.Z);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void AABBFromPointArray(ref com.talrerex.HurricaneXOL.Base.AABB aabb, VertexStreamReader stream, int count, bool keepOldData, ref Matrix transform)
        {
            // Starting from an inverted box (min far above max) lets the first point set both
            // corners. If count is 0, the box stays inverted.
            if (!keepOldData) 
            {
                aabb.max = new Vector3(-1.0e8f, -1.0e8f, -1.0e8f);
                aabb.min = new Vector3(1.0e8f, 1.0e8f, 1.0e8f);
            }
            // Skipping the per-point transform for the identity matrix gives the same bounds with
            // less work.
            if (transform != Matrix.Identity)
            {
                Vector3 src;
                Vector3 dst;
                for (int i = 0; i < count; ++i)
                {
                    stream.Read(out src);
                    // The box is built from the transformed point, so it bounds the points in the
                    // space that transform maps into.
                    com.talrerex.HurricaneXOL.Base.Math3D.Vector3TransformCoord(ref src, ref transform, out dst);
                    aabb.max.X = Math.Max(aabb.max.X, dst.X);
                    aabb.max.Y = Math.Max(aabb.max.Y, dst.Y);
                    aabb.max.Z = Math.Max(aabb.max.Z, dst.Z);
                    aabb.min.X = Math.Min(aabb.min.X, dst.X);
                    aabb.min.Y = Math.Min(aabb.min.Y, dst.Y);
                    aabb.min.Z = Math.Min(aabb.min.Z, dst.Z);
                }
            }
            else
            {
                Vector3 vert;
                for (int i = 0; i < count; ++i)
                {
                    stream.Read(out vert);
                    aabb.max.X = Math.Max(aabb.max.X, vert.X);
                    aabb.max.Y = Math.Max(aabb.max.Y, vert.Y);
                    aabb.max.Z = Math.Max(aabb.max.Z, vert.Z);
                    aabb.min.X = Math.Min(aabb.min.X, vert.X);
                    aabb.min.Y = Math.Min(aabb.min.Y, vert.Y);
                    aabb.min.Z = Math.Min(aabb.min.Z, vert.Z);
                }
            }
        }
    }
}
