/*
 * Shows whether an entity is seen by giving it an enlarged copy of the shared area prefab's
 * MouseCollisionArea mesh and reading that copy's renderer visibility. Start builds the area once
 * and caches its renderer. IsVisible and Activate both read that cache, so neither works before
 * Start has run.
 */
using UnityEngine;

/// <summary>
/// Entity render area. This is the tool that allows knowing if a door or enemy is seen by the player
/// </summary>
[System.Serializable]
[RequireComponent (typeof (EntityMain))]
public class EntityRenderArea : MonoBehaviour {

	private EntityMain entityMain;
	private GameObject areaGO;
	private Renderer render;

	public virtual void Start () {
		Transform entityCommonAtts = transform.Find("EntityCommonAtts");
		// The prefab instance is parented under EntityCommonAtts so it moves with the entity.
		Transform inst = ((GameObject)Instantiate(
			EntityManager.getManager().entityAreaPrefab,
			transform.position,
			Quaternion.identity)
		).transform;
		
		inst.transform.parent = entityCommonAtts;
		
		Transform go = inst.Find("MouseCollisionArea");
		// The collision area is duplicated so that the copy can be stretched and rendered while
		// the original keeps its own shape.
		areaGO = (GameObject)Instantiate (go.gameObject, inst.position,inst.rotation);
		Transform renderTran = areaGO.transform;
		renderTran.parent = inst;
		
		float scale;
		Vector3 localScale;
		
		// Each axis grows by 1.25, so a local scale of 2 becomes 2.5; the y value set here is then
		// overwritten with 20 just below.
		scale = renderTran.localScale.x * 1.25f;
		localScale = renderTran.localScale;
		localScale.x = scale;
		renderTran.localScale = localScale;
		
		scale = renderTran.localScale.y * 1.25f;
		localScale = renderTran.localScale;
		localScale.y = scale;
		renderTran.localScale = localScale;
		
		scale = renderTran.localScale.z * 1.25f;
		localScale = renderTran.localScale;
		localScale.z = scale;
		renderTran.localScale = localScale;
		
		scale = 20.0f;
		localScale = areaGO.transform.localScale;
		localScale.y = scale;
		areaGO.transform.localScale = localScale;
		
		render = areaGO.GetComponent (typeof (Renderer)) as Renderer;
		
		(areaGO.GetComponent(typeof(MeshRenderer)) as MeshRenderer).enabled = true;

		// Only the original area loses its mesh and renderer, leaving the copy as the sole drawn
		// area.
		Destroy((go.GetComponent(typeof(MeshRenderer)) as MeshRenderer));
		Destroy((go.GetComponent(typeof(MeshFilter)) as MeshFilter));
	}

	public virtual bool IsVisible () {
		return render.isVisible;
	}
	
	public virtual void Activate () {
		render.gameObject.active = true;
	}
	
}
