/*
 * Keeps this shadow flat under PlayerRoot at height 0.01. It is visible only while a short
 * downward ray from just above the root finds Terrain, Companions or Player within 5 units and the
 * root's object is active. Once PlayerRoot is null, the shadow destroys itself.
 */
using UnityEngine;

public class PlayerShadows : MonoBehaviour {
	public Transform PlayerRoot;

	// Use this for initialization
	void Start () {
		transform.parent = null;
	}
	
	void LateUpdate () {
		if (PlayerRoot != null){
		 RaycastHit hit;
		 if (Physics.Raycast (PlayerRoot.transform.position + new Vector3(0,0.1f,0), -Vector3.up, out hit, 5, 1 << LayerMask.NameToLayer("Terrain"))
		 || Physics.Raycast (PlayerRoot.transform.position + new Vector3(0,0.1f,0), -Vector3.up, out hit, 5, 1 << LayerMask.NameToLayer("Companions"))
		 || Physics.Raycast (PlayerRoot.transform.position + new Vector3(0,0.1f,0), -Vector3.up, out hit, 5, 1 << LayerMask.NameToLayer("Player"))) 
		 {
		  transform.position = new Vector3(PlayerRoot.transform.position.x,
		                                  0.01f,
		                                  PlayerRoot.transform.position.z);
		   renderer.enabled = true;
		 }else
		  	renderer.enabled = false;

		 if (!PlayerRoot.gameObject.active)
		  renderer.enabled = false;
		}else
			Destroy (gameObject);
	}
}
