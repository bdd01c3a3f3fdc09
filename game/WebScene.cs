/*
 * Scene bundle download addressed by the manager's hostUrl plus url. Done becomes true on success
 * and on error alike, so GetScene stays null after a failed load.
 */
using UnityEngine;

//------------------------------------
[System.Serializable]
public class WebScene : WebBased {
	public string url;
	private bool done;
	private AssetBundle sceneBundle;

	//------------------------
	public virtual void Load() {
		done = false;
		StartDownloading(WebAssetsManager.Get().hostUrl + url, AssetType.ASSETTYPE_SCENE);
	}

	//------------------------
	public override void OnLoaded() {
		sceneBundle = GetResource().assetBundle;
		done = true;
	}

	//------------------------
	public override void OnError() {
		done = true;
	}

	//------------------------
	public virtual bool IsDone() {
		return done;
	}

	//------------------------
	public virtual AssetBundle GetScene() {
		return sceneBundle;
	}
}
