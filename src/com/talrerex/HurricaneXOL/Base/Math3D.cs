using System;
using Microsoft.Xna.Framework;
using Engine.Base;

namespace com.talrerex.HurricaneXOL.Base
{
    /// <summary>
    /// 3D helpers in MonoGame's conventions: row vectors, right-handed, the camera looks down -Z,
    /// clip depth in [0, 1].
    /// </summary>
    public static class Math3D
    {
        public static readonly Matrix ZeroMatrix = new Matrix();

        private static readonly Vector2[] FaceCorners = { new Vector2(1f, 1f), new Vector2(-1f, 1f), new Vector2(-1f, -1f), new Vector2(1f, -1f) };

        /// <summary>
        /// Transforms the point and divides by w.
        /// </summary>
        public static void Vector3TransformCoord(ref Vector3 point, ref Matrix matrix, out Vector3 result)
        {
            float w = point.X * matrix.M14 + point.Y * matrix.M24 + point.Z * matrix.M34 + matrix.M44;
            Vector3.Transform(ref point, ref matrix, out result);
            result /= w;
        }

        public static Vector3 Vector3TransformCoord(Vector3 point, Matrix matrix)
        {
            Vector3 result;
            Vector3TransformCoord(ref point, ref matrix, out result);
            return result;
        }

        /// <summary>
        /// The shortest rotation taking unit vector from onto unit vector to.
        /// </summary>
        public static Matrix SetRotationV0V1(Vector3 from, Vector3 to)
        {
            float cosine = Vector3.Dot(from, to);
            Vector3 axis = Vector3.Cross(from, to);
            if (cosine < -0.99999f)
            {
                // Opposite vectors: half a turn about any axis across from.
                axis = Vector3.Cross(Math.Abs(from.X) < 0.9f ? Vector3.UnitX : Vector3.UnitY, from);
                return Matrix.CreateFromAxisAngle(Vector3.Normalize(axis), MathHelper.Pi);
            }
            Quaternion rotation = new Quaternion(axis, 1f + cosine);
            rotation.Normalize();
            return Matrix.CreateFromQuaternion(rotation);
        }

        /// <summary>
        /// A uniform point in the ball of the given radius.
        /// </summary>
        public static Vector3 SphereRandom(float radius)
        {
            Vector3 point;
            do
            {
                point = new Vector3(FastFunctions.Instance.FastRand(), FastFunctions.Instance.FastRand(), FastFunctions.Instance.FastRand()) * 2f - Vector3.One;
            }
            while (point.LengthSquared() > 1f);
            return point * radius;
        }

        public static Matrix MatrixPerspectiveFovRH(float fovy, float aspect, float near, float far)
        {
            return Matrix.CreatePerspectiveFieldOfView(fovy, aspect, near, far);
        }

        public static float PlaneSignedDistance(ref Plane plane, ref Vector3 point)
        {
            return plane.DotCoordinate(point);
        }

        public static void Plane3DFromPointNormal(out Plane plane, Vector3 point, Vector3 normal)
        {
            normal.Normalize();
            plane = new Plane(normal, -Vector3.Dot(normal, point));
        }

        /// <summary>
        /// Bounds points start..start+count-1 after TransformCoord; keepOld grows the box instead of resetting it.
        /// </summary>
        public static void AABBFromPointArray(ref AABB box, Vector3[] points, int start, int count, bool keepOld, ref Matrix transform)
        {
            if (!keepOld)
            {
                box.max = new Vector3(-1.0e8f);
                box.min = new Vector3(1.0e8f);
            }
            for (int i = start; i < start + count; i++)
            {
                Vector3 point;
                Vector3TransformCoord(ref points[i], ref transform, out point);
                box.max = Vector3.Max(box.max, point);
                box.min = Vector3.Min(box.min, point);
            }
        }

        public static bool Vector3Alike(ref Vector3 a, ref Vector3 b, float epsilon)
        {
            return Math.Abs(a.X - b.X) <= epsilon && Math.Abs(a.Y - b.Y) <= epsilon && Math.Abs(a.Z - b.Z) <= epsilon;
        }

        /// <summary>
        /// A look-at view; isDirection says whether target is a direction from eye or a point.
        /// </summary>
        public static Matrix MatrixFromCameraRH(Vector3 eye, Vector3 target, Vector3 up, bool isDirection)
        {
            return Matrix.CreateLookAt(eye, isDirection ? eye + target : target, up);
        }

