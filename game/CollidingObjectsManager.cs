/*
 * Spawns a colliding object for an effect and wires it up. The prefab is picked from
 * collidingObjectsTypes by the effect's collidedType index and placed at the effect's position,
 * facing its direction with world up. It is parented under this manager and given owner, effect,
 * entity manager, weapon and callback before Start runs. A timed Destroy removes it regardless of
 * its own state.
 */
using UnityEngine;

[System.Serializable]
public class CollidingObjectsManager : MonoBehaviour {
	public GameObject[] collidingObjectsTypes ;

	public virtual void  DropCollidingObject ( GameObject collidingObjectOwner  ,  Effect effect  ,  EntityManager entManager,Weapon weapon , Boo.Lang.ICallable callback ){
		Quaternion newRotation  =  new Quaternion() ;
		newRotation.SetLookRotation(effect.GetCurrentDirection(), new Vector3( 0 , 1 , 0 ));
		var newObject = Instantiate(collidingObjectsTypes[(int)(effect.collidedType)],effect.GetCurrentPos(),newRotation) as GameObject;
		newObject.transform.parent = gameObject.transform ;
		(newObject.GetComponent(typeof(CollidingObject)) as CollidingObject).SetOwner(collidingObjectOwner);
		(newObject.GetComponent(typeof(CollidingObject)) as CollidingObject).SetEffect(effect);
		(newObject.GetComponent(typeof(CollidingObject)) as CollidingObject).SetEntityManager(entManager);
		(newObject.GetComponent(typeof(CollidingObject)) as CollidingObject).SetWeapon(weapon);
		// The callback is only set when given, so the object otherwise keeps its null default.
		if (callback !=  null)
		{
			(newObject.GetComponent(typeof(CollidingObject))as CollidingObject).SetCallback(callback);
		}
		// A localicedDuration of 0 falls back to 5 seconds, while 2 gives 2 seconds.
		Destroy(newObject,effect.localicedDuration == 0 ? 5 : effect.localicedDuration);
	}
	
}
