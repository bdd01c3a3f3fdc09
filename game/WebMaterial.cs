/*
 * Holds one material slot of a linked renderer and the web textures for it. StartDownloading
 * builds a new Material from the slot's shader and properties, prefixes its name with m_, points
 * each texture at the slot's material, then starts every texture download. UpdateDownloadProgress
 * only polls the textures and always returns false.
 */
using UnityEngine;

//------------------------------------
[System.Serializable]
public class WebMaterial {
	public SkinnedMeshRenderer linkedSkinnedMeshRenderer;
	public MeshRenderer linkedMeshRenderer;
	public int index;
	public WebTexture[] textures;

	//------------------------
	public virtual void StartDownloading() {
		Material original = null;

		if (linkedSkinnedMeshRenderer) {
			original = linkedSkinnedMeshRenderer.materials[index];
			linkedSkinnedMeshRenderer.materials[index] = new Material(original.shader);
			linkedSkinnedMeshRenderer.materials[index].CopyPropertiesFromMaterial(original);
			linkedSkinnedMeshRenderer.materials[index].name = "m_" + original.name;
			foreach (WebTexture t in textures)
				t.linkedMaterial = linkedSkinnedMeshRenderer.materials[index];
		}

		// Both renderers are handled when both are linked; with neither, textures start with
		// whatever linkedMaterial they already had.
		if (linkedMeshRenderer) {
			original = linkedMeshRenderer.sharedMaterials[index];
			linkedMeshRenderer.sharedMaterials[index] = new Material(original.shader);
			linkedMeshRenderer.sharedMaterials[index].CopyPropertiesFromMaterial(original);
			linkedMeshRenderer.materials[index].name = "m_" + original.name;
			foreach (WebTexture t in textures)
				t.linkedMaterial = linkedMeshRenderer.sharedMaterials[index];
		}

		foreach (WebTexture t in textures)
			t.StartDownloading();
	}

	//------------------------
	public virtual bool UpdateDownloadProgress() {
		foreach (WebTexture t in textures)
			t.UpdateDownloadProgress();
		return false;
	}
}