        /// <summary>
        /// Unprojects the clip cube's corners in FrustumPoint order: back (z = 1) then front (z = 0),
        /// each face RT, LT, LB, RB.
        /// </summary>
        public static void FrustumPointsFromMatrix(Vector3[] corners, ref Matrix inverseViewProjection)
        {
            for (int i = 0; i < 8; i++)
            {
                Vector3 clip = new Vector3(FaceCorners[i % 4], i < 4 ? 1f : 0f);
                Vector3TransformCoord(ref clip, ref inverseViewProjection, out corners[i]);
            }
        }

        /// <summary>
        /// The six faces of the box with normals pointing inward (-X, +X, -Y, +Y, -Z, +Z sides).
        /// </summary>
        public static void BuildPlanesFromAABB(Plane[] planes, ref AABB box)
        {
            planes[0] = new Plane(Vector3.UnitX, -box.min.X);
            planes[1] = new Plane(-Vector3.UnitX, box.max.X);
            planes[2] = new Plane(Vector3.UnitY, -box.min.Y);
            planes[3] = new Plane(-Vector3.UnitY, box.max.Y);
            planes[4] = new Plane(Vector3.UnitZ, -box.min.Z);
            planes[5] = new Plane(-Vector3.UnitZ, box.max.Z);
        }

        /// <summary>
        /// Where the line through a and b meets the plane; false only when they are parallel.
        /// </summary>
        public static bool Plane3DIntersectLine(ref Vector3 hit, ref Plane plane, ref Vector3 a, ref Vector3 b)
        {
            Vector3 direction = b - a;
            float denominator = Vector3.Dot(plane.Normal, direction);
            if (denominator == 0f)
                return false;
            hit = a + direction * (-plane.DotCoordinate(a) / denominator);
            return true;
        }

        /// <summary>
        /// The first crossing of the box boundary at t >= 0 (the exit point from an inside origin).
        /// </summary>
        public static bool AABBIntersectRay(ref Vector3 hit, ref AABB box, ref Vector3 origin, ref Vector3 direction)
        {
            float near = float.NegativeInfinity;
            float far = float.PositiveInfinity;
            for (int axis = 0; axis < 3; axis++)
            {
                float start = Component(ref origin, axis);
                float step = Component(ref direction, axis);
                float low = Component(ref box.min, axis);
                float high = Component(ref box.max, axis);
                if (step == 0f)
                {
                    if (start < low || start > high)
                        return false;
                    continue;
                }
                float t0 = (low - start) / step;
                float t1 = (high - start) / step;
                near = Math.Max(near, Math.Min(t0, t1));
                far = Math.Min(far, Math.Max(t0, t1));
            }
            if (far < near || far < 0f)
                return false;
            hit = origin + direction * (near >= 0f ? near : far);
            return true;
        }

        private static float Component(ref Vector3 vector, int axis)
        {
            return axis == 0 ? vector.X : axis == 1 ? vector.Y : vector.Z;
        }

        public static Matrix MatrixRelect(Plane plane)
        {
            return Matrix.CreateReflection(Plane.Normalize(plane));
        }

        /// <summary>
        /// Near, far, left, right, top, bottom; normalised, normals pointing inward.
        /// </summary>
        public static void FrustumFromViewProjMatrix(Plane[] planes, ref Matrix viewProjection)
        {
            Vector4 x = new Vector4(viewProjection.M11, viewProjection.M21, viewProjection.M31, viewProjection.M41);
            Vector4 y = new Vector4(viewProjection.M12, viewProjection.M22, viewProjection.M32, viewProjection.M42);
            Vector4 z = new Vector4(viewProjection.M13, viewProjection.M23, viewProjection.M33, viewProjection.M43);
            Vector4 w = new Vector4(viewProjection.M14, viewProjection.M24, viewProjection.M34, viewProjection.M44);
            planes[0] = Plane.Normalize(new Plane(z));
            planes[1] = Plane.Normalize(new Plane(w - z));
            planes[2] = Plane.Normalize(new Plane(w + x));
            planes[3] = Plane.Normalize(new Plane(w - x));
            planes[4] = Plane.Normalize(new Plane(w - y));
            planes[5] = Plane.Normalize(new Plane(w + y));
        }

        /// <summary>
        /// Billboard axes: left = Cross(camUp, camDir), up = Cross(camDir, left), leftZAlign = Cross(UnitZ, camDir).
        /// </summary>
        public static void BilloardVectorsFromCamera(ref Vector3 leftZAlign, ref Vector3 left, ref Vector3 up, ref Vector3 cameraUp, ref Vector3 cameraDirection)
        {
            left = Vector3.Normalize(Vector3.Cross(cameraUp, cameraDirection));
            up = Vector3.Cross(cameraDirection, left);
            leftZAlign = Vector3.Normalize(Vector3.Cross(Vector3.UnitZ, cameraDirection));
        }
    }
}
