/*
 * Base for objects loaded from the web. StartDownloading replaces any earlier asset with a fresh
 * WebAsset. UpdateDownloadProgress, polled by the owner, returns false while the asset loads, then
 * calls OnLoaded or OnError exactly once, depending on whether an error text came back.
 */
using UnityEngine;

//------------------------------------
[System.Serializable]
public class WebBased {
	private WebAsset asset;
	private bool downloading;

	//------------------------
	public virtual void StartDownloading(string url, AssetType type) {
		asset = new WebAsset();
		asset.StartDownloading(url, type);
		downloading = true;
	}

	//------------------------
	public virtual bool UpdateDownloadProgress() {
		// True when nothing is loading, including before any StartDownloading, so callers can poll
		// without checking first.
		if (!downloading)
			return true;
		asset.UpdateDownloadProgress();
		if (!asset.IsDone())
			return false;
		downloading = false;
		if (string.IsNullOrEmpty(asset.GetError()))
			OnLoaded();
		else
			OnError();
		return true;
	}

	//------------------------
	public virtual WebAsset GetResource() {
		return asset;
	}

	//------------------------
	public virtual bool IsDownloading() {
		return downloading;
	}

	//------------------------
	public virtual float GetProgress() {
		if (asset == null)
			return 0.0f;
		return asset.GetProgress();
	}

	//------------------------
	public virtual void OnLoaded() {
	}

	//------------------------
	public virtual void OnError() {
	}
}
