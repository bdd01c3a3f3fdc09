/*
 * Drives a fire dragon enemy that stays near a patrol area and backs off when the player lingers
 * too close. On the first LateUpdate where an EntityPatrolAreaCheck is present, it records its
 * current position as the patrol center and the component's radius. It can also show a scaled
 * display of the area. If the player stays in the attack area longer than getToRangeTime,
 * NextAttackingState sends it into GO_TO_RANGE to back away. CalculateNextActionFromDistance sends
 * it into BACK_TO_PATROL_AREA whenever it is outside the patrol radius. SetState sets up these two
 * states itself and passes all others to the base.
 */
using UnityEngine;

[System.Serializable]
public class FireDragonEnemyBehaviour : EnemyBehaviour
{
	// Time to go back and get near to player again
	public float getToRangeTime = 3f;
	float stayInAreaTime;

	// Time till enemy get a range distance again (now busting attacks).
	public float getToRangeRetreatTime = 4f;
	float getToRangeRetreatCurrentTime;

	// Time to go back to patrol area
	public float backToPatrolAreaTime = 3f;
	float backToPatrolAreaCurrentTime;

	public GameObject patrolAreaDisplayPrefab;
	Vector3 patrolAreaCenter;
	float patrolAreaRadius;
	GameObject patrolAreaDisplay;
	bool patrolAreaSet;
	
	public override void Start()
	{
		base.Start();
		// When PrefabSndSet has a prototype for this object, its death explosion type and death
		// sound replace this instance's own.
		GameObject data = PrefabSndSet.Get().GetProto(gameObject);
		
		if (data)
		{
			FireDragonEnemyBehaviour proto_fdeb = (FireDragonEnemyBehaviour)data.GetComponent(typeof(FireDragonEnemyBehaviour));
			deathExplosionType = proto_fdeb.deathExplosionType;
			deathSound = proto_fdeb.deathSound;
		}
	}

    public override void StartInUpdate()
    {
        base.StartInUpdate();

        // Fixes the yaw of the animator's object at 90° and keeps its X and Z rotation.
        int angle = 90;
        Quaternion rotation = ((CharacterAnimator)GetComponent(typeof(CharacterAnimator))).animator.gameObject.transform.rotation;

        Vector3 rotation_angles = rotation.eulerAngles;
        rotation_angles.y = angle;

        rotation = Quaternion.Euler(rotation_angles);

        ((CharacterAnimator)GetComponent(typeof(CharacterAnimator))).animator.gameObject.transform.rotation = rotation;
    }

	public override void SetState (int newState)
	{
		bool next_normal_action = true;

		switch(newState)
		{
		case EnemyBehaviour.ENEMY_STATE_GO_TO_RANGE:
		{
			// The timer is reset only when the dragon enters from another state, so repeated
			// GO_TO_RANGE requests do not restart the back-off time.
			if(previousState != EnemyBehaviour.ENEMY_STATE_GO_TO_RANGE)
				getToRangeRetreatCurrentTime = 0f;
			
			if(entityMain.GetCurrentAnim() != moveAnim)
				PlayAnim(moveAnim);
			
			SearchFor(GetWanderAngleBack());

			next_normal_action = false;
			break;
		}

		case EnemyBehaviour.ENEMY_STATE_BACK_TO_PATROL_AREA:
		{
			if(previousState != EnemyBehaviour.ENEMY_STATE_BACK_TO_PATROL_AREA)
				backToPatrolAreaCurrentTime = 0f;
			
			if(entityMain.GetCurrentAnim() != moveAnim)
				PlayAnim(moveAnim);
			
			// Heads toward the recorded patrol center, which stays at its default value until
			// LateUpdate has set the area up.
			SearchFor(GetAngleFromTarget(patrolAreaCenter.x, patrolAreaCenter.z));

			next_normal_action = false;
			break;
		}
		}

		if(!next_normal_action)
		{
			particlesMove.emit = false;

			if(state == EnemyBehaviour.ENEMY_STATE_ATTACKING && newState != state)
			{
				DecrementEnemiesHitting(attackedOponent);
				attackedOponent = null;
			}

			state = newState;
			return;
		}

		base.SetState(newState);
	}
	
