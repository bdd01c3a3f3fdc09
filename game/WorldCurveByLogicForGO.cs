/*
 * Applies the same camera-distance curve as the child-mesh version, but moves this object's own
 * transform: local y and z both become minus the clamped offset.
 */
using UnityEngine;

[System.Serializable]
public class WorldCurveByLogicForGO : MonoBehaviour {
	private Transform myTransform;
	private Transform camTransform;
	public float factor = 1.4f;
	
	public virtual void Start() {
		myTransform = transform;
	}
	
	public virtual void Update() {
		// The camera is looked up each frame until DumbCamera exists, then cached; nothing moves
		// before that.
		if (DumbCamera.Get() != null && camTransform == null) {
			camTransform = DumbCamera.Get().transform;
		}
		
		if (camTransform != null) {
			float worldSize = PlayerController.GetPlayerRef().worldSize;
			float worldSizeSqr = worldSize * worldSize;
			float camPosition = camTransform.position.z - myTransform.position.z;
			camPosition *= camPosition;
			float result = worldSize - Mathf.Sqrt(  Mathf.Max(  (1.0f - (camPosition / factor / worldSizeSqr))  , 0)) * worldSize;
			
			// Beyond the circle's edge the square-root term is held at 0, so a positive worldSize
			// caps the offset at worldSize before the clamp to 21.
			result = Mathf.Clamp(result, -10f, 21f);
			float antiResult = -result;
			myTransform.localPosition = new Vector3(
				myTransform.localPosition.x, 
				antiResult, 
				myTransform.localPosition.z
			);
			result = -result;
			myTransform.localPosition = new Vector3(
				myTransform.localPosition.x, 
				myTransform.localPosition.y, 
				result
			);
		}
	}
}
