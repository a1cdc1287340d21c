/*
 * Classifies an axis-aligned box against a plane by testing only two corners, chosen from the
 * signs of the plane normal. AABBClipPlane puts the corner with the lowest signed distance into
 * PositiveVertex and the corner with the highest into NegativeVertex. It then reports whether the
 * box lies wholly on the positive side, wholly on the negative side, or straddles the plane.
 */
using System;
using System.Runtime.CompilerServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace com.talrerex.HurricaneXOL.Base
{
public struct AABB
{
	/// <summary>
	/// Zero-size box at the origin, set up by the static constructor.
	/// </summary>
	public static AABB Empty;
	public Vector3 max;
	public Vector3 min;
	/// <summary>
	/// Hold the corners picked by the latest AABBClipPlane call, and every call overwrites them.
	/// </summary>
	public static Vector3 PositiveVertex;
	public static Vector3 NegativeVertex;
	
	/// <summary>
	/// The mask uses bit 4 for X, 2 for Y and 1 for Z, each set when that normal component is above
	/// zero; e.g. normal (1,-1,0) gives mask 4, so PositiveVertex is (min.X, max.Y, max.Z). A zero
	/// component counts as not positive, which does not change the result because both corners then
	/// give the same distance along that axis.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	
	// clip a plane with this AABB
	public static PlaneClipCode AABBClipPlane(ref AABB aabb, ref Plane plane)
	{
		uint mask = 0;
		if (plane.Normal.X > 0) mask |= 4;
		if (plane.Normal.Y > 0) mask |= 2;
		if (plane.Normal.Z > 0) mask |= 1;
		switch (mask)
		{
		case 0:
			PositiveVertex = aabb.max;
			NegativeVertex = aabb.min;
			break;
		case 1:
			PositiveVertex.X = aabb.max.X;
			PositiveVertex.Y = aabb.max.Y;
			PositiveVertex.Z = aabb.min.Z;
			NegativeVertex.X = aabb.min.X;
			NegativeVertex.Y = aabb.min.Y;
			NegativeVertex.Z = aabb.max.Z;
			break;
		case 2:
			PositiveVertex.X = aabb.max.X;
			PositiveVertex.Y = aabb.min.Y;
			PositiveVertex.Z = aabb.max.Z;
			NegativeVertex.X = aabb.min.X;
			NegativeVertex.Y = aabb.max.Y;
			NegativeVertex.Z = aabb.min.Z;
			break;
		case 3:
			PositiveVertex.X = aabb.max.X;
			PositiveVertex.Y = aabb.min.Y;
			PositiveVertex.Z = aabb.min.Z;
			NegativeVertex.X = aabb.min.X;
			NegativeVertex.Y = aabb.max.Y;
			NegativeVertex.Z = aabb.max.Z;
			break;
		case 4:
			PositiveVertex.X = aabb.min.X;
			PositiveVertex.Y = aabb.max.Y;
			PositiveVertex.Z = aabb.max.Z;
			NegativeVertex.X = aabb.max.X;
			NegativeVertex.Y = aabb.min.Y;
			NegativeVertex.Z = aabb.min.Z;
			break;
		case 5:
			PositiveVertex.X = aabb.min.X;
			PositiveVertex.Y = aabb.max.Y;
			PositiveVertex.Z = aabb.min.Z;
			NegativeVertex.X = aabb.max.X;
			NegativeVertex.Y = aabb.min.Y;
			NegativeVertex.Z = aabb.max.Z;
			break;
		case 6:
			PositiveVertex.X = aabb.min.X;
			PositiveVertex.Y = aabb.min.Y;
			PositiveVertex.Z = aabb.max.Z;
			NegativeVertex.X = aabb.max.X;
			NegativeVertex.Y = aabb.max.Y;
			NegativeVertex.Z = aabb.min.Z;
			break;
		case 7:
			PositiveVertex = aabb.min;
			NegativeVertex = aabb.max;
			break;
		default:
			// The mask is built from three bits, so it is at most 7 and this branch is not
			// reached.
			throw new Exception("wrong");
		}
		float pos = Math3D.PlaneSignedDistance(ref plane, ref PositiveVertex);
		// If even the lowest corner is on or above the plane, the whole box is, so the second
		// corner is tested only when this one fails.
		if (pos >= 0) return PlaneClipCode.Positive;
		float neg = Math3D.PlaneSignedDistance(ref plane, ref NegativeVertex);
		if (neg <= 0) return PlaneClipCode.Negative;
		return PlaneClipCode.Intersect;
	}
	
	static AABB()
	{
		Empty = new AABB { max = Vector3.Zero, min = Vector3.Zero };
		PositiveVertex = Vector3.Zero;
		NegativeVertex = Vector3.Zero;
	}
}}
