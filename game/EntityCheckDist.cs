/*
 * Tracks arrival at a target point on the horizontal plane. SetTargetPos sets x and z, and
 * StartChecking arms the test. Arrives copies the entity's own y into the target so only
 * horizontal distance is compared with distanceMin. While checking is off, Arrives reports true.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent (typeof(EntityMain))]
public class EntityCheckDist : MonoBehaviour{
	public float distanceMin=1;
	
	private Vector3 targetPos;

	private bool checking=false;
	
	public virtual void Start(){
		ResetTargetPos();
	}
	
	public virtual void SetTargetPos(float posX, float posZ){
		targetPos.x=posX;
		targetPos.z=posZ;
	}
	
	public virtual bool Arrives(){
		if(!checking)
			return(true);
		else{
			targetPos.y=transform.position.y;
			return(Vector3.Distance(targetPos,transform.position)<=distanceMin);
		}
	}
	
	
	public virtual void ResetTargetPos(){
		targetPos.x=transform.position.x;
		targetPos.z=transform.position.z;
		StopChecking();
	}
	
	
	public virtual void StartChecking(){
		checking=true;
	}
	
	public virtual void StopChecking(){
		checking=false;
	}
}
