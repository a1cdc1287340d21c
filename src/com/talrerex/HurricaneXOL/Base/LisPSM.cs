/*
 * Builds a light-space perspective shadow matrix for a directional light. UpdateSceneBound runs
 * first each frame. It clips the camera frustum against the six planes of the scene box, stores
 * the surviving corners as a "body" point list, and then extends that list with points reached by
 * casting rays from each body point toward the light. CalculateShadowMatrix then reads those
 * points from the shared vertices buffer using bodyStart and the two counts. It chains light view,
 * axis swaps, a look-at, a perspective warp from ComputeLispMatrix and a unit-cube fit into one
 * matrix whose depth lands in 0..1.
 */
using System;
using Microsoft.Xna.Framework;
using com.talrerex.HurricaneXOL.Engine;

namespace com.talrerex.HurricaneXOL.Base
{
    /// <summary>
    /// Holds only preallocated scratch buffers and the counts left by UpdateSceneBound, so one
    /// instance serves one light and its two public methods must run in that order.
    /// </summary>
    public class LisPSM
    {
        /// <summary>
        /// Scratch for FindNearestBodyPoint; it holds one entry per body point.
        /// </summary>
        private Vector3[] viewSpacePoints;
        
        /// <summary>
        /// Index in vertices where the final clipped body points begin.
        /// </summary>
        private int bodyStart;
        /// <summary>
        /// Number of clipped frustum points at bodyStart, excluding ray hits.
        /// </summary>
        private int bodyVertexCount;
        
        /// <summary>
        /// Body points plus ray hits toward the light; zero makes CalculateShadowMatrix return
        /// false.
        /// </summary>
        private int focusVertexCount;
        
        /// <summary>
        /// Planes of the scene box, filled by Math3D.BuildPlanesFromAABB; a corner with negative
        /// signed distance counts as outside.
        /// </summary>
        private Plane[] sceneBoundPlanes;
        
        private Vector3[] frustumCorners;
        /// <summary>
        /// Append-only vertex store for one UpdateSceneBound call: frustum quads, the faces of each
        /// clip pass, the cap polygons, then the body and focus points, all sharing a single
        /// running count.
        /// </summary>
        private Vector3[] vertices;
        
        /// <summary>
        /// Polygon records that index into vertices; each clip pass appends its output faces after
        /// the faces it read.
        /// </summary>
        private ShadowClipFace[] faces;
        /// <summary>
        /// Inside/outside flag per corner of the face being clipped, indexed by corner number.
        /// </summary>
        private bool[] isOutside;
        
        /// <summary>
        /// Intersection points made by the current clip plane, grouped per face through clipEdges.
        /// </summary>
        private Vector3[] clipPoints;
        
        /// <summary>
        /// One record per face crossed by the current clip plane, giving the range of its
        /// intersection points in clipPoints; each should hold two points, one segment of the cap.
        /// </summary>
        private ShadowClipFace[] clipEdges;
        
        /// <summary>
        /// Order in which the cap builder still has to visit segments; entries below the remaining
        /// count are unused.
        /// </summary>
        private int[] edgeOrder;

