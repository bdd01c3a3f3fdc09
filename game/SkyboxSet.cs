/*
 * Copies the inspector skybox and fog settings into the global RenderSettings once, in Start;
 * later edits to these fields are not applied.
 */
using UnityEngine;

[System.Serializable]
public class SkyboxSet : MonoBehaviour {

	public Material skybox;
	public bool fog;
	public Color fogColor;
	public float fogDensity;

	public virtual void Start () {
		RenderSettings.skybox = skybox;
		RenderSettings.fog = fog;
		RenderSettings.fogColor = fogColor;
		RenderSettings.fogDensity = fogDensity;
	
	}

	public virtual void Update () {
	}
	public virtual void Main () {
	}

}
