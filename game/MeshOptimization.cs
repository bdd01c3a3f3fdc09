/*
 * For every MeshFilter on this object and its children, recomputes the mesh bounds, then replaces
 * them with bounds centred at the old x and z with y zero, sized from the x and z extents and 300.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent (typeof (MeshFilter))] 
[RequireComponent (typeof (MeshRenderer))]
public class MeshOptimization : MonoBehaviour {

	public virtual void Start () {

		Component[] filters  = GetComponentsInChildren(typeof(MeshFilter));
		for (int i = 0; i < filters.Length; i++)
		{
			MeshFilter filter = (MeshFilter)filters[i];
			filter.mesh.RecalculateBounds();
			filter.mesh.bounds = new Bounds(new Vector3(filter.mesh.bounds.center.x, 0.0f, filter.mesh.bounds.center.z), new Vector3(filter.mesh.bounds.size.x, filter.mesh.bounds.size.z, 300.0f));
		}

	}

	public virtual void Main () {
	}
}
