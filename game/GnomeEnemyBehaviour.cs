/*
 * Extends the base enemy state machine with a patrol area the gnome stays tied to, and with a
 * retreat-to-range state it enters after the player has stayed too long in its attack area.
 * LateUpdate records the patrol centre and radius once and tracks how long the player stays in the
 * attack area. It runs the two added states itself and passes every other state to the base class.
 * NextAttackingState and CalculateNextActionFromDistance are where the gnome chooses between the
 * base behaviour, GO_TO_RANGE and BACK_TO_PATROL_AREA.
 */
using UnityEngine;

public class GnomeEnemyBehaviour : EnemyBehaviour {


	public float getToRangeTime = 3f;
	public float getToRangeRetreatTime = 4f;
	public float backToPatrolAreaTime = 3f;

	/// <summary>
	/// Seconds the player has been in the attack area without a break. It is zeroed on any frame
	/// the player is outside the area, and whenever it triggers GO_TO_RANGE.
	/// </summary>
	private float stayInAreaTime;
	private float getToRangeRetreatCurrentTime;
	private float backToPatrolAreaCurrentTime;

	private Vector3 patrolAreaCenter;
	private float patrolAreaRadius;
	private GameObject patrolAreaDisplay;
	private bool patrolAreaSet;
	public GameObject patrolAreaDisplayPrefab;

	public override void SetState(int newState) {

		// Stays true for states this class leaves to base.SetState. DIE only shortens
		// dropDeathEffectTime and still goes to the base; the two added states set it false and
		// assign state here.
		bool implementedInChild = true;
		if (newState == ENEMY_STATE_DIE) {
			dropDeathEffectTime = 0.55f;
		}
		else if (newState == ENEMY_STATE_GO_TO_RANGE) {
			// The retreat timer restarts only when previousState differs, so calling SetState
			// again while already retreating keeps the elapsed time.
			if (previousState != ENEMY_STATE_GO_TO_RANGE)
				getToRangeRetreatCurrentTime = 0;
			if (entityMain.GetCurrentAnim() != moveAnim)
				PlayAnim(moveAnim);
			SearchFor(GetWanderAngleBack());
			implementedInChild = false;
		}
		else if (newState == ENEMY_STATE_BACK_TO_PATROL_AREA) {
			if (previousState != ENEMY_STATE_BACK_TO_PATROL_AREA)
				backToPatrolAreaCurrentTime = 0;
			if (entityMain.GetCurrentAnim() != moveAnim)
				PlayAnim(moveAnim);
			SearchFor(GetAngleFromTarget(patrolAreaCenter.x, patrolAreaCenter.z));
			implementedInChild = false;
		}
		if (!implementedInChild) {
			particlesMove.emit = false;
			// Leaving ATTACKING releases the attacker slot counted on the attacked opponent before
			// state is overwritten.
			if (state == ENEMY_STATE_ATTACKING && newState != state) {
				DecrementEnemiesHitting (attackedOponent);
				attackedOponent = null;
			}
			state = newState;
		} else
			base.SetState (newState);
	}

