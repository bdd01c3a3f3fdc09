/*
 * Texture resource that, once loaded, sets the texture on linkedMaterial under the property name
 * in textureType; WebMaterial assigns that material before starting it.
 */
using UnityEngine;

//------------------------------------
[System.Serializable]
public class WebTexture : WebResource {
	public Material linkedMaterial;
	public string textureType;

	public WebTexture() : base(AssetType.ASSETTYPE_TEXTURE) {
	}

	//------------------------
	public override void StartDownloading() {
		base.StartDownloading();
	}

	//------------------------
	public override void OnLoaded() {
		Texture2D tex = GetResource().GetTexture();
		linkedMaterial.SetTexture(textureType, tex);
	}
}
