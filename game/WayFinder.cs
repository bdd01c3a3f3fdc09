/*
 * Picks a unit direction for moving from one point to another around obstacles, using raycasts on
 * layers 0 to 19. If the straight line is clear, it returns the direct direction. Otherwise it
 * tries the side offsets -45, 45, -90 and 90, in that order, and returns the first probe that is
 * clear and then has a clear line to the target. If none works, it falls back to the direct
 * direction. Results pass between the methods through the static testPoint and rDir.
 */
using UnityEngine;

[System.Serializable]
public class WayFinder {
	[System.NonSerialized]
	private static float step = 10.0f;
	[System.NonSerialized]
	private static float length = 3.0f;
	[System.NonSerialized]
	private static Vector3 testPoint;
	[System.NonSerialized]
	private static Vector3 rDir;
	
	public static Vector3 WayToPos(Vector3 from, Vector3 to)
	{
		from.y += 0.2f;
		to.y += +0.2f;
		
		if (!Physics.Raycast(from, to - from, (to-from).magnitude, (1 << 20) - 1)) {
			Debug.DrawLine(from, to, Color.white, (to-from).magnitude);
			return (to-from).normalized;
		}
		
		Debug.DrawLine(from, to, Color.yellow, (to-from).magnitude);
		
		if (TestWay(from, to, -45, length)) return rDir;
		else if (TestWay(from, to, 45, length)) return rDir;
		else if (TestWay(from, to, -90, length)) return rDir;
		else if (TestWay(from, to, 90, length)) return rDir;
		
		return (to-from).normalized;
	}
	
	public static bool TestWay(Vector3 from, Vector3 to, float angleOffset, float rayLen) {
		if (TestTo(from, to, angleOffset, length)) {
			// Saved because the second TestTo overwrites the shared testPoint.
			Vector3 mainTestPoint = testPoint;
			if (TestTo(testPoint, to, 0, (testPoint-to).magnitude)) {
				rDir = (mainTestPoint - from).normalized;
				return true;
			}
		}
		
		return false;
	}

	public static bool TestTo(Vector3 from, Vector3 to, float angleOffset, float rayLen) {
		Vector3 dir = to - from;
		float radianAngle = Mathf.Atan2(dir.z, dir.x) + angleOffset;
		// The probe point keeps from.y, so each probe stays level.
		testPoint = new Vector3(from.x + Mathf.Cos(radianAngle) * rayLen, from.y, from.z + Mathf.Sin(radianAngle) * rayLen);

		bool blocked = Physics.Raycast(from, testPoint - from, rayLen, (1 << 20) - 1);
		if (blocked) Debug.DrawLine(from, testPoint, Color.red, rayLen);
		else Debug.DrawLine(from, testPoint, Color.green, rayLen);

		return !blocked;
	}
	
	public static Vector3 WayTo(GameObject from, GameObject to) {
		return WayToPos(from.transform.position, to.transform.position);
	}

}
