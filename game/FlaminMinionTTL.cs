/*
 * Counts down 30 seconds, then switches the attached EnemyBehaviour to its die state.
 */
using System;

[Serializable]
public class FlaminMinionTTL : UnityEngine.MonoBehaviour {
	float ttl;
	
	public FlaminMinionTTL(){
		ttl = 30;
	}
	public virtual void Start(){
		
	}
	public virtual void Update(){
		ttl -= UnityEngine.Time.deltaTime;
		if(ttl < 0 ){
			// Pushed far ahead so that the die state is not requested again on the following
			// frames.
			ttl = 1000;
			((EnemyBehaviour)this.GetComponent(typeof(EnemyBehaviour))).SetState(EnemyBehaviour.ENEMY_STATE_DIE);
		}
	}
	
	public virtual void Main(){
	}
	
}
