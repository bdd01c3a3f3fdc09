/*
 * Caches the entity's EntityMain and clears done on Start; Update does nothing, so the public fix
 * flags have no effect here.
 */
using UnityEngine;

[System.Serializable]
public class EntityPositionFix : MonoBehaviour {

	
	public bool needFix = false;
	public bool fixCABEZA = false;
	public float fixRAD = 0.069f;

	public bool done = false;

	private EntityMain entityMain;

	public virtual void Start () {
		entityMain = transform.GetComponent (typeof (EntityMain)) as EntityMain;
		done = false;
	}
	
	public virtual void Update () {
		
	}

}
