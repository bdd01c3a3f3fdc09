using System;
using UnityEngine;

/// <summary>
/// Added to pickups. ModifyBoundingBox gives every mesh under an object the tall flat bounds that
/// MeshOptimization uses, so the curved world never culls it.
/// </summary>
[Serializable]
public class CombineChildren : MonoBehaviour
{
	public static void ModifyBoundingBox(GameObject go)
	{
		foreach (MeshFilter filter in go.GetComponentsInChildren(typeof(MeshFilter)))
			if (filter.sharedMesh != null)
				filter.sharedMesh.bounds = Flat(filter.sharedMesh.bounds);
		foreach (SkinnedMeshRenderer skin in go.GetComponentsInChildren(typeof(SkinnedMeshRenderer)))
			if (skin.sharedMesh != null)
				skin.sharedMesh.bounds = Flat(skin.sharedMesh.bounds);
	}

	private static Bounds Flat(Bounds b)
	{
		return new Bounds(new Vector3(b.center.x, 0.0f, b.center.z), new Vector3(b.size.x, b.size.z, 300.0f));
	}
}
