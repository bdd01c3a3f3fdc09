using UnityEngine;

/// <summary>
/// Finds where a body fits on the terrain near a point: the point itself first, then rings of
/// spots around it. Each spot is found by a ray cast down onto the terrain from the body's step
/// height above the point, and is free when no wall touches the body's capsule there. Vector3.zero means
/// no spot was found.
/// </summary>
public class AreaScript {
	public const int RINGS = 8;
	public const int SPOTS_PER_RING = 8;

	public static Vector3 getLocation(GameObject entity, Vector3 pos){
		EntityMain em = (EntityMain)entity.GetComponent(typeof(EntityMain));
		return getLocation(pos, em.GetCollisionAreaRadius(), em.GetCollisionAreaHeight(), em.GetCollisionAreaStepOffset(), em.GetCollisionAreaCenter());
	}

	public static Vector3 getLocation(Vector3 pos, float radius, float height, float stepOffset, Vector3 center){
		float step = Mathf.Max(radius * 2, 0.5f);
		Vector3 spot;
		for(int ring = 0; ring <= RINGS; ring++){
			int spots = ring == 0 ? 1 : SPOTS_PER_RING;
			for(int i = 0; i < spots; i++){
				float angle = i * Mathf.PI * 2 / spots;
				Vector3 tryPos = pos + new Vector3(Mathf.Sin(angle), 0, Mathf.Cos(angle)) * step * ring;
				if(FreeSpot(tryPos, radius, height, stepOffset, center, out spot))
					return spot;
			}
		}
		return Vector3.zero;
	}

	private static bool FreeSpot(Vector3 pos, float radius, float height, float stepOffset, Vector3 center, out Vector3 spot){
		RaycastHit hit;
		spot = Vector3.zero;
		if(!Physics.Raycast(pos + Vector3.up * stepOffset, -Vector3.up, out hit, stepOffset + 10, 1 << LayerMask.NameToLayer("Terrain")))
			return false;
		// The body is a capsule: the spheres at its bottom and top must touch no wall.
		Vector3 middle = hit.point + center;
		Vector3 half = Vector3.up * Mathf.Max(0, height * 0.5f - radius);
		int walls = 1 << LayerMask.NameToLayer("Wall");
		if(Physics.CheckSphere(middle - half, radius, walls) || Physics.CheckSphere(middle + half, radius, walls))
			return false;
		spot = hit.point;
		return true;
	}
}
