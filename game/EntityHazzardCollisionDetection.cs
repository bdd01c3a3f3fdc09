/*
 * Routes this entity's trigger events to its EntityMain. Colliders on the Wall layer set the
 * wall-collision flag on enter and stay and clear it on exit. Entities carrying a Symeria
 * component get no wall calls at all. Every other collider reports its tag as entering, staying in
 * or leaving a hazard area.
 */
using UnityEngine;


[System.Serializable]
[RequireComponent (typeof (EntityMain))]
public class EntityHazzardCollisionDetection : MonoBehaviour {

	private EntityMain entityMain;

	private bool isCompanion;
	
	public virtual void Start() {
		entityMain = (EntityMain)GetComponent(typeof(EntityMain));

		isCompanion = (Symeria)GetComponent(typeof(Symeria)) != null;
	}
	
	public virtual void OnTriggerEnter(Collider colliderInfo) {

		if(colliderInfo.gameObject.layer == LayerMask.NameToLayer("Wall")) {
			if(!isCompanion)
				entityMain.CollidingWall(true);
		} else{
			entityMain.HasEnteredHazzardArea(colliderInfo.tag);
		}
	}
	
	public virtual void OnTriggerStay(Collider colliderInfo) {

		if(colliderInfo.gameObject.layer == LayerMask.NameToLayer("Wall")) {
			if(!isCompanion)
				entityMain.CollidingWall(true);
		} else{
			entityMain.IsInHazzardArea(colliderInfo.tag);
		}
	}
	
	public virtual void OnTriggerExit (Collider colliderInfo) {

		if(colliderInfo.gameObject.layer == LayerMask.NameToLayer("Wall")) {
			if(!isCompanion)
				entityMain.CollidingWall(false);
		} else {
			entityMain.HasLeftHazzardArea(colliderInfo.tag);
		}
	}
	public virtual void Main () {
	}
}
