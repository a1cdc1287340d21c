/*
 * Holds one camera's derived matrices and builds a mirrored camera from another across a plane.
 * ViewStateFromReflect reflects the eye and axes, rebuilds the view matrix by hand and reuses the
 * original projection. From the reflected axes it then derives the inverses, frustum planes,
 * billboard vectors and a face-to-camera matrix. The result's frustum array must already exist,
 * which the constructor ensures.
 */
using System.Runtime.CompilerServices;
using Microsoft.Xna.Framework;
using com.talrerex.HurricaneXOL.Base;
using System;


namespace com.talrerex.HurricaneXOL.Engine
{
public class ViewState
{
	public Vector3  eye;
	public Vector3  dir;
	public Vector3  up;
	public Matrix   view;
	public Matrix   proj;
	public Matrix   viewProj;
	public Plane[]  frustum;
	public Matrix   invView;
	public Matrix   invViewProj;
	public float    fovy;
	public float    aspect;
	public Vector2  clipRange;
	public Vector3  billboardLeftZAlign;
	public Vector3  billboardLeft;
	public Vector3  billboardUp;
	public Matrix   faceToCamera;
	
	/// <summary>
	/// Right is reflected together with the other axes rather than recomputed as a cross of the
	/// reflected up and dir. A reflection flips the sign of a cross product, so a recomputed right
	/// would point the other way and undo the mirror image.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ViewStateFromReflect(
		ViewState result,
		ViewState original,
		Plane   plane,
		Boolean inverseUpVector)
	{
		Matrix reflectMatrix = Math3D.MatrixRelect(plane);
		Vector3 transformRight = Vector3.Cross(original.up, -original.dir);
		
		result.eye        = Vector3.Transform(original.eye, reflectMatrix);
		result.dir        = Vector3.TransformNormal(original.dir, reflectMatrix);
		result.up         = Vector3.TransformNormal(original.up, reflectMatrix);
		Vector3 right     = Vector3.TransformNormal(transformRight, reflectMatrix);
		// Up is flipped after right has been reflected, so only the vertical axis changes; the
		// view, billboard vectors and faceToCamera all use the flipped up.
		if (inverseUpVector) {
			result.up     = -result.up;
		}
		
		// The columns hold right, up and backward (-dir), the same layout Matrix.CreateLookAt
		// uses, so the camera looks down its local -Z.
		result.view.M11	  = right.X;
		result.view.M12   = result.up.X;
		result.view.M13   = -result.dir.X;
		result.view.M14   = 0.0f;
		
		result.view.M21   = right.Y;
		result.view.M22   = result.up.Y;
		result.view.M23   = -result.dir.Y;
			 
		result.view.M24   = 0.0f;
		
		result.view.M31   = right.Z;
		result.view.M32   = result.up.Z;
		result.view.M33   = -result.dir.Z;
		result.view.M34   = 0.0f;
			 
		// Each translation term is minus the eye's projection on that axis, which moves the eye to
		// the origin; e.g. right (1,0,0) with eye (3,0,0) gives M41 = -3.
		result.view.M41   = -(Vector3.Dot(right, result.eye));
		result.view.M42   = -(Vector3.Dot(result.up, result.eye));
		result.view.M43   = -(Vector3.Dot(-result.dir, result.eye));
		result.view.M44   = 1.0f;
		
		// and projection matrix will be original
		result.proj       = original.proj;
		// XNA uses row vectors, so view is applied before proj.
		result.viewProj   = result.view * result.proj;
		Matrix.Invert(ref result.view,     out result.invView);
		Matrix.Invert(ref result.viewProj, out result.invViewProj);

		// Writes the six planes into the array already held by result.
		Math3D.FrustumFromViewProjMatrix(result.frustum, ref result.viewProj);
		
		// create billboard space
		Math3D.BilloardVectorsFromCamera(
			ref result.billboardLeftZAlign,
			ref result.billboardLeft,
			ref result.billboardUp,
			ref result.up,
			ref result.dir);

		//////////////////////////////////////////////////////////////////////////
		// create face to cam transformation matrix
		//////////////////////////////////////////////////////////////////////////
		result.faceToCamera          = Matrix.Identity;
		// The rows are right, up and backward, the transpose of the view rotation, so a local
		// vector (x,y,z) maps to x*right + y*up + z*(-dir) and local +Z faces the camera.
		result.faceToCamera.M21      = result.up.X;
		result.faceToCamera.M22      = result.up.Y;
		result.faceToCamera.M23      = result.up.Z;
		
		result.faceToCamera.M31      = -result.dir.X;
		result.faceToCamera.M32      = -result.dir.Y;
		result.faceToCamera.M33      = -result.dir.Z;
		
		result.faceToCamera.M11      = right.X;
		result.faceToCamera.M12      = right.Y;
		result.faceToCamera.M13      = right.Z;
		
	}

	public ViewState()
	{
		// Six slots for the frustum planes that ViewStateFromReflect writes in place.
		frustum = new Plane[6];
	}
}}
