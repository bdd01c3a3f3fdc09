/*
 * Downloads a character's materials, mesh and object through the web resources. Start begins the
 * object download unless a WebBelayer sits on the same object; the first Update starts the
 * material and mesh downloads, and later ones poll them. While the static holdMeSucker is true,
 * every instance returns from Update at once.
 */
using UnityEngine;

//------------------------------------
[System.Serializable]
public class WebBasedCharacter : MonoBehaviour {
	public WebMaterial[] materials;
	public WebMesh mesh;
	public WebObject gObj;

	[System.NonSerialized]
	public static bool holdMeSucker;

	private bool alreadyStarted;
	private bool belayLoad;

	//------------------------
	public void Awake() {
		belayLoad = GetComponent<WebBelayer>() != null;
	}

	//------------------------
	public void Start() {
		if (belayLoad)
			belayLoad = false;
		else if (gObj != null)
			gObj.StartDownloading();
	}

	//------------------------
	public void Update() {
		if (holdMeSucker)
			return;

		if (alreadyStarted) {
			foreach (WebMaterial m in materials)
				m.UpdateDownloadProgress();
			if (mesh != null)
				mesh.UpdateDownloadProgress();
		} else {
			foreach (WebMaterial m in materials)
				m.StartDownloading();
			if (mesh != null)
				mesh.StartDownloading();
			alreadyStarted = true;
		}

		if (gObj != null)
			gObj.UpdateDownloadProgress();
	}
}
