/*
 * Component with empty virtual callbacks for texture, mesh and scene loads and scene errors; each
 * does nothing unless overridden.
 */
using UnityEngine;

//------------------------------------
[System.Serializable]
public class WebCallback : MonoBehaviour {
	public virtual void OnTextureLoaded(WebTexture tex) {
	}

	public virtual void OnSceneLoaded(WebScene tex) {
	}

	public virtual void OnMeshLoaded(WebMesh tex) {
	}

	public virtual void OnSceneError(WebScene tex) {
	}
}
