/*
 * Mesh resource whose OnLoaded puts the downloaded mesh on the linked skinned renderer's shared
 * mesh, the linked mesh filter, or both; an unlinked target is skipped.
 */
using UnityEngine;

//------------------------------------
[System.Serializable]
public class WebMesh : WebResource {
	public SkinnedMeshRenderer linkedSkinnedMeshRenderer;
	public MeshFilter linkedMeshFilter;

	public WebMesh() : base(AssetType.ASSETTYPE_MESH) {
	}

	//------------------------
	public override void StartDownloading() {
		base.StartDownloading();
	}

	//------------------------
	public override void OnLoaded() {
		if (linkedSkinnedMeshRenderer)
			linkedSkinnedMeshRenderer.sharedMesh = GetResource().GetMesh();
		if (linkedMeshFilter)
			linkedMeshFilter.mesh = GetResource().GetMesh();
	}
}
