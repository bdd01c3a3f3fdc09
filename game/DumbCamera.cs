/*
 * Trails the player's camera as a second camera that adds sideways lag and a pitch tilt. Awake
 * needs the player ref to exist already: it registers this Camera with the player and copies the
 * follow camera's pose. Update either runs the zoom transition or follows, and while zoom mode is
 * on, following is skipped.
 */
using UnityEngine;

[System.Serializable]
public class DumbCamera : MonoBehaviour {


	private Transform followCamera;

	[System.NonSerialized]
	private static DumbCamera self;
	
	private float xOffset = 0;
	private float zOffset = 0;
	private float xOffsetMax = 2;
	private float zOffsetMax = 6;
	private float oldX;
	private float oldZ;
	private float followVelocity = 5;
	private float offsetIncrement = 0.015f;
	private float offsetAngleIncrement = 0.05f;
	
	private float pZ;
	
	private bool shouldZoomIn = false;
	private float zoomInFoV = 30;
	private float previousFoV;
	private float destinationFoV;

	public static DumbCamera Get() {
		return self;
	}

	public virtual void Awake () {
		self = this;
		PlayerController.GetPlayerRef().SetDumbCamera((Camera) GetComponent(typeof(Camera)));
		followCamera = PlayerController.GetPlayerRef().GetCamera().transform;
		transform.position = followCamera.position;
		transform.rotation = followCamera.rotation;
		pZ = followCamera.position.z;
	}

	
	public virtual void Update () {

		if(shouldZoomIn) {
			ZoomInUpdate();
		} else {
			
			if(PlayerController.GetPlayerRef().IsActionEnabled()) {
				bool followCameraMoved = false;
				bool resetOffset = true;
				// Moving right grows xOffset by 0.015 per frame up to 2, and moving left shrinks
				// it down to -2. A change of 0.01 or less counts as standing still.
				if(followCamera.position.x > oldX && Mathf.Abs(followCamera.position.x - oldX) > 0.01f) {
					
				
					xOffset = Mathf.Min(xOffsetMax, xOffset + offsetIncrement);
					resetOffset = false;
				} if(followCamera.position.x < oldX && Mathf.Abs(followCamera.position.x - oldX) > 0.01f) {
					
					xOffset = Mathf.Max(-xOffsetMax, xOffset - offsetIncrement);
					resetOffset = false;
				}
				oldX = followCamera.position.x;
			
				// Forward z motion lowers zOffset by 0.05 per frame to -6, and backward motion
				// raises it to 6. The offset is added to the pitch, so 120 frames forward give 6
				// degrees less pitch.
				if(followCamera.position.z > oldZ && Mathf.Abs(followCamera.position.z - oldZ) > 0.0001f) {
					
					zOffset = Mathf.Max(-zOffsetMax, zOffset - offsetAngleIncrement);
					followCameraMoved = true;
				} 
				if(followCamera.position.z < oldZ && Mathf.Abs(followCamera.position.z - oldZ) > 0.0001f) {
					
					zOffset = Mathf.Min(zOffsetMax, zOffset + offsetAngleIncrement);
					followCameraMoved = true;
				}
				oldZ = followCamera.position.z;
						
				// Pure z motion eases xOffset back toward 0 by 0.03 per frame.
				if(followCameraMoved) {
					if(resetOffset) {
						if(xOffset > 0)
							xOffset = Mathf.Max(0, xOffset - offsetIncrement * 2);
						else
							xOffset = Mathf.Min(0, xOffset + offsetIncrement * 2);					
					}
				}


				float zTemp = transform.position.z;

				transform.position = Vector3.Lerp(transform.position, followCamera.position + new Vector3(xOffset, 0.0f, 0.0f), Time.deltaTime * followVelocity);

				// x and y are lerped toward the offset target, but z is rebuilt from the last z
				// plus the follow camera's z change, so depth tracks it exactly.
				float modZ = zTemp + followCamera.position.z - pZ;
				Vector3 p = transform.position;
				p.z = modZ;
				transform.position = p;

				pZ = followCamera.position.z;
				
				transform.rotation = followCamera.rotation;
				
				float verticalAngle = followCamera.rotation.eulerAngles.x + zOffset;
				
				Quaternion r = transform.rotation;
				Vector3 euls = r.eulerAngles;
				euls.x = verticalAngle;
				r.eulerAngles = euls;
				
				transform.rotation = r;

			} else {
				float zTemp = transform.position.z;

			
				transform.position = followCamera.position + new Vector3(xOffset, 0.0f, 0.0f);
				
				float modZ = zTemp + followCamera.position.z - pZ;
				Vector3 p = transform.position;
				p.z = modZ;
				transform.position = p;

				pZ = followCamera.position.z;
			}
		}
	}
	
	/// <summary>
	/// Zooming in records the current field of view and aims for 30. Zooming out aims back at the
	/// recorded value and leaves zoom mode to end in ZoomInUpdate.
	/// </summary>
	public virtual void ZoomIn(bool zoomIn) {
		if(zoomIn) {
			previousFoV = camera.fieldOfView;
			destinationFoV = zoomInFoV;
			shouldZoomIn = zoomIn;
		} else {
			destinationFoV = previousFoV;
		}
	}
	
	/// <summary>
	/// Field of view moves 15 degrees per second, so 60 to 30 takes two seconds. Narrowing also
	/// pulls x and y toward the follow camera, and zoom mode ends only when widening reaches its
	/// target.
	/// </summary>
	public virtual void ZoomInUpdate() {
			
		if(destinationFoV > camera.fieldOfView) {
			
			camera.fieldOfView = camera.fieldOfView + Time.deltaTime*15;
		    if(destinationFoV < camera.fieldOfView) {
				camera.fieldOfView = destinationFoV;
				shouldZoomIn = false;
			}
		}
	
		if(destinationFoV < camera.fieldOfView) {
		
			float zTemp = transform.position.z;

			transform.position = Vector3.Lerp(transform.position, followCamera.position, Time.deltaTime * followVelocity);

			float modZ = zTemp;
			Vector3 p = transform.position;
			p.z = modZ;
			transform.position = p;

			
			camera.fieldOfView = camera.fieldOfView - Time.deltaTime*15;
			if(destinationFoV > camera.fieldOfView) { 
				camera.fieldOfView = destinationFoV;
		  	}
		}
    }

		
	public virtual void Main () {
	}

}