        /// <summary>
        /// Returns the body point nearest the camera. It moves the points into view space and keeps
        /// the largest Z, which in this right-handed view is the least far along the camera's
        /// forward -Z, then maps that point back to world space.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void FindNearestBodyPoint(out Vector3 nearestPoint, ViewState viewState)
        {
            for (int index = 0; index < bodyVertexCount; index++) {
                Math3D.Vector3TransformCoord(ref vertices[bodyStart + index], ref viewState.view, out viewSpacePoints[index]);
            }
            int nearestIndex = 0;
            for (int index = 0; index < bodyVertexCount; index++) {
                if (viewSpacePoints[nearestIndex].Z < viewSpacePoints[index].Z) {
                    nearestIndex = index;
                }
            }
            // Going back through invView instead of copying vertices[bodyStart + nearestIndex]
            // gives the same point, up to float rounding.
            Math3D.Vector3TransformCoord(ref viewSpacePoints[nearestIndex], ref viewState.invView, out nearestPoint);
        }
        /// <summary>
        /// Projects the camera direction into light space at the given point and drops Y. After the
        /// swap in CalculateShadowMatrix, Y is the light axis, so what remains is the view
        /// direction seen perpendicular to the light.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void GetProjectedViewDirection(out Vector3 direction, ref Vector3 point, ref Matrix lightSpace, ViewState viewState)
        {
            // Uses a point plus direction rather than the bare direction so the translation in
            // lightSpace cancels out in the difference.
            Vector3 target = point + viewState.dir;
            Vector3 pointLightSpace;
            Math3D.Vector3TransformCoord(ref point, ref lightSpace, out pointLightSpace);
            Vector3 targetLightSpace;
            Math3D.Vector3TransformCoord(ref target, ref lightSpace, out targetLightSpace);
            direction = targetLightSpace - pointLightSpace;
            direction.Y = 0f;
        }
        /// <summary>
        /// Finds the light-space point with the given z that lies on the plane through the given
        /// point facing viewState.dir, keeping the point's light-space X.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ComputeZ0LightSpace(out Vector3 result, ref Matrix lightSpace, ref Matrix lightSpaceInverseTranspose, ref Vector3 point, float z, ViewState viewState)
        {
            Plane plane;
            Math3D.Plane3DFromPointNormal(out plane, point, viewState.dir);
            // A plane is carried into another space by the inverse transpose of the point matrix,
            // which the caller supplies.
            Vector4 transformed = Vector4.Transform(new Vector4(plane.Normal.X, plane.Normal.Y, plane.Normal.Z, plane.D), lightSpaceInverseTranspose);
            plane = Plane.Normalize(new Plane(transformed));
            Vector3 pointLightSpace;
            Math3D.Vector3TransformCoord(ref point, ref lightSpace, out pointLightSpace);
            // Solves n.X*x + n.Y*y + n.Z*z + d = 0 for y; a plane normal with Y of zero divides by
            // zero here.
            result = new Vector3(pointLightSpace.X, (-plane.D - plane.Normal.Z * z - plane.Normal.X * pointLightSpace.X) / plane.Normal.Y, z);
        }
        /// <summary>
        /// Computes the distance from the warp's projection center to the body's near light-space
        /// depth. It takes two points with the same X,Y at the body's max and min light-space Z and
        /// compares their view depths z0 and z1. The result is depth / (sqrt(z1/z0) - 1).
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private float ComputeNearDistance(ref Vector3 nearPoint, ref Matrix lightSpace, ref Matrix lightSpaceInverseTranspose, ref Matrix lightSpaceInverse, ref AABB bodyBound, ViewState viewState)
        {
            Vector3 z0LightSpace;
            Vector3 z1LightSpace;
            Vector3 z0World;
            Vector3 z1World;
            Vector3 z0View;
            ComputeZ0LightSpace(out z0LightSpace, ref lightSpace, ref lightSpaceInverseTranspose, ref nearPoint, bodyBound.max.Z, viewState);
            z1LightSpace = new Vector3(z0LightSpace.X, z0LightSpace.Y, bodyBound.min.Z);
            Math3D.Vector3TransformCoord(ref z0LightSpace, ref lightSpaceInverse, out z0World);
            Math3D.Vector3TransformCoord(ref z1LightSpace, ref lightSpaceInverse, out z1World);
            Math3D.Vector3TransformCoord(ref z0World, ref viewState.view, out z0View);
            Vector3 z1View;
            Math3D.Vector3TransformCoord(ref z1World, ref viewState.view, out z1View);
            // A zero or sign-changing ratio would make the square root meaningless, so 0 is
            // returned instead.
            if (Math.Abs(z0View.Z) > 0f && z1View.Z / z0View.Z > 0f) {
                // Example: depth 10, z0View.Z = -2 and z1View.Z = -8 give a ratio of 4, sqrt 2,
                // result 10 / (2 - 1) = 10. A ratio of 1 divides by zero and gives infinity, which
                // ComputeLispMatrix catches.
                return Math.Abs(bodyBound.max.Z - bodyBound.min.Z) / ((float)Math.Sqrt(z1View.Z / z0View.Z) - 1f);
            }
            return 0f;
        }
        /// <summary>
        /// Builds an off-center perspective matrix for row vectors, with the view looking down -Z
        /// and w' = -z.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CreateFrustumMatrix(out Matrix result, float left, float right, float bottom, float top, float near, float far)
        {
            result = Matrix.Identity;
            float inverseWidth = 1f / (right - left);
            float inverseHeight = 1f / (top - bottom);
            float inverseDepth = 1f / (near - far);
            result.M11 = 2f * near * inverseWidth;
            result.M21 = 0f;
            result.M31 = (right + left) * inverseWidth;
            result.M41 = 0f;
            result.M12 = 0f;
            result.M22 = 2f * near * inverseHeight;
            result.M32 = (top + bottom) * inverseHeight;
            result.M42 = 0f;
            result.M13 = 0f;
            result.M23 = 0f;
            // Worked with near n and far f: z = -n gives z' = -n and w' = n, so depth -1; z = -f
            // gives z' = f and w' = f, so depth +1.
            result.M33 = (far + near) * inverseDepth;
            result.M43 = 2f * near * far * inverseDepth;
            result.M14 = 0f;
            result.M24 = 0f;
            result.M34 = -1f;
            result.M44 = 0f;
        }
        /// <summary>
        /// Builds the perspective warp in the rotated light space. The projection center sits
        /// nearDistance beyond the body's max Z, above the near point's X,Y, so after translating
        /// by its negation the body spans view depth -nearDistance to -(nearDistance + depth).
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ComputeLispMatrix(out Matrix result, ref Matrix flipZ, ref Vector3 nearPoint, Matrix lightSpace, ViewState viewState)
        {
            AABB bodyBound;
            Vector3 nearPointLightSpace;
            Vector3 start;
            Matrix lightSpaceInverse;
            Matrix lightSpaceInverseTranspose;
            float nearDistance;
            Vector3 projectionCenter;
            Matrix translation;
            float depth;
            Matrix frustum;
            bodyBound = default(AABB);
            Math3D.AABBFromPointArray(ref bodyBound, vertices, bodyStart, focusVertexCount, false, ref lightSpace);
            Math3D.Vector3TransformCoord(ref nearPoint, ref lightSpace, out nearPointLightSpace);
            start = new Vector3(nearPointLightSpace.X, nearPointLightSpace.Y, bodyBound.max.Z);
            Matrix.Invert(ref lightSpace, out lightSpaceInverse);
            Matrix.Transpose(ref lightSpaceInverse, out lightSpaceInverseTranspose);
            nearDistance = ComputeNearDistance(ref nearPoint, ref lightSpace, ref lightSpaceInverseTranspose, ref lightSpaceInverse, ref bodyBound, viewState);
            // An infinite distance means no usable warp, so identity is returned and the shadow
            // matrix keeps no perspective.
            if (float.IsInfinity(nearDistance)) {
                result = Matrix.Identity;
                return;
            }
            // Example: max Z 5 and nearDistance 10 put the center at z 15; body depths 5 and -5
            // become -10 and -20, matching near 10 and far 20 with depth 10.
            projectionCenter = start + Vector3.UnitZ * nearDistance;
            Matrix.CreateTranslation(-projectionCenter.X, -projectionCenter.Y, -projectionCenter.Z, out translation);
            depth = Math.Abs(bodyBound.max.Z - bodyBound.min.Z);
            CreateFrustumMatrix(out frustum, -1f, 1f, -1f, 1f, nearDistance, nearDistance + depth);
            // The Z flip is applied again at the end of CalculateShadowMatrix.
            frustum *= flipZ;
            result = translation * frustum;
        }
        /// <summary>
        /// Maps the box min..max onto -1..1 on each axis by scaling and then offsetting.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CreateUnitCubeClipMatrix(out Matrix result, ref Vector3 max, ref Vector3 min)
        {
            result = Matrix.Identity;
            float width = max.X - min.X;
            result.M11 = 2f / width;
            result.M21 = 0f;
            result.M31 = 0f;
            // Example: min.X 2 and max.X 6 give scale 0.5 and offset -2, so 2 maps to -1 and 6
            // maps to 1. A zero extent on any axis divides by zero.
            result.M41 = -(max.X + min.X) / width;
            float height = max.Y - min.Y;
            result.M12 = 0f;
            result.M22 = 2f / height;
            result.M32 = 0f;
            result.M42 = -(max.Y + min.Y) / height;
            float depth = max.Z - min.Z;
            result.M13 = 0f;
            result.M23 = 0f;
            result.M33 = 2f / depth;
            result.M43 = -(max.Z + min.Z) / depth;
            result.M14 = 0f;
            result.M24 = 0f;
            result.M34 = 0f;
            result.M44 = 1f;
        }
        /// <summary>
        /// Writes the shadow matrix and returns true, or returns false and leaves shadowMatrix
        /// untouched when UpdateSceneBound found no focus points. Matrices here use row vectors, so
        /// each *= appends a step applied after the earlier ones.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool CalculateShadowMatrix(ViewState viewState, ref Vector3 direction, ref Matrix shadowMatrix)
        {
            Matrix lightView;
            Matrix lightProjection;
            Matrix flipZ;
            Matrix swapYZ;
            Matrix lightSpace;
            Vector3 nearPoint;
            Vector3 projectedViewDirection;
            Matrix lookAt;
            Matrix lispMatrix;
            Matrix fullLightSpace;
            AABB focusBound;
            Matrix unitCubeClip;
            Matrix swapYZBack;
            // Uses the camera up when the light is nearly parallel to the view direction, because
            // an up vector parallel to the looking direction would give a degenerate camera
            // matrix.
            if (Math3D.Vector3Alike(ref direction, ref viewState.dir, 0.1f)) {
                lightView = Math3D.MatrixFromCameraRH(viewState.eye, direction, viewState.up, true);
            }
            else {
                lightView = Math3D.MatrixFromCameraRH(viewState.eye, direction, viewState.dir, true);
            }
            lightProjection = Matrix.Identity;
            if (focusVertexCount == 0) {
                return false;
            }
            Matrix.CreateScale(1f, 1f, -1f, out flipZ);
            // Maps (x, y, z) to (x, -z, y), which puts the light's looking axis on +Y so the warp
            // works in the X-Z plane.
            swapYZ = Math3D.ZeroMatrix;
            swapYZ.M11 = 1f;
            swapYZ.M32 = -1f;
            swapYZ.M23 = 1f;
            swapYZ.M44 = 1f;
            lightProjection *= swapYZ;
            lightSpace = lightView * lightProjection;
            FindNearestBodyPoint(out nearPoint, viewState);
            // Uses the light space before the look-at, where Y is still the light axis dropped by
            // GetProjectedViewDirection.
            GetProjectedViewDirection(out projectedViewDirection, ref nearPoint, ref lightSpace, viewState);
            // Turns light space about Y so the projected view direction becomes the depth axis of
            // the warp.
            lookAt = Math3D.MatrixFromCameraRH(Vector3.Zero, projectedViewDirection, Vector3.UnitY, true);
            lightProjection *= lookAt;
            ComputeLispMatrix(out lispMatrix, ref flipZ, ref nearPoint, lightView * lightProjection, viewState);
            lightProjection *= lispMatrix;
            fullLightSpace = lightView * lightProjection;
            focusBound = default(AABB);
            // Fits the unit-cube map to the focus points after the warp, so every focus point
            // lands inside -1..1.
            Math3D.AABBFromPointArray(ref focusBound, vertices, bodyStart, focusVertexCount, false, ref fullLightSpace);
            CreateUnitCubeClipMatrix(out unitCubeClip, ref focusBound.max, ref focusBound.min);
            lightProjection *= unitCubeClip;
            // Maps (x, y, z) to (x, z, -y), which is the inverse of swapYZ.
            swapYZBack = Math3D.ZeroMatrix;
            swapYZBack.M11 = 1f;
            swapYZBack.M32 = 1f;
            swapYZBack.M23 = -1f;
            swapYZBack.M44 = 1f;
            lightProjection *= swapYZBack;
            lightProjection *= flipZ;
            // Row-vector translation adds w to z, so after the divide depth becomes (z/w + 1) *
            // 0.5, taking -1..1 to 0..1.
            Matrix.CreateTranslation(0f, 0f, 1f, out Matrix translation);
            Matrix.CreateScale(1f, 1f, 0.5f, out Matrix scale);
            shadowMatrix = lightView * lightProjection * translation * scale;
            return true;
        }
        /// <summary>
        /// Rebuilds the body and focus point lists in vertices for this frame and must run before
        /// CalculateShadowMatrix.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UpdateSceneBound(ref AABB sceneBound, ViewState viewState, Vector3 lightDir)
        {
            bodyVertexCount = 0;
            focusVertexCount = 0;
            int vertexCount = 0;
            Math3D.FrustumPointsFromMatrix(frustumCorners, ref viewState.invViewProj);
            // Each frustum plane becomes a four-corner face; the corner order per face sets its
            // winding, and each face takes the next four vertex slots.
            faces[0].FacePlane = viewState.frustum[0];
            faces[0].VertexStart = 0;
            faces[0].VertexCount = 4;
            vertices[vertexCount++] = frustumCorners[5];
            vertices[vertexCount++] = frustumCorners[6];
            vertices[vertexCount++] = frustumCorners[7];
            vertices[vertexCount++] = frustumCorners[4];
            faces[1].FacePlane = viewState.frustum[1];
            faces[1].VertexStart = 4;
            faces[1].VertexCount = 4;
            vertices[vertexCount++] = frustumCorners[1];
            vertices[vertexCount++] = frustumCorners[0];
            vertices[vertexCount++] = frustumCorners[3];
            vertices[vertexCount++] = frustumCorners[2];
            faces[2].FacePlane = viewState.frustum[2];
            faces[2].VertexStart = 8;
            faces[2].VertexCount = 4;
            vertices[vertexCount++] = frustumCorners[5];
            vertices[vertexCount++] = frustumCorners[1];
            vertices[vertexCount++] = frustumCorners[2];
            vertices[vertexCount++] = frustumCorners[6];
            faces[3].FacePlane = viewState.frustum[3];
            faces[3].VertexStart = 12;
            faces[3].VertexCount = 4;
            vertices[vertexCount++] = frustumCorners[4];
            vertices[vertexCount++] = frustumCorners[7];
            vertices[vertexCount++] = frustumCorners[3];
            vertices[vertexCount++] = frustumCorners[0];
            faces[4].FacePlane = viewState.frustum[4];
            faces[4].VertexStart = 16;
            faces[4].VertexCount = 4;
            vertices[vertexCount++] = frustumCorners[5];
            vertices[vertexCount++] = frustumCorners[4];
            vertices[vertexCount++] = frustumCorners[0];
            vertices[vertexCount++] = frustumCorners[1];
            faces[5].FacePlane = viewState.frustum[5];
            faces[5].VertexStart = 20;
            faces[5].VertexCount = 4;
            vertices[vertexCount++] = frustumCorners[6];
            vertices[vertexCount++] = frustumCorners[2];
            vertices[vertexCount++] = frustumCorners[3];
            vertices[vertexCount++] = frustumCorners[7];
            // Only the faces from faceStart to faceStart + faceCount are current; earlier entries
            // stay in the arrays but are no longer read.
            int faceCount = 6;
            int faceStart = 0;
            Math3D.BuildPlanesFromAABB(sceneBoundPlanes, ref sceneBound);
            for (int planeIndex = 0; planeIndex < 6; planeIndex++) {
                int newFaceCount = 0;
                // Output faces go after the input faces so the clipped inputs are still readable
                // during the pass.
                int newFaceStart = faceStart + faceCount;
                Plane clipPlane = sceneBoundPlanes[planeIndex];
                int clipPointCount = 0;
                int edgeCount = 0;
                for (int faceIndex = 0; faceIndex < faceCount; faceIndex++) {
                    // The segment record is reset for each face and kept only if that face
                    // produced intersections.
                    clipEdges[edgeCount].VertexStart = clipPointCount;
                    clipEdges[edgeCount].VertexCount = 0;
                    int target = newFaceStart + newFaceCount;
                    faces[target].VertexStart = vertexCount;
                    faces[target].VertexCount = 0;
                    int source = faceStart + faceIndex;
                    if (faces[source].VertexCount >= 3) {
                        for (int corner = 0; corner < faces[source].VertexCount; corner++) {
                            // A corner is outside when it lies on the negative side of the clip
                            // plane.
                            isOutside[corner] = Math3D.PlaneSignedDistance(ref clipPlane, ref vertices[faces[source].VertexStart + corner]) < 0f;
                        }
                        for (int corner = 0; corner < faces[source].VertexCount; corner++) {
                            int next = (corner + 1) % faces[source].VertexCount;
                            // Each edge adds only its end point or crossing, Sutherland-Hodgman
                            // style: outside to inside adds the crossing and the inside end,
                            // inside to outside adds the crossing, inside to inside adds the end,
                            // and outside to outside adds nothing.
                            if (isOutside[corner]) {
                                if (!isOutside[next]) {
                                    Vector3 entryPoint = Vector3.Zero;
                                    if (Math3D.Plane3DIntersectLine(ref entryPoint, ref clipPlane, ref vertices[faces[source].VertexStart + corner], ref vertices[faces[source].VertexStart + next])) {
                                        clipPoints[clipPointCount++] = entryPoint;
                                        clipEdges[edgeCount].VertexCount++;
                                        vertices[vertexCount++] = entryPoint;
                                        faces[target].VertexCount++;
                                        vertices[vertexCount++] = vertices[faces[source].VertexStart + next];
                                        faces[target].VertexCount++;
                                    }
                                }
                            }
                            else if (isOutside[next]) {
                                Vector3 exitPoint = Vector3.Zero;
                                if (Math3D.Plane3DIntersectLine(ref exitPoint, ref clipPlane, ref vertices[faces[source].VertexStart + corner], ref vertices[faces[source].VertexStart + next])) {
                                    clipPoints[clipPointCount++] = exitPoint;
                                    clipEdges[edgeCount].VertexCount++;
                                    vertices[vertexCount++] = exitPoint;
                                    faces[target].VertexCount++;
                                }
                            }
                            else {
                                vertices[vertexCount++] = vertices[faces[source].VertexStart + next];
                                faces[target].VertexCount++;
                            }
                        }
                        // Faces with no vertices left are dropped by not advancing newFaceCount,
                        // and their slot is reused by the next face.
                        if (faces[target].VertexCount > 0) {
                            newFaceCount++;
                            faces[target].FacePlane = faces[source].FacePlane;
                            if (clipEdges[edgeCount].VertexCount > 0) {
                                edgeCount++;
                                clipEdges[edgeCount].FacePlane = faces[source].FacePlane;
                            }
                        }
                    }
                }
                // At least three cut segments are needed to close a cap polygon over the hole left
                // in the plane.
                if (edgeCount > 2) {
                    int capFace = newFaceStart + newFaceCount;
                    faces[capFace].VertexStart = vertexCount;
                    faces[capFace].VertexCount = 0;
                    newFaceCount++;
                    // The last segment seeds the cap, so only the earlier ones are left to chain.
                    int remaining = edgeCount - 1;
                    vertices[vertexCount++] = clipPoints[clipEdges[remaining].VertexStart];
                    vertices[vertexCount++] = clipPoints[clipEdges[remaining].VertexStart + 1];
                    faces[capFace].VertexCount += 2;
                    for (int edge = 0; edge < remaining; edge++) {
                        edgeOrder[edge] = edge;
                    }
                    // Each step finds a remaining segment with an end within 0.00001 of the cap's
                    // last vertex, moves it to the used end of edgeOrder, and appends its other
                    // end.
                    for (; 0 < remaining; remaining--) {
                        Vector3 lastPoint = vertices[faces[capFace].VertexStart + faces[capFace].VertexCount - 1];
                        int matchedIndex = -1;
                        for (int candidate = remaining - 1; candidate >= 0; candidate--) {
                            for (int pointIndex = 0; pointIndex < clipEdges[edgeOrder[candidate]].VertexCount; pointIndex++) {
                                if (Math3D.Vector3Alike(ref clipPoints[clipEdges[edgeOrder[candidate]].VertexStart + pointIndex], ref lastPoint, 0.00001f)) {
                                    matchedIndex = pointIndex;
                                    break;
                                }
                            }
                            if (0 <= matchedIndex) {
                                int swap = edgeOrder[remaining - 1];
                                edgeOrder[remaining - 1] = edgeOrder[candidate];
                                edgeOrder[candidate] = swap;
                                break;
                            }
                        }
                        if (0 <= matchedIndex) {
                            // (matchedIndex + 1) % 2 picks the segment's other end, which assumes
                            // two points per segment.
                            vertices[vertexCount++] = clipPoints[clipEdges[edgeOrder[remaining - 1]].VertexStart + (matchedIndex + 1) % 2];
                            faces[capFace].VertexCount++;
                        }
                    }
                    // The chain closes on the start point, so the repeated last vertex is dropped.
                    // Example: segments B-C and C-A seeded by A-B give A, B, C, A, which is cut to
                    // A, B, C.
                    faces[capFace].VertexCount--;
                    faces[capFace].FacePlane = new Plane(vertices[faces[capFace].VertexStart], vertices[faces[capFace].VertexStart + 1], vertices[faces[capFace].VertexStart + 2]);
                    // If the plane from the first three cap vertices does not face within 0.1 of
                    // the clip plane normal, the vertex order is reversed to flip the winding.
                    if (!Math3D.Vector3Alike(ref faces[capFace].FacePlane.Normal, ref clipPlane.Normal, 0.1f)) {
                        int half = faces[capFace].VertexCount / 2;
                        for (int index = 0; index < half; index++) {
                            Vector3 swapped = vertices[faces[capFace].VertexStart + index];
                            vertices[faces[capFace].VertexStart + index] = vertices[faces[capFace].VertexStart + faces[capFace].VertexCount - 1 - index];
                            vertices[faces[capFace].VertexStart + faces[capFace].VertexCount - 1 - index] = swapped;
                        }
                    }
                }
                // If the plane removed everything, the previous face set stays current instead of
                // becoming empty.
                if (newFaceCount > 0) {
                    faceStart = newFaceStart;
                    faceCount = newFaceCount;
                }
            }
            // Copies the final faces' corners into one run; corners shared by several faces appear
            // once per face.
            bodyStart = vertexCount;
            for (int faceIndex = 0; faceIndex < faceCount; faceIndex++) {
                for (int face = faceStart + faceIndex, corner = 0; corner < faces[face].VertexCount; corner++) {
                    vertices[vertexCount++] = vertices[faces[face].VertexStart + corner];
                }
            }
            bodyVertexCount = vertexCount - bodyStart;
            Vector3 rayDirection = -lightDir;
            Vector3 center = (sceneBound.max + sceneBound.min) * 0.5f;
            for (int index = 0; index < bodyVertexCount; index++) {
                Vector3 origin = vertices[bodyStart + index];
                // Moves each origin 0.1 toward the box center on every axis so it starts inside
                // the box rather than on its surface.
                origin.X = origin.X > center.X ? origin.X - 0.1f : origin.X + 0.1f;
                origin.Y = origin.Y > center.Y ? origin.Y - 0.1f : origin.Y + 0.1f;
                origin.Z = origin.Z > center.Z ? origin.Z - 0.1f : origin.Z + 0.1f;
                // The hit is written straight into the next free slot and kept only by advancing
                // vertexCount, so misses add nothing.
                if (Math3D.AABBIntersectRay(ref vertices[vertexCount], ref sceneBound, ref origin, ref rayDirection)) {
                    vertexCount++;
                }
            }
            focusVertexCount = vertexCount - bodyStart;
        }
        /// <summary>
        /// All buffers have fixed sizes and are reused every call, so point, face and segment
        /// counts must stay within them, for example 512 vertices across all clip passes.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public LisPSM()
        {
            viewSpacePoints = new Vector3[128];
            sceneBoundPlanes = new Plane[6];
            frustumCorners = new Vector3[8];
            vertices = new Vector3[512];
            faces = new ShadowClipFace[64];
            isOutside = new bool[64];
            clipPoints = new Vector3[128];
            clipEdges = new ShadowClipFace[64];
            edgeOrder = new int[32];
        }

        /// <summary>
        /// A polygon or segment: a plane and a range into vertices, or into clipPoints when used as
        /// a clip-edge record.
        /// </summary>
        private struct ShadowClipFace
        {
            public Plane FacePlane;
            public int VertexStart;
            public int VertexCount;
        }
    }
}
