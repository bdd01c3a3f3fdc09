/*
 * Gives an enemy two extra movement states on top of EnemyBehaviour. In one it moves off once the
 * player has stayed in its attack area for too long. In the other it heads back to a patrol
 * circle, whose centre is the enemy's position on the first LateUpdate that finds an
 * EntityPatrolAreaCheck. SetState handles these two states itself and hands every other state to
 * the base; LateUpdate runs their timers. CalculateNextActionFromDistance sends the enemy back to
 * the circle whenever it is outside it. The mesh tint alpha is 1 while attacking and 0 in every
 * other state this SetState sees.
 */
using System;
using UnityEngine;

[Serializable]
public class GaryEnemyBehaviour : EnemyBehaviour {
	
	/// <summary>
	/// Seconds the player must stay in the attack area before NextAttackingState picks the
	/// go-to-range state instead of the base choice.
	/// </summary>
	public float getToRangeTime = 3;
	/// <summary>
	/// Seconds in the go-to-range state before LateUpdate forces a fresh distance decision.
	/// </summary>
	public float getToRangeRetreatTime = 4;
	/// <summary>
	/// Seconds heading back to the patrol area before the enemy is snapped to the centre when off
	/// camera, or attacks when the player is in reach.
	/// </summary>
	public float backToPatrolAreaTime = 3;
	
	public GameObject patrolAreaDisplayPrefab;
	
	/// <summary>
	/// Grows each LateUpdate while the player is in the attack area. It drops to 0 when the player
	/// leaves, when go-to-range times out and when NextAttackingState uses it up.
	/// </summary>
	private float stayInAreaTime;
	private float getToRangeRetreatCurrentTime;
	private float backToPatrolAreaCurrentTime;
	
	private Vector3 patrolAreaCenter;
	private float patrolAreaRadius;
	
	private GameObject patrolAreaDisplay;
	private bool patrolAreaSet;
	
	private Transform gary;
	private Color color;
	
	public override void Start(){
		base.Start();
		Transform root = ((AnimationMachine) GetComponent(typeof(AnimationMachine))).animator;
		gary = root.transform.Find("Gary_Mesh");
		// Only the alpha of this cached tint is changed later; its RGB stays as read here.
		color = gary.renderer.material.GetColor("_Tint");
	}
	
	/// <summary>
	/// The two states with proceed set to false repeat the base bookkeeping by hand: movement
	/// particles off, the attack slot released, and the state stored.
	/// </summary>
	public override void SetState(int newState){
		
		bool proceed = true;
		
		switch(newState){
			case ENEMY_STATE_GO_TO_RANGE:
				getToRangeRetreatCurrentTime = 0;
				if (entityMain.GetCurrentAnim() != moveAnim)
					PlayAnim (moveAnim);
				SearchFor (GetWanderAngleBack());
				proceed = false;
				break;
			
			case ENEMY_STATE_BACK_TO_PATROL_AREA:
				backToPatrolAreaCurrentTime = 0;
				if (entityMain.GetCurrentAnim() != moveAnim)
					PlayAnim (moveAnim);
				SearchFor (GetAngleFromTarget(patrolAreaCenter.x, patrolAreaCenter.z));
				proceed = false;
				break;
				
			case ENEMY_STATE_ATTACKING:
				color.a = 1;
				gary.renderer.material.SetColor("_Tint", color);
				break;
			}
			
		// gary stays null until Start finds the mesh, so SetState calls made before that skip the
		// material.
		if (newState != ENEMY_STATE_ATTACKING && gary != null){
				color.a = 0;
				gary.renderer.material.SetColor("_Tint", color);
		}
			
		if (! proceed) {
			particlesMove.emit = false;
			// Leaving the attacking state gives back the slot counted on the attacked opponent.
			if (state == ENEMY_STATE_ATTACKING && newState != state){
				DecrementEnemiesHitting(attackedOponent);
				attackedOponent = null;
			}
			state = newState;
		}
		else base.SetState(newState);
	}
	
