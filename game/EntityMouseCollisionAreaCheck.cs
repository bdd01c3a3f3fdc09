/*
 * Reports a fixed mouse area around the entity, centred on its transform position, whatever its
 * scale.
 */
using UnityEngine;

[System.Serializable]
public class EntityMouseCollisionAreaCheck : MonoBehaviour {
	
	private Transform collisionArea;
	private float radiusDouble;
	private float radius;

	public virtual void Start () {
	}

	public virtual Vector3 GetWorldPos () { 
		return transform.position;
	}
	
	public virtual float GetRadiusDouble () {
		// Fixed at twice the 0.5 radius below.
		return 1.0f;
	}
	
	public virtual float GetRadius () {
		return 0.5f; 
	}
}
