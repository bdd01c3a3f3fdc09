/*
 * Wraps a Unity WWW download of one named asset. StartDownloading creates the request, and
 * UpdateDownloadProgress must then be polled, because IsDone, IsDownloading and GetProgress report
 * only the values it copies from the request. Once the download is done, the getters read the
 * texture, audio clip or bundle main asset from the request. Unload disposes the request and, for
 * a finished bundle of a scene, mesh or object, first unloads the bundle together with everything
 * loaded from it.
 */
using UnityEngine;

//------------------------------------
[System.Serializable]
public class WebAsset {
	private string assetName;
	private AssetType type;
	private WWW www;
	private float progress;
	private bool done;

	//------------------------
	// A name without a scheme is a path on the asset host.
	public virtual void StartDownloading(string _assetName, AssetType _type) {
		assetName = _assetName;
		type = _type;
		progress = 0.0f;
		done = false;
		www = new WWW(assetName.Contains("://") ? assetName : WebAssetsManager.Get().hostUrl + assetName);
	}

	//------------------------
	public virtual string GetName() {
		return assetName;
	}

	//------------------------
	public virtual void UpdateDownloadProgress() {
		// Before StartDownloading or after Unload there is no request, and once done is set later
		// calls return early, so progress keeps the value read on the finishing call.
		if (www == null || done)
			return;
		progress = www.progress;
		done = www.isDone;
	}

	//------------------------
	public virtual bool IsDownloading() {
		// False both before StartDownloading and after Unload, since the request is null then.
		return www != null && !done;
	}

	//------------------------
	public virtual bool IsDone() {
		return done;
	}

	//------------------------
	public virtual string GetError() {
		return www == null ? null : www.error;
	}

	//------------------------
	public virtual float GetProgress() {
		return progress;
	}

	//------------------------
	public virtual AssetBundle assetBundle {
		get { return www.assetBundle; }
	}

	//------------------------
	public virtual Texture2D GetTexture() {
		return www.texture;
	}

	//------------------------
	public virtual Mesh GetMesh() {
		return (Mesh)assetBundle.mainAsset;
	}

	//------------------------
	public virtual AudioClip GetAudioClip() {
		return www.audioClip;
	}

	//------------------------
	public virtual Object GetObject() {
		return assetBundle.mainAsset;
	}

	//------------------------
	// Bundles (scenes, meshes, objects) are released with what was loaded from them.
	public virtual void Unload() {
		if (www == null)
			return;
		// Unload(true) runs only for a successful finished download. Because done is reset and the
		// request is cleared, a second Unload returns at the null check.
		if (done && string.IsNullOrEmpty(www.error) && (type == AssetType.ASSETTYPE_SCENE || type == AssetType.ASSETTYPE_MESH || type == AssetType.ASSETTYPE_OBJECT))
			www.assetBundle.Unload(true);
		www.Dispose();
		www = null;
		done = false;
	}
}