	public override void LateUpdate ()
	{
		// If the patrol area is not set up yet
		if(!patrolAreaSet && entityMain.GetComponent(typeof(EntityPatrolAreaCheck)) != null)
		{
			EntityPatrolAreaCheck patrolComp = ((EntityPatrolAreaCheck)entityMain.GetComponent(typeof(EntityPatrolAreaCheck)));
			
			// The center is wherever the entity stands on this first frame, and it is never
			// updated afterward.
			patrolAreaCenter = entityMain.transform.position;
			
			// Show area display if flag is true
			if(((EntityPatrolAreaCheck)entityMain.GetComponent(typeof(EntityPatrolAreaCheck))).showArea)
			{
				patrolAreaDisplay = (GameObject)Object.Instantiate(patrolAreaDisplayPrefab);
				patrolAreaDisplay.transform.position = patrolAreaCenter;
				// The scale is the diameter: for a radius of 3, the display becomes 6 × 0.01 × 6.
				patrolAreaDisplay.transform.localScale = new Vector3(patrolComp.GetRadius() * 2, 0.01f, patrolComp.GetRadius() * 2);
				patrolComp.SetAreaDisplay(patrolAreaDisplay);
			}

			patrolAreaRadius = patrolComp.GetRadius();
			patrolAreaSet = true;
		}
		
		// Counts continuous time in the attack area; any frame outside it resets the count.
		if(entityMain.PlayerIsInAttackArea())
			stayInAreaTime += Time.deltaTime;
		else
			stayInAreaTime = 0f;
		
		if(state == EnemyBehaviour.ENEMY_STATE_DIE && patrolAreaDisplay != null)
			UnityEngine.Object.DestroyObject(patrolAreaDisplay);
		
		if (LateUpdateCommon ()) {
			IncrementAttackAndDropIdleSoundTimes ();
			return;
		}

		bool wasMoving = isMoving;
		isMoving = entityMain.IsMoving ();
		
		if(state == EnemyBehaviour.ENEMY_STATE_GO_TO_RANGE)
		{
			getToRangeRetreatCurrentTime += Time.deltaTime;
			
			// After getToRangeRetreatTime (4 s) the dragon picks a new action. No return follows,
			// so the checks below still run in the same frame.
			if(getToRangeRetreatCurrentTime > getToRangeRetreatTime)
			{
				stayInAreaTime = 0f;
				CalculateNextActionFromDistance();
			}
			
			if(!entityMain.PlayerIsInAttackArea())
			{
				SetState(EnemyBehaviour.ENEMY_STATE_CHASING);
				IncrementAttackAndDropIdleSoundTimes();
				return;
			}
			
			if(wasMoving && !isMoving)
				CalculateNextActionFromDistance();
			
			IncrementAttackAndDropIdleSoundTimes();
		}
		else if(state == EnemyBehaviour.ENEMY_STATE_BACK_TO_PATROL_AREA)
		{
			backToPatrolAreaCurrentTime += Time.deltaTime;
			
			if(backToPatrolAreaCurrentTime > backToPatrolAreaTime)
			{
                // Once the return time is up and the camera cannot see the dragon, it jumps
                // straight to the center. If it is visible and the player is in the attack area,
                // it attacks.
                if (!IsInCameraView())
					entityMain.transform.position = patrolAreaCenter; //fix beahvior position
				else if(entityMain.PlayerIsInAttackArea())
				{
					SetState(NextAttackingState());
					IncrementAttackAndDropIdleSoundTimes();
					return;
				}
			}
			
			// Within 1 unit of the center it picks a new action, but it still turns and moves
			// toward the center in this frame.
			if(SymeriaUtils.CheckRange3D(entityMain.transform.position, patrolAreaCenter, 1f)) // distance, how near it need to be
				CalculateNextActionFromDistance();
			
			Turnto(GetAngleFromTarget(patrolAreaCenter.x, patrolAreaCenter.z));
			GotoFromTarget(patrolAreaCenter.x, patrolAreaCenter.z);
			
			IncrementAttackAndDropIdleSoundTimes();
		}
		else
		{
			base.LateUpdate();
		}
	}

	// Calculate Next attacking state with check to verify if need to go back to get out of attacking area
	public override int NextAttackingState()
	{	
		int newState;
		
		// Staying longer than getToRangeTime (3 s) triggers one back-off, and the counter restarts
		// from 0.
		if(stayInAreaTime > getToRangeTime)
		{
			stayInAreaTime = 0f;
			newState = EnemyBehaviour.ENEMY_STATE_GO_TO_RANGE;
		}
		else
			newState = base.NextAttackingState();

		return newState;
	}

	// Override because only in go to range state it go back when player exit attacking area
	public override void CalculateNextActionFromDistance()
	{
		// Outside the patrol radius, returning to the center takes priority over any action chosen
		// by distance.
		if(!SymeriaUtils.CheckRange3D(entityMain.transform.position,
		                           patrolAreaCenter,
		                           patrolAreaRadius))
		{
			SetState(EnemyBehaviour.ENEMY_STATE_BACK_TO_PATROL_AREA);
		}
		else
		{
			base.CalculateNextActionFromDistance();
		}
	}

    public virtual bool IsInCameraView()
    {
        // An active decoy counts as visible. Otherwise the current opponent's EntityMain decides
        // whether the dragon's position is in its viewport.
        return PlayerController.GetPlayerRef().IsDecoyActive() ? true : ((EntityMain)currentOponent.GetComponent(typeof(EntityMain))).isInViewPort(entityMain.transform.position);
    }

	public override void CalculateNextActionAfterHit()
	{
		// Before the base logic runs, this marks the last state as attacking and puts the attack
		// timer one second past attackFrequency.
		previousState = EnemyBehaviour.ENEMY_STATE_ATTACKING;
		attackTimeCurrent = attackFrequency + 1f;
		
		base.CalculateNextActionAfterHit();
	}

	public override void CalculateNextActionAfterKnockback()
	{
		// The dragon attacks after a knockback while both it and the player are alive, goes idle
		// if the player is dead, and dies if it is dead itself.
		if(!components.IsDead())
        {
			if(!PlayerController.GetPlayerRef().components.IsDead())
                SetState(EnemyBehaviour.ENEMY_STATE_ATTACKING);
            else
                SetState(EnemyBehaviour.ENEMY_STATE_IDLE);
        }
		else
			SetState(EnemyBehaviour.ENEMY_STATE_DIE);
	}
}