	public override void LateUpdate(){
		// Runs once, on the first frame that has an EntityPatrolAreaCheck, so the centre is
		// wherever the enemy stands then.
		if (!patrolAreaSet && GetComponent(typeof(EntityPatrolAreaCheck)) != null){
			patrolAreaSet = true;
			var patrolAreaCheck = (EntityPatrolAreaCheck) GetComponent(typeof(EntityPatrolAreaCheck));
			patrolAreaCenter = transform.position;
			if (((EntityPatrolAreaCheck) GetComponent(typeof(EntityPatrolAreaCheck))).showArea) {
				patrolAreaDisplay = (GameObject) Instantiate(patrolAreaDisplayPrefab);
				patrolAreaDisplay.transform.position = patrolAreaCenter;
				// X and Z are scaled to the diameter on a flat disc, e.g. a radius of 4 gives a
				// scale of 8 by 0.01 by 8.
				patrolAreaDisplay.transform.localScale = new Vector3(patrolAreaCheck.GetRadius()*2, 0.01f, patrolAreaCheck.GetRadius()*2);
			
				patrolAreaCheck.SetAreaDisplay(patrolAreaDisplay);
			}		
			patrolAreaRadius = patrolAreaCheck.GetRadius();
		}
		if (entityMain.PlayerIsInAttackArea()) stayInAreaTime += Time.deltaTime;
		else stayInAreaTime = 0;
		if (state == ENEMY_STATE_DIE && patrolAreaDisplay != null) DestroyObject(patrolAreaDisplay);
		
		if (LateUpdateCommon()){
			IncrementAttackAndDropIdleSoundTimes();
		}
		else{
			bool wasMoving = isMoving;
			isMoving = entityMain.IsMoving();
			
			if (state == ENEMY_STATE_GO_TO_RANGE){
				getToRangeRetreatCurrentTime += Time.deltaTime;
				// With the default of 4, about four seconds of go-to-range end in a distance
				// decision, with the area timer cleared first.
				if (getToRangeRetreatCurrentTime > getToRangeRetreatTime){
					stayInAreaTime = 0;
					CalculateNextActionFromDistance();
				}
				
				if (! entityMain.PlayerIsInAttackArea()) {
					SetState(ENEMY_STATE_CHASING);
					IncrementAttackAndDropIdleSoundTimes();
				}			
				else
				{
					// A move that has just stopped, moving last frame and still now, also triggers
					// the decision.
					if(wasMoving && !isMoving) CalculateNextActionFromDistance ();
					IncrementAttackAndDropIdleSoundTimes();
				}
			}
			else if (state == ENEMY_STATE_BACK_TO_PATROL_AREA){
				backToPatrolAreaCurrentTime += Time.deltaTime;
				
				
				// Past backToPatrolAreaTime the enemy either jumps home unseen or, in view with
				// the player in reach, attacks and skips the walk below.
				if (backToPatrolAreaCurrentTime > backToPatrolAreaTime){
					
					if(!IsInCameraView()) {
						transform.position = patrolAreaCenter;
						
					}
					else{
						if(entityMain.PlayerIsInAttackArea()) {
							SetState(NextAttackingState());
							IncrementAttackAndDropIdleSoundTimes();
							return;
						}
					}
					
				}
				
				
				// Within 1 unit of the centre the next action is recomputed, yet the turn and move
				// toward the centre still run this frame.
				if (SymeriaUtils.CheckRange3D(transform.position, patrolAreaCenter, 1)) CalculateNextActionFromDistance();
				Turnto (GetAngleFromTarget(patrolAreaCenter.x, patrolAreaCenter.z));
				GotoFromTarget(patrolAreaCenter.x, patrolAreaCenter.z);
				IncrementAttackAndDropIdleSoundTimes();
			}
			else base.LateUpdate();
		}
	}
	
	public override int NextAttackingState(){
		// With getToRangeTime 3, a stay of 3.2 seconds clears the timer and returns go-to-range.
		if (stayInAreaTime > getToRangeTime){
				stayInAreaTime = 0;
				return ENEMY_STATE_GO_TO_RANGE;
		}	
		else return base.NextAttackingState();
	}
	
	public override void CalculateNextActionFromDistance(){
		// Outside patrolAreaRadius of the centre the enemy always heads back before any base
		// decision.
		if (! SymeriaUtils.CheckRange3D(transform.position, patrolAreaCenter, patrolAreaRadius)) SetState(ENEMY_STATE_BACK_TO_PATROL_AREA);
		else base.CalculateNextActionFromDistance();
	}
	
	public virtual bool IsInCameraView(){
		// Asks the current opponent's EntityMain whether this enemy's position lies in its
		// viewport.
		return ((EntityMain)currentOponent.GetComponent(typeof(EntityMain))).isInViewPort(transform.position);
	}
	
	
}
