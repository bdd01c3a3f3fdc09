/*
 * Sets up the entity's CharacterController at Start and lets it be removed and later rebuilt with
 * the same shape. Start zeroes step offset and slope limit, sets the center height, and makes
 * height at least the diameter. It then raises the center by 0.2 and snapshots these values, which
 * TurnOnController copies onto a newly added controller. The getters convert the controller's
 * local size to world units with lossyScale and return zero when no controller exists.
 */
using UnityEngine;

[System.Serializable]
public class EntityCollisionAreaCheck : MonoBehaviour{
	
	public bool gravityOn=true;
	
	private EntityMain entityMain;
	private CharacterController controller;
	
	private float backupRadius;
	private float backupHeight;
	private Vector3 backupCenter;
	private float backupSlopeLimit;
	private float backupStepOffset;
	
	public float baseY=0.03f;
	
	
	public virtual void Start(){
		entityMain=GetComponent<EntityMain>();
		controller=transform.GetComponent<CharacterController>();
		
		if(controller){
			controller.stepOffset = 0;
			controller.slopeLimit = 0;
			Vector3 center=controller.center;
			// Center y is 1, or 0.3 for entities with SquirrelEnemyBehaviour; the 0.2 raise below
			// turns these into 1.2 and 0.5.
			center.y=1;
			controller.center=center;
			if(transform.GetComponent<SquirrelEnemyBehaviour>()!=null){
				center=controller.center;
				center.y=0.3f;
				controller.center=center;
			}
			// A capsule shorter than its diameter is grown to it: radius 0.5 gives height at least
			// 1.
			float d=controller.radius*2;
		    if(controller.height<d)
		        controller.height=d;
		
		}
		
	
		TurnOffGravity();
		
		if(controller!=null){
			Vector3 raisedCenter=controller.center;
			raisedCenter.y=controller.center.y+0.2f;
			controller.center=raisedCenter;
			
			// The snapshot is taken after every adjustment so a rebuilt controller matches the
			// tuned one.
			backupRadius=controller.radius;
			backupHeight=controller.height;
			backupCenter=controller.center;
			backupSlopeLimit=controller.slopeLimit;
			backupStepOffset=controller.stepOffset;
			
		}
		
	
	}
	
	
	public virtual float GetRadius(){
		if(controller==null)
			return(0);
		// Uses the larger horizontal scale, as the attack-area components do.
		if(transform.lossyScale.x<=transform.lossyScale.z)
			return(controller.radius*transform.lossyScale.z);
		else
			return(controller.radius*transform.lossyScale.x);
	}
	
	public virtual float GetRadiusDouble(){
		return(GetRadius()*2);
	}
	
	public virtual float GetHeight(){
		if(controller==null)
			return(0);
		return(controller.height*transform.lossyScale.y);
	}
	
	public virtual Vector3 GetCenter(){
		if(controller==null)
			return(Vector3.zero);
		var ret=new Vector3(controller.center.x*transform.lossyScale.x,controller.center.y*transform.lossyScale.y,controller.center.z*transform.lossyScale.z);
		return(ret);
	}
	
	public virtual float GetStepOffset(){
		if(controller==null)
			return(0);
		return(controller.stepOffset*transform.lossyScale.y);
	}
	
	
	public virtual void TurnOffController(){
		if(controller==null)
			return;
		
		Destroy(controller);
		// Nulled straight away so the getters return zeros and TurnOnController's guard lets it
		// rebuild.
		controller=null;
	}
	
	
	
	public virtual void TurnOnController(){
		if(controller!=null)
			return;
		gameObject.AddComponent<CharacterController>();
		controller=transform.GetComponent<CharacterController>();
		
		controller.radius=backupRadius;
		controller.height=backupHeight;
		controller.center=backupCenter;
		controller.slopeLimit=backupSlopeLimit;
		controller.stepOffset=backupStepOffset;
		
		controller.detectCollisions=true;
	}
	
	
	
	
	public virtual CharacterController GetController(){
		return(controller);
	}
	
	public virtual void FixedUpdate(){
	}

	
	
	public virtual void TurnOffGravity(){
		gravityOn=false;
	}
	
	public virtual void TurnOnGravity(){
		gravityOn=true;
	}
	
	
	
	public virtual bool IsGrounded(){
		if(controller==null)
			return(false);
		return(controller.isGrounded);
	}
	
	
	public virtual void Activate(){
		gameObject.active=true;
	}

}
