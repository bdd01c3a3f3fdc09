/*
 * Base for downloadable resources keyed by url. StartDownloading asks the shared WebAssetsManager
 * for the asset, so equal urls share one download and the manager must be set first. Callers then
 * poll UpdateDownloadProgress until it returns true, which fires OnLoaded or OnError once.
 */
using UnityEngine;

//------------------------------------
[System.Serializable]
public class WebResource {
	public string url;
	private AssetType type;
	private WebAsset asset;
	public bool alreadyDownloaded;
	private bool downloading;

	public WebResource(AssetType _type) {
		url = string.Empty;
		type = _type;
		alreadyDownloaded = false;
		downloading = false;
		asset = null;
	}

	//------------------------
	public virtual void StartDownloading() {
		if (url == string.Empty)
			return;
		asset = WebAssetsManager.Get().GetWebAsset(url, type);
		downloading = true;
		alreadyDownloaded = false;
	}

	//------------------------
	public virtual bool UpdateDownloadProgress() {
		// Returns true without work once loaded, after an error, or before any start; an error
		// clears downloading but leaves alreadyDownloaded false.
		if (alreadyDownloaded || !downloading)
			return true;

		bool finished = false;
		if (asset.IsDone()) {
			if (!string.IsNullOrEmpty(asset.GetError())) {
				finished = true;
				downloading = false;
				OnError();
			} else {
				finished = true;
				alreadyDownloaded = true;
				OnLoaded();
			}
		}
		return finished;
	}

	//------------------------
	public virtual WebAsset GetResource() {
		return asset;
	}

	//------------------------
	public virtual bool IsDownloading() {
		return !alreadyDownloaded && downloading;
	}

	//------------------------
	public virtual float GetProgress() {
		if (asset == null)
			return 0.0f;
		return asset.GetProgress();
	}

	//------------------------
	public virtual bool IsReady() {
		return alreadyDownloaded;
	}

	//------------------------
	public virtual void OnLoaded() {
	}

	//------------------------
	public virtual void OnError() {
	}
}
