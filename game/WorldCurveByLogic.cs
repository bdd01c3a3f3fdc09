/*
 * Each frame moves the first child MeshRenderer's transform down and back by an amount that grows
 * with its z distance from the camera, following a circle of radius worldSize.
 */
using UnityEngine;

[System.Serializable]
public class WorldCurveByLogic : MonoBehaviour {
	private Transform myTransform;
	private Transform camTransform;
	public float factor = 1.4f;
	
	public virtual void Start() {
		myTransform = ((MeshRenderer) GetComponentInChildren(typeof(MeshRenderer))).transform;
	}
	
	public virtual void Update() {
		if (DumbCamera.Get() != null && camTransform == null) {
			camTransform = DumbCamera.Get().transform;
		}
		
		if (camTransform != null) {
			float worldSize = PlayerController.GetPlayerRef().worldSize;
			float worldSizeSqr = worldSize * worldSize;
			float camPosition = camTransform.position.z - myTransform.position.z;
			camPosition *= camPosition;
			// For worldSize 100, factor 1.4 and a distance of 50: 1 - 2500/1.4/10000 = 0.821,
			// whose square root is 0.906, giving 9.37. After clamping to [-10, 21], this sets
			// local y and z to -9.37.
			float result = worldSize - Mathf.Sqrt(  Mathf.Max(  (1.0f - (camPosition / factor / worldSizeSqr))  , 0)) * worldSize;
			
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
