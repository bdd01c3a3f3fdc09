/*
 * ShakeCamera sets a time left, and LateUpdate jitters the camera sideways and up each frame until
 * that time runs out, then puts it back at rest.
 */
using UnityEngine;

/// <summary>
/// On the player's camera: shakes it around its resting local position for a while.
/// </summary>
[System.Serializable]
public class CameraScript : MonoBehaviour {
	public float shakeDuration = 0.3f;
	public float shakeAmount = 0.1f;

	private float shakeTimeLeft;
	private Vector3 restLocalPosition;

	public virtual void ShakeCamera(){
		ShakeCamera(shakeDuration);
	}

	public virtual void ShakeCamera(float duration){
		// Only a fresh shake records the rest position; mid-shake the jittered position would be
		// taken as rest.
		if(shakeTimeLeft <= 0)
			restLocalPosition = transform.localPosition;
		shakeTimeLeft = Mathf.Max(shakeTimeLeft, duration);
	}

	public virtual void LateUpdate(){
		if(shakeTimeLeft <= 0)
			return;
		shakeTimeLeft -= Time.deltaTime;
		if(shakeTimeLeft > 0)
			transform.localPosition = restLocalPosition + new Vector3(Random.Range(-shakeAmount, shakeAmount), Random.Range(-shakeAmount, shakeAmount), 0);
		else
			transform.localPosition = restLocalPosition;
	}
}
