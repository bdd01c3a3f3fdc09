/*
 * Runs in the editor: while not playing, every gizmo pass sets the global shader values
 * WORLD_RADIUS and WORLD_RADIUS_SQUARED to zero.
 */
using UnityEngine;

[System.Serializable]
[ExecuteInEditMode]
public class EyeCandy : MonoBehaviour {

	public virtual void OnDrawGizmos () {
		if(Application.isPlaying)
			return;

		// Define Shader Globlas for visibility mask
		Shader.SetGlobalFloat("WORLD_RADIUS", 0);
		Shader.SetGlobalFloat("WORLD_RADIUS_SQUARED", 0);
	}



	public virtual void Main () {
	}
}