	public override void LateUpdate() {
		// Setup runs once: the patrol centre is taken from the position on the first LateUpdate
		// that finds an EntityPatrolAreaCheck.
		if (!patrolAreaSet &&
			((EntityPatrolAreaCheck)GetComponent (typeof(EntityPatrolAreaCheck)))) {
			patrolAreaSet = true;
			EntityPatrolAreaCheck patrolAreaCheck = (EntityPatrolAreaCheck)GetComponent(typeof(EntityPatrolAreaCheck));
			patrolAreaCenter = transform.position;
			if (((EntityPatrolAreaCheck)GetComponent (typeof(EntityPatrolAreaCheck))).showArea) {
				patrolAreaDisplay = (GameObject)Instantiate (patrolAreaDisplayPrefab);
				patrolAreaDisplay.transform.position = patrolAreaCenter;
				patrolAreaDisplay.transform.localScale = new Vector3 (patrolAreaCheck.GetRadius () * 2, 0.01f,
					patrolAreaCheck.GetRadius () * 2);
				patrolAreaCheck.SetAreaDisplay (patrolAreaDisplay);
			}
			// The radius is read whether or not the area is shown. With no EntityPatrolAreaCheck
			// it stays 0 and the centre stays at the origin.
			patrolAreaRadius = patrolAreaCheck.GetRadius ();
		}

		// With the default getToRangeTime of 3, the player must stay in the area for more than 3
		// seconds, about 180 frames at 60 fps, before NextAttackingState picks GO_TO_RANGE.
		if (entityMain.PlayerIsInAttackArea ())
			stayInAreaTime += Time.deltaTime;
		else
			stayInAreaTime = 0;

		if (state == ENEMY_STATE_DIE && patrolAreaDisplay != null)
			DestroyObject (patrolAreaDisplay);
		
		// When LateUpdateCommon reports the frame handled, only the attack and idle-sound timers
		// advance and the per-state logic below is skipped.
		if (LateUpdateCommon ())
			IncrementAttackAndDropIdleSoundTimes ();
		else {
			bool wasMoving = isMoving;

			isMoving = entityMain.IsMoving ();
			if (state == ENEMY_STATE_GO_TO_RANGE) {

				getToRangeRetreatCurrentTime += Time.deltaTime;
				// After more than getToRangeRetreatTime (4 s by default) in this state, the next
				// action is recomputed. That recomputation may keep the gnome in GO_TO_RANGE with
				// its timer still running.
				if (getToRangeRetreatCurrentTime > getToRangeRetreatTime) {
					stayInAreaTime = 0;
					CalculateNextActionFromDistance ();
				}

				if (!entityMain.PlayerIsInAttackArea ()) { 
					SetState (ENEMY_STATE_CHASING);
					IncrementAttackAndDropIdleSoundTimes ();
				}
				else {
					// Movement stopped this frame, so the retreat target was reached or blocked.
					if (wasMoving && !isMoving) 
						CalculateNextActionFromDistance ();

					IncrementAttackAndDropIdleSoundTimes ();
				}
			}
			else if (state == ENEMY_STATE_BACK_TO_PATROL_AREA) {
				
				backToPatrolAreaCurrentTime += Time.deltaTime;
				// After backToPatrolAreaTime (3 s by default), an off-screen gnome is moved
				// straight to the centre. A visible gnome goes back to attacking if the player is
				// in the attack area, and the return skips the walking below.
				if (backToPatrolAreaCurrentTime > backToPatrolAreaTime) {
					if (!IsInCameraView ())
						transform.position = patrolAreaCenter;
					else if (entityMain.PlayerIsInAttackArea ()) {
						SetState (NextAttackingState ());
						IncrementAttackAndDropIdleSoundTimes ();
						return;
					}
				}

				// Within 1 unit of the centre the walk back is over and the next action is chosen
				// normally.
				if (SymeriaUtils.CheckRange3D(transform.position, patrolAreaCenter, 1))
					CalculateNextActionFromDistance ();
				
				Turnto (GetAngleFromTarget (patrolAreaCenter.x, patrolAreaCenter.z));
				GotoFromTarget (patrolAreaCenter.x, patrolAreaCenter.z);
				IncrementAttackAndDropIdleSoundTimes ();
			}
			else
				base.LateUpdate ();
		}
	}

	public override int NextAttackingState() { 
		if (stayInAreaTime > getToRangeTime) {
			stayInAreaTime = 0;
			return ENEMY_STATE_GO_TO_RANGE;
		} else
			return base.NextAttackingState (); 
	}

	public override void CalculateNextActionFromDistance() { 
		// Outside patrolAreaRadius of the recorded centre, the gnome always walks back first.
		// Otherwise the base class decides.
		if (!SymeriaUtils.CheckRange3D(transform.position, patrolAreaCenter, patrolAreaRadius)) {
			SetState (ENEMY_STATE_BACK_TO_PATROL_AREA);
		}
		else 
			base.CalculateNextActionFromDistance ();
	}

	/// <summary>
	/// Tests a point with the current opponent's isInViewPort: the opponent's own position while
	/// the player's decoy is active, otherwise this enemy's position. It needs currentOponent to
	/// have an EntityMain.
	/// </summary>
	public virtual bool IsInCameraView() {

		Vector3 pos = (PlayerController.GetPlayerRef ().IsDecoyActive ()) ? 
			((EntityMain)currentOponent.GetComponent (typeof(EntityMain))).transform.position :
			transform.position;
		
		return ((EntityMain)currentOponent.GetComponent (typeof(EntityMain))).isInViewPort (pos);
	}

	public override void CalculateNextActionAfterKnockback() { 
		if (!components.IsDead())
			SetState(ENEMY_STATE_GO_TO_RANGE);
	}

	public override void CalculateNextActionAfterHit() { 
		// Pushes attackTimeCurrent past attackFrequency, so the attack timer already counts as
		// elapsed when the base reaction runs.
		previousState = ENEMY_STATE_ATTACKING;
		attackTimeCurrent = attackFrequency + 1;
		base.CalculateNextActionAfterHit();
	}

	
}
