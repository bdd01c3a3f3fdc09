/*
 * Turns room meshes on and off by their distance to the player. Rooms are registered with
 * ReportRoom after ResetRooms. Each FixedUpdate checks them only when rendering optimisation is on
 * and Initialize has cached the player's transform.
 */
using UnityEngine;

[System.Serializable]
public class RoomOptimizer : MonoBehaviour {
	public float farDistance = 100;
	public float nearDistance = -10;
	public float sideDistance = 50;
	private Transform playerTransform;
	private Transform[] reportedRooms;
	private int reportedCount;
	
	[System.NonSerialized]
	private static RoomOptimizer self;
	public static RoomOptimizer Get() {
		return self;
	}
	
	public virtual void ResetRooms() {
		reportedCount = 0;
	}
	
	public virtual void ReportRoom(Transform room) {
		// Awake sizes the array at 255, so at most 255 rooms fit between resets; one more throws
		// IndexOutOfRangeException.
		reportedRooms[reportedCount++] = room;
	}
	
	public virtual void Awake() {
		self = this;
		reportedRooms = new Transform[255];
	}
	
	public virtual void Initialize() {
		playerTransform = PlayerController.getPlayer().transform;
	}
	
	public virtual void FixedUpdate() {
		if (Persistance.OPTIMIZE_RENDERING && playerTransform != null) {
			for (int i = 0; i < reportedCount; i++) {
				Transform worldTransform = reportedRooms[i];
				// A room counts as in range when the player's z lies between the room's z plus
				// nearDistance and the room's z plus farDistance: for a room at z 0, that is from
				// -10 to 100.
				bool render = ((worldTransform.position.z+ farDistance) > playerTransform.position.z && (worldTransform.position.z + nearDistance) < playerTransform.position.z);
				if (render) {
					// Rooms more than sideDistance away in x have their renderers switched one by
					// one, by each renderer's own z distance to the player and its order in the
					// list.
					bool renderCenter = (Mathf.Abs(worldTransform.position.x - playerTransform.position.x) < sideDistance);
					if (renderCenter) {
						render = true;
						SetRenderers(worldTransform, true);
					}
					else {
						Component[] mrs = worldTransform.gameObject.GetComponentsInChildren(typeof(MeshRenderer));
						for (int x = 0; x < mrs.Length; x++) {
							MeshRenderer mr = (MeshRenderer) mrs[x];
							if (Mathf.Abs(mr.transform.position.z - playerTransform.position.z) < 50) {
								mr.enabled = render;
								render = false;
							} else {
								mr.enabled = !render;
							}
							
						}
					}
				} else {
					SetRenderers(worldTransform, false);
				}
			}
		}
	}
	
	private void SetRenderers(Transform room, bool enabled) {
		Component[] mrs = room.gameObject.GetComponentsInChildren(typeof(MeshRenderer));
		for (int x = 0; x < mrs.Length; x++) {
			((MeshRenderer) mrs[x]).enabled = enabled;
		}
	}
}
