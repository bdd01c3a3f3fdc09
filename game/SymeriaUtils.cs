using UnityEngine;

/// <summary>
/// Distance helpers. Distances are compared squared: GetDist2D/GetDist3D return squared
/// distances and GetRangeQuad squares a range, so CheckRange(GetDist3D(a, b), GetRangeQuad(r))
/// tells whether a and b are within r.
/// </summary>
public class SymeriaUtils {
	public static float GetDist2D(float x1, float z1, float x2, float z2){
		return (x2 - x1) * (x2 - x1) + (z2 - z1) * (z2 - z1);
	}

	public static float GetDist2D(Vector3 pos1, Vector3 pos2){
		return GetDist2D(pos1.x, pos1.z, pos2.x, pos2.z);
	}

	public static float GetDist3D(Vector3 pos1, Vector3 pos2){
		return (pos2 - pos1).sqrMagnitude;
	}

	public static float GetRangeQuad(float range){
		return range * range;
	}

	public static bool CheckRange(float distQuad, float rangeQuad){
		return distQuad <= rangeQuad;
	}

	public static bool CheckRange2D(float x1, float z1, float x2, float z2, float range){
		return CheckRange(GetDist2D(x1, z1, x2, z2), GetRangeQuad(range));
	}

	public static bool CheckRange3D(Vector3 pos1, Vector3 pos2, float range){
		return CheckRange(GetDist3D(pos1, pos2), GetRangeQuad(range));
	}

	/// <summary>
	/// True while the two points on the ground plane are closer than distance.
	/// </summary>
	public static bool CheckDistance2(float x1, float z1, float x2, float z2, float distance){
		return GetDist2D(x1, z1, x2, z2) < GetRangeQuad(distance);
	}

	/// <summary>
	/// A percent roll: 100 or more always hits, 0 or less never.
	/// </summary>
	public static bool PercentChancesAcert(float chances){
		return Random.Range(0, 100) < chances;
	}

	/// <summary>
	/// True when going from prevPoints to currPoints crosses the target: prev below it, curr at or
	/// above it.
	/// </summary>
	public static bool pointsReached(float prevPoints, float currPoints, float targetPoints){
		return prevPoints < targetPoints && currPoints >= targetPoints;
	}
}
