/*
 * Runs a short-lived door enemy that never attacks: being hit drops a random scroll pickup, and it
 * leaves on its own after a fixed lifetime. SetState handles the die, waiting, attacking and
 * retreat states itself and passes every other state to the base class. LateUpdate waits out the
 * "Spawn" animation and then runs the lifetime timer and the death sequence. After that it uses
 * this class's rules for chasing, attacking and retreat. ReceiveHit and LateUpdate share two
 * parallel arrays: ReceiveHit adds each dropped scroll, and LateUpdate slides it to its landing
 * point. KnockBack ignores hits once the door is dying.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class DoorLordEnemyBehaviour : EnemyBehaviour
{
    /// <summary>
    /// Copied into wanderBackTimeNext when the retreat starts. It is the number of seconds the door
    /// runs before LateUpdate picks its next action by distance.
    /// </summary>
    public float retreatTime = 10f;

    public GameObject worldItemPrefab;

    /// <summary>
    /// These are prototypes only. ReceiveHit picks one at random and copies its WorldItem item and
    /// pickup sounds onto a new worldItemPrefab instance, so every entry needs a WorldItem and the
    /// array must not be empty.
    /// </summary>
    public GameObject[] droppableScrolls;

    /// <summary>
    /// ReceiveHit uses a slot index of 0 to 32, so an increment of 15 covers 0 to 480 degrees
    /// before the offsets are applied. dropDistance is the horizontal radius of the landing point.
    /// </summary>
    public float dropAngleIncrement = 15f;
    public float dropDistance = 2f;

    /// <summary>
    /// Adds up frame time while IsStucked reports true during the retreat; once it passes
    /// stuckedCheckTime (0.05 s), the door turns around.
    /// </summary>
    float stuckedCheckCurrentTime;
    float stuckedCheckTime = 0.05f;

    /// <summary>
    /// Parallel lists: entry i of scrollTraveling is a dropped scroll, and entry i of
    /// scrollTravelingPosition is its landing point. ReceiveHit always pushes to both together and
    /// LateUpdate reads both by the same index, so they must stay the same length.
    /// </summary>
    Array scrollTraveling = new Array();
    Array scrollTravelingPosition = new Array();

    public float timeToLive = 5f;

    /// <summary>
    /// ReceiveHit drops a scroll while this is 0 or more and then subtracts one. The default of 3
    /// therefore gives four scrolls (at 3, 2, 1 and 0), and the fifth hit kills the door.
    /// </summary>
    public int scrollsQuantity = 3;
    /// <summary>
    /// Counts only after the spawn phase, because LateUpdate returns early while the state is
    /// waiting or "Spawn" is playing.
    /// </summary>
    float timeToLiveCurrent;

    public override void SetState(System.Int32 newState)
    {
        bool next_normal_action = true;
        switch(newState)
        {
            case EnemyBehaviour.ENEMY_STATE_DIE:
            {
                // Repeated die requests, from the lifetime timeout or a hit, skip this block once
                // dying has begun. This stops a second door effect and keeps deadTimer from being
                // reset.
                if (state != EnemyBehaviour.ENEMY_STATE_DIE && 
                    state != EnemyBehaviour.ENEMY_STATE_DEATH &&
                    entityMain.GetCurrentAnim() != "OutDoor")
                {
                    entityMain.StopGoto();
                    PlayAnim(idleAnim);
                    entityMain.Turn(Mathf.PI * 0.5f, true);
                    // Drop door effect

                    GameObject doorFxSpawner = GlobalEffectManager.Get().DropCommonEffect(CommonEffectsEnum.DOOR_SPAWN,
                                                                                          Quaternion.Euler(new Vector3(0, 160, 0)),
                                                                                          new Vector3(0, 0.5f, 1.2f),
                                                                                          transform.position);
                                                              
                    UnityEngine.Object.Destroy(doorFxSpawner, 3);
                    // Restarts the count that LateUpdate checks against dropDeathEffectTime before
                    // it plays "OutDoor".
                    deadTimer = 0;
                }

                // Runs on every die request, repeats included, not only the first.
                if (PlayerController.GetPlayerRef().HasMaskOn())
                    PlayerController.GetPlayerRef().activeScroll.Deactivate();

                next_normal_action = false;
                break;
            }
            case EnemyBehaviour.ENEMY_STATE_WAITING:
            {
                PlayAnim("Spawn");
                UpdateCurrentOponent();

                next_normal_action = false;
                break;
            }
            case EnemyBehaviour.ENEMY_STATE_ATTACKING:
            {
                // The nested call has no case here, so base.SetState sets up wandering. This call
                // then still stores ATTACKING as the state, and the next LateUpdate turns
                // ATTACKING into RETREAT.
                SetState(EnemyBehaviour.ENEMY_STATE_WANDERING);
                next_normal_action = false;
                break;
            }
            case EnemyBehaviour.ENEMY_STATE_RETREAT:
            {
                PlayAnim("Run");
                SearchFor(GetWanderAngleBack());
                wanderBackTimeNext = retreatTime;
                next_normal_action = false;
                break;
            }
        }

        // The states handled above skip base.SetState, so this block does the cleanup itself: it
        // stops the move particles and releases the attacked opponent when the door leaves
        // ATTACKING.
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

    public override void LateUpdate()
    {
        // Each frame moves a scroll by a fraction Time.deltaTime * 10 of what is left, height
        // included. At 60 fps that is about a sixth of the remaining distance. Destroyed scrolls
        // compare equal to null and are skipped, but their entries are never removed from the
        // arrays.
        for(int i = 0; i < scrollTraveling.length; i++)
        {
            if((GameObject)scrollTraveling[i] != null)
            {
                Vector3 newPos = Vector3.Lerp(((GameObject)scrollTraveling[i]).transform.position, (Vector3)scrollTravelingPosition[i], Time.deltaTime * 10);
                ((GameObject)scrollTraveling[i]).transform.position = newPos;

                // Only the horizontal distance counts. Once a scroll is within 0.1 units of its
                // target in XZ, pickup is enabled again, and this repeats on every later frame.
                if((new Vector2(((GameObject)scrollTraveling[i]).transform.position.x, ((GameObject)scrollTraveling[i]).transform.position.z) -
                   new Vector2(((Vector3)scrollTravelingPosition[i]).x, ((Vector3)scrollTravelingPosition[i]).z)).magnitude < 0.1f)
                {
                    ((WorldItem)((GameObject)scrollTraveling[i]).GetComponent(typeof(WorldItem))).pickUpDisabled = false;
                }
            }
        }

        // Nothing else runs while the door is waiting or spawning, not even the lifetime timer.
        // When the "Spawn" animation ends, the door starts its retreat.
        if(state == EnemyBehaviour.ENEMY_STATE_WAITING || entityMain.GetCurrentAnim() == "Spawn")
        {
            if(entityMain.GetCurrentAnim() == "Spawn" && !entityMain.CurrentAnimIsPlaying())
                SetState(EnemyBehaviour.ENEMY_STATE_RETREAT);

            return;
        }

        // The door dies after timeToLive seconds (5 by default) whether or not it was hit. The
        // timer goes back to 0, so it keeps counting during the death sequence as well.
        timeToLiveCurrent += Time.deltaTime;
        if(timeToLiveCurrent > timeToLive)
        {
            SetState(EnemyBehaviour.ENEMY_STATE_DIE);
            timeToLiveCurrent = 0f;
            return;
        }

        if(state == EnemyBehaviour.ENEMY_STATE_DIE)
        {
            deadTimer += Time.deltaTime;
            if(deadTimer >= dropDeathEffectTime)
            {
                // A large negative value keeps deadTimer below the threshold for good, so
                // "OutDoor" is started only once.
                deadTimer = -99999f;
                PlayAnim("OutDoor");
            }

            if(!entityMain.CurrentAnimIsPlaying())
            {
                // Remove from the pool and play the anim until it finishes playing
                // So for now this should be the only enemy that doesn't get to the "DEATH"
                // state immediately before dying
                SetState(EnemyBehaviour.ENEMY_STATE_DEATH);
                // Only after the exit animation has finished is the entity handed to EntityManager
                // for removal.
                EntityManager.getManager().destroyEntity((EntityMain)GetComponent(typeof(EntityMain)));
            }

            return;
        }

        if(LateUpdateCommon())
        {
            IncrementAttackAndDropIdleSoundTimes();
            return;
        }

        bool wasMoving = isMoving;
        isMoving = entityMain.IsMoving();

        // The checks run in order: leaving the area or running out of time comes first, then the
        // attack area, then having stopped moving. Each of them ends the frame.
        if(state == EnemyBehaviour.ENEMY_STATE_CHASING)
        {
            chasingTimeCurrent += Time.deltaTime;

            if(entityMain.PlayerIsInBackToWanderArea() || (chasingTimeCurrent > chasingTimeNext))
            {
                SetState(EnemyBehaviour.ENEMY_STATE_FAR_WANDER_BACK);

                IncrementAttackAndDropIdleSoundTimes();
                return;
            }
            else if(entityMain.PlayerIsInAttackArea())
            {
                // This only leads into the retreat, through SetState's attacking redirect and the
                // ATTACKING branch below.
                SetState(EnemyBehaviour.ENEMY_STATE_ATTACKING);

                IncrementAttackAndDropIdleSoundTimes();
                return;
            }

            if(wasMoving && !isMoving)
            {
                SetState(EnemyBehaviour.ENEMY_STATE_FAR_WANDER_BACK);

                IncrementAttackAndDropIdleSoundTimes();
                return;
            }

            timeToUpdateTurnCurr  += Time.deltaTime;

            IncrementAttackAndDropIdleSoundTimes();

            // Both branches move toward the opponent; the turn is added only once the turn timer
            // has been reached.
            if(timeToUpdateTurnCurr >= timeToUpdateTurn)
            {
                GotoCurrentOponent();
                TurntoCurrentOponent();
            }
            else
                GotoCurrentOponent();
        }
        else if(state == EnemyBehaviour.ENEMY_STATE_ATTACKING)
        {
            SetState(EnemyBehaviour.ENEMY_STATE_RETREAT);
        }
        else if(state == EnemyBehaviour.ENEMY_STATE_ATTACKING_IDLE)
        {
            SetState(EnemyBehaviour.ENEMY_STATE_ATTACKING_WANDERING);
        }
        else if(state == EnemyBehaviour.ENEMY_STATE_RETREAT)
        {
            wanderBackTimeCurrent  += Time.deltaTime;
            // When the retreat time is up, the distance to the player decides the next state.
            if(wanderBackTimeCurrent >= wanderBackTimeNext)
            {
                CalculateNextActionFromDistance();
                IncrementAttackAndDropIdleSoundTimes();
            }
            else
            {
                IncrementAttackAndDropIdleSoundTimes();
                if (entityMain.IsStucked())
                {
                    stuckedCheckCurrentTime += Time.deltaTime;
                    if (stuckedCheckCurrentTime > stuckedCheckTime)
                    {
                        // Move in the opposite direction but tries to get itself away from the player
                        // This gets it away from walls for a while
                        SetAngleLookingWT(angleLookingWT + 180 + UnityEngine.Random.Range(-45,45));
                        entityMain.Turn(angleLookingWT, false);
                        Goto(angleLooking);

                        stuckedCheckCurrentTime = 0f;
                    }
                }
            }
        }
        else
        {
            base.LateUpdate();
        }
    }

    public virtual bool IsInCameraView()
    {
        // Treated as visible when the player's X and Z position is within range 10 of the door's,
        // as CheckRange2D reports.
        return SymeriaUtils.CheckRange2D(PlayerController.GetPlayerRef().transform.position.x, PlayerController.GetPlayerRef().transform.position.z,
                                      transform.position.x, transform.position.z, 10);
    }

    public override void ReceiveHit()
    {
        // The mask is turned off before the death guard runs, so even hits on a dying door turn it
        // off.
        if(PlayerController.GetPlayerRef().HasMaskOn())
            PlayerController.GetPlayerRef().activeScroll.Deactivate();

        if(state == EnemyBehaviour.ENEMY_STATE_DIE ||
           state == EnemyBehaviour.ENEMY_STATE_DEATH || 
           entityMain.GetCurrentAnim() == "OutDoor")
            return;

        // A negative count means every scroll has been dropped, so this hit kills the door.
        if(scrollsQuantity <0)
        {
            SetState(EnemyBehaviour.ENEMY_STATE_DIE);
            return;
        }

        int classIndex = UnityEngine.Random.Range(0, droppableScrolls.Length);
        int angleSort;
        Vector3 newDir;
        bool has_place = false;
        RaycastHit hit;
        int count = 0;
        Vector3 traveltarget = PlayerController.GetPlayerRef().transform.position;;

        // Tries up to 20 random directions. Example: with slot 10, increment 15 and yaw 0, the
        // angle is 150 − 130 = 20°, newDir is about (0.94, 0, 0.34), and the candidate point is
        // dropDistance units away along it.
        while(!has_place && count < 20)
        {
            count++;
            angleSort = UnityEngine.Random.Range(0, 33);
            newDir = new Vector3(Mathf.Cos(((angleSort * dropAngleIncrement) - 130 - transform.eulerAngles.y) * Mathf.PI / 180),
                                 0,
                                 Mathf.Sin(((angleSort * dropAngleIncrement) - 130 - transform.eulerAngles.y) * Mathf.PI / 180));

            // A spot is accepted when a ray cast downward from it, at the door's height, hits the
            // Terrain layer within 10 units. If none of the 20 tries hits, traveltarget stays at
            // the player's position and the scroll slides toward the player.
            if(Physics.Raycast(transform.position + newDir * dropDistance, -Vector3.up, out hit, 10f, 1 << LayerMask.NameToLayer("Terrain")))
            {
                has_place = true;

                traveltarget = transform.position + newDir * dropDistance;
            }
        }
                
        // The scroll appears at the door, is lifted to height 1 and is then moved by LateUpdate.
        // The item and pickup voice fields all come from the same randomly chosen prototype.
        GameObject scroll = (GameObject)UnityEngine.Object.Instantiate(worldItemPrefab, transform.position, Quaternion.identity);
        WorldItem wi = (WorldItem)scroll.GetComponent(typeof(WorldItem));
        wi.item = ((WorldItem)droppableScrolls[classIndex].GetComponent(typeof(WorldItem))).item;
            
        scroll.transform.position = new Vector3(scroll.transform.position.x, 1f, scroll.transform.position.z);
        wi.soundOnPick = ((WorldItem)droppableScrolls[classIndex].GetComponent(typeof(WorldItem))).soundOnPick;
        wi.Finn_voiceOnPickIfLearned = ((WorldItem)droppableScrolls[classIndex].GetComponent(typeof(WorldItem))).Finn_voiceOnPickIfLearned;
        wi.Jake_voiceOnPickIfLearned = ((WorldItem)droppableScrolls[classIndex].GetComponent(typeof(WorldItem))).Jake_voiceOnPickIfLearned;
        scrollTraveling.Push(scroll);
        scrollTravelingPosition.Push(traveltarget);

        scrollsQuantity -= 1;

        // The base hit handling still runs after the drop.
        base.ReceiveHit();
    }

    public override void KnockBack(UnityEngine.Vector3 direction)
    {
        if(state == EnemyBehaviour.ENEMY_STATE_DIE ||
           state == EnemyBehaviour.ENEMY_STATE_DEATH || 
           entityMain.GetCurrentAnim() == "OutDoor")
            return;

        // The player is not actually attributed to EnemyBehaviour::KnockBack
        float kbFactor = PlayerController.GetPlayerRef().IsFinn() ? PlayerController.GetPlayerRef().knockBackFactor : PlayerController.GetPlayerRef().directCompanion.knockBackFactor;
        // This computes a target point, not a velocity. Example: at position (4, _, 2), with
        // direction (1, 0, 0) and a factor of 3, the target becomes X 7, Z 2.
        knockBackX = transform.position.x + direction.x * kbFactor;
        knockBackZ = transform.position.z + direction.z * kbFactor;

        SetState(EnemyBehaviour.ENEMY_STATE_KNOCKBACK);
    }
}
