/*
 * Widens the object's x and z scale by 0.25 per second for its first second, leaving y unchanged.
 */
using UnityEngine;

public class BubbleEnlarger : MonoBehaviour {
	private float timer=0;
	private float finishTime=1;
	
	public void Update(){
		timer+=Time.deltaTime;
		if (timer>=finishTime)
			return;	
		transform.localScale = new Vector3(transform.localScale.x + Time.deltaTime*0.25f, transform.localScale.y,transform.localScale.z + Time.deltaTime*0.25f);
	}
}
