/*
 * Penny steals instead of damaging: each landed attack takes a random inventory item and flies its
 * world copy to her, and dying drops everything taken in a fan around her. SetState handles the
 * states it customizes and hands the rest to EnemyBehaviour; LateUpdate runs her chase, attack and
 * retreat loop and returns her to waiting when the player is out of range. An occlusion object is
 * kept beside her and rebuilt on each return to waiting.
 */
using UnityEngine;

public class PennyEnemyBehaviour : EnemyBehaviour {
	public GameObject occlusionObjectPrefab;
	public float retreatTime = 10;
	
	public GameObject worldItemPrefab;
	
	GameObject occlusionObject;
	UnityScript.Lang.Array stolenScrolls = new UnityScript.Lang.Array ();
	
	public float dropAngleIncrement = 15;
	public float dropDistance = 1.3f;
	
	private float stuckedCheckCurrentTime;
	private float stuckedCheckTime = 0.3f;
	
	/// <summary>
	/// World copy of the latest stolen item while it flies to Penny; null otherwise.
	/// </summary>
	private GameObject scrollTraveling;
	private Vector3 scrollTravelingPosition;
	
	public override void StartInUpdate(){
		base.StartInUpdate();
		if(occlusionObject == null){
			occlusionObject = (GameObject)Instantiate(occlusionObjectPrefab, this.transform.position,Quaternion.Euler(270, 180, 0));
			Vector3 occlusionPosition = occlusionObject.transform.position;
			// The occlusion object is dropped to y = 0 and shifted by -0.7 on x and -0.5 on z, and
			// Penny faces a fixed 120 degrees; the waiting state repeats these steps.
			occlusionPosition.y = 0;
			occlusionPosition.x -= 0.7f;
			occlusionPosition.z -= 0.5f;
			occlusionObject.transform.position = occlusionPosition;
			this.transform.rotation = Quaternion.Euler(0, 120, 0);
			occlusionObject.transform.parent = GameObject.Find("LocalAssets").transform;
		}
	}
	
	public override void SetState(int newState){
		// States handled here clear useSuper and end in the shared tail below; all others, DIE
		// included, go to the base SetState.
		bool useSuper = true;
		if (newState == ENEMY_STATE_DIE){
				dropDeathEffectTime = 0.45f;
				for(int item = 0; item<stolenScrolls.Count;item++){
					// Items fan out 15 degrees apart starting from -90: item 0 lands 1.3 units
					// along -z, item 1 at -75 degrees lands about (0.34, 0, -1.26) from Penny.
					Vector3 directionV = new Vector3 (Mathf.Cos((item*dropAngleIncrement-90)*Mathf.PI/180),0,Mathf.Sin((item*dropAngleIncrement-90)*Mathf.PI/180));
					GameObject objectInstance = (GameObject)Instantiate(worldItemPrefab, this.transform.position+(directionV*dropDistance),Quaternion.identity);
					WorldItem wObjectInstance = (WorldItem)objectInstance.GetComponent(typeof(WorldItem));
					wObjectInstance.item = (ItemBase)stolenScrolls[item];
					WorldItem wObjecPickUpEnb = (WorldItem)objectInstance.GetComponent(typeof(WorldItem));
					wObjecPickUpEnb.pickUpDisabled = false; 
					RaycastHit hit;
					// The ray is cast below Penny, not below each item; with no Terrain within 10
					// units there, every item is placed on Penny's position instead of the fan.
					if (!Physics.Raycast (this.transform.position + new Vector3(0,0.1f,0), -Vector3.up, out hit, 10, 1 <<LayerMask.NameToLayer("Terrain"))){
						objectInstance.transform.position = this.transform.position;
					}
				}	
		}else if (newState == ENEMY_STATE_WAITING){
				if (entityMain.GetCurrentAnim() != idleAnim){
					PlayAnim(idleAnim);
					entityMain.SetAnimTime(Random.Range(0,entityMain.GetCurrentAnimDuration()));
				}
				entityMain.ActivateTriggerArea();
				entityMain.SetTriggerAreaType(EntityTriggerAreaCheck.TRIGGER_AREA_TYPE_WAIT_FOR_PLAYER);
				entityMain.StopGoto();
				// Outside DEATH, the occlusion object is destroyed and rebuilt at Penny's current
				// position.
				if(state != ENEMY_STATE_DEATH){
					Destroy (occlusionObject);
					occlusionObject = null;
					occlusionObject = (GameObject)Instantiate(occlusionObjectPrefab, this.transform.position,Quaternion.Euler(270, 180, 0));
					Vector3 occlusionPosition = occlusionObject.transform.position;
					occlusionPosition.y = 0;
					occlusionPosition.x -= 0.7f;
					occlusionPosition.z -= 0.5f;
					occlusionObject.transform.position = occlusionPosition;
					this.transform.rotation = Quaternion.Euler(0, 120, 0);
					occlusionObject.transform.parent = GameObject.Find("LocalAssets").transform;	
				}			
				useSuper=false;
		}else if (newState == ENEMY_STATE_ATTACKING){
				entityMain.StopGoto();
				wanderBackTimeCurrent = 0;
				TurntoCurrentOponent();
				tempHitImpacts=false;
				// Attacking needs IsLadyOn false, no swimming, and room under maxAttackers: 0
				// means no cap, staying in ATTACKING allows a count equal to the cap since Penny
				// is already counted, and a new entry needs it below the cap. With a cap of 2 and
				// two already hitting, a new entry becomes ATTACKING_WANDERING.
				if (!PlayerController.GetPlayerRef().IsLadyOn() && !PlayerController.GetPlayerEntity().IsSwimming()
				&& (maxAttackers == 0 || ((state==newState && CurrentOponentEnemies () <= maxAttackers) || (state!=newState && CurrentOponentEnemies () < maxAttackers)))){
					// Counters and the hitting slot are reset only on a fresh attack or a changed
					// opponent, with the old opponent's count decremented first.
					if (state != ENEMY_STATE_ATTACKING || (newState == state && attackedOponent != currentOponent)){
						if (state == newState)DecrementEnemiesHitting(attackedOponent);
						attackTimeCurrent = 0;
						CurrentOponentIncrementEnemiesHitting();
						attackedOponent = currentOponent;
						attackRepeatTimesCurrent = 0;
						attackRepeatTimesNext = Random.Range(attackRepeatTimesMin,attackRepeatTimesMax);
					}
					// The random index also selects the damage time that LateUpdate reads from
					// hitAnimationsTimeToDamage.
					currentHitAnimIndex = Random.Range(0,attackAnims.Length);
					string toPlay = attackAnims[currentHitAnimIndex];
					PlayAnim(toPlay);
					entityMain.PlaySoundAtObject(this.gameObject, attackSounds.SetAndGetNewSound());
				}else{
					newState = ENEMY_STATE_ATTACKING_WANDERING;
				}
				useSuper=false;
		}else if (newState == ENEMY_STATE_ATTACKING_IDLE){
				newState = ENEMY_STATE_ATTACKING_WANDERING;
				useSuper=false;
		}else if (newState == ENEMY_STATE_RETREAT){
				if (entityMain.GetCurrentAnim() != "Run_Escape")
					PlayAnim ("Run_Escape");
				SearchFor(GetWanderAngleBack());
				wanderBackTimeNext = retreatTime;
				useSuper=false;
		}else if (newState == ENEMY_STATE_HIT){
				entityMain.StopGoto();
				PlayAnim ("Hit_A");
				useSuper=false;
		}
		if(!useSuper){
			particlesMove.emit = false;
			// Leaving ATTACKING, including through the redirect to ATTACKING_WANDERING, releases
			// Penny's slot in the opponent's hitting count.
			if (state == ENEMY_STATE_ATTACKING && newState != state){
				DecrementEnemiesHitting(attackedOponent);
				attackedOponent = null;
			}
			state = newState;
		}else 
			base.SetState(newState);
	}
	
	public override void LateUpdate(){
		if(scrollTraveling != null){
			// A factor of deltaTime*9 closes about 15% of the gap per frame at 60 fps; the copy is
			// destroyed once within 0.1 units on x/z.
			scrollTraveling.transform.position = Vector3.Lerp(scrollTraveling.transform.position, this.transform.position, Time.deltaTime*9);
			if((new Vector2(scrollTraveling.transform.position.x,scrollTraveling.transform.position.z)-new Vector2(this.transform.position.x,this.transform.position.z)).magnitude< 0.1f){
				Destroy(scrollTraveling);
				scrollTraveling = null;
			}
		}
		if (state == ENEMY_STATE_CHASING || state == ENEMY_STATE_ATTACKING || state == ENEMY_STATE_ATTACKING_WANDERING || state == ENEMY_STATE_FAR_WANDER){
			if (!IsInCameraView()){
				SetState (ENEMY_STATE_WAITING);
				return;
			}
		}
		if (state == ENEMY_STATE_DIE){
			deadTimer+= Time.deltaTime;
			Debug.Log (deadTimer);
			// Fires when the timer passes dropDeathEffectTime or when the animation ends first;
			// -99999 then keeps both conditions false, so the effect and treasure drop are not
			// repeated.
			if (deadTimer >= dropDeathEffectTime || (!entityMain.CurrentAnimIsPlaying() && deadTimer >= 0)){
				deadTimer = -99999;
				Destroy (GlobalEffectManager.Get().DropCommonEffect(CommonEffectsEnum.PENNY,Quaternion.identity,new Vector3(0,0,0),this.transform.position),1.0f);
				EntityManager.getManager().DropTreasure(entityMain);
			}
			if (!entityMain.CurrentAnimIsPlaying()){
				SetState (ENEMY_STATE_DEATH);			
			}
			return;
		}
		bool returnVal = LateUpdateCommon();
		if (returnVal == true){
			IncrementAttackAndDropIdleSoundTimes();
			return;
		}
		bool wasMoving = isMoving;
		isMoving = entityMain.IsMoving();
		if (state == ENEMY_STATE_CHASING){

			chasingTimeCurrent+=Time.deltaTime;
			// Priority: give up on the back-to-wander area or an overlong chase, then attack, then
			// give up if movement just stopped, else keep following.
			if (entityMain.PlayerIsInBackToWanderArea() || chasingTimeCurrent>chasingTimeNext){
				SetState(ENEMY_STATE_FAR_WANDER_BACK);
				IncrementAttackAndDropIdleSoundTimes();
			}else if (entityMain.PlayerIsInAttackArea()) {
		 		SetState (ENEMY_STATE_ATTACKING);
	 			IncrementAttackAndDropIdleSoundTimes();
		 	}else if (wasMoving && !isMoving) {
		 		SetState (ENEMY_STATE_FAR_WANDER_BACK);
	 			IncrementAttackAndDropIdleSoundTimes();
		 	}else{
				timeToUpdateTurnCurr+=Time.deltaTime;
				IncrementAttackAndDropIdleSoundTimes();
				if (timeToUpdateTurnCurr>=timeToUpdateTurn){
					GotoCurrentOponent();	
					TurntoCurrentOponent();
				}else
					GotoCurrentOponent();
			}
		}else if (state == ENEMY_STATE_ATTACKING) {
			attackingWanderingCurrentRepetitions=0;
			attackingIdleCurrentRepetitions=0;
			// tempHitImpacts, reset on entering ATTACKING, lets Attack fire once per animation
			// after its damage time.
			if (!System.Convert.ToBoolean(tempHitImpacts) && entityMain.GetCurrentAnimTime()>hitAnimationsTimeToDamage[currentHitAnimIndex]){
				Attack();
				tempHitImpacts=true;
			}
			if (!entityMain.PlayerIsInAttackArea()) {
		 		SetState (ENEMY_STATE_ATTACKING_WANDERING);
	 		}
	 		IncrementAttackAndDropIdleSoundTimes();
	 		// Checked after the range test, so an animation that ends in the same frame the player
	 		// leaves yields RETREAT.
	 		if (!entityMain.CurrentAnimIsPlaying()){
				SetState (ENEMY_STATE_RETREAT);
			}
		}else if (state == ENEMY_STATE_ATTACKING_IDLE){
			SetState(ENEMY_STATE_ATTACKING_WANDERING);
		}else if (state == ENEMY_STATE_RETREAT){
			wanderBackTimeCurrent+=Time.deltaTime;
			if (wanderBackTimeCurrent>=wanderBackTimeNext){
				CalculateNextActionFromDistance();
				IncrementAttackAndDropIdleSoundTimes();
			}else{
				IncrementAttackAndDropIdleSoundTimes();
				// When stuck for over 0.3 s, Penny turns by 90, 180 or 270 degrees, as integer
				// Random.Range(1,4) gives 1 to 3.
				if (entityMain.IsStucked()){
					stuckedCheckCurrentTime+=Time.deltaTime;
					if (stuckedCheckCurrentTime>stuckedCheckTime){
						SetAngleLookingWT(angleLookingWT + (90 * Random.Range(1,4)));
						entityMain.Turn(angleLookingWT, false);
						Goto(angleLooking);
						stuckedCheckCurrentTime = 0;
					}
				}
			}
		}else
			base.LateUpdate();
	}
	
	public virtual bool IsInCameraView(){
		// Uses only the player and enemy x/z positions with a range of 10, not the camera itself.
		return (SymeriaUtils.CheckRange2D(PlayerController.GetPlayerRef().transform.position.x,PlayerController.GetPlayerRef().transform.position.z,transform.position.x,transform.position.z,10));
	}
	
	public override void Attack(){
		attacksDone++;
		// No damage is dealt; an item is stolen only if the inventory has any, while attacksDone
		// counts every call.
		if (PlayerInventory.getInventory().HasItems()){
			ItemBase item = PlayerInventory.getInventory().GetRandomItem();
			stolenScrolls.Push(item);
			PlayerInventory.getInventory().RemoveItem(item);
			scrollTraveling = (GameObject)Instantiate(worldItemPrefab, PlayerController.GetPlayerRef().transform.position,Quaternion.identity);
			WorldItem scrollInstance = (WorldItem)scrollTraveling.GetComponent(typeof(WorldItem));
			scrollInstance.item = (ItemBase)stolenScrolls[stolenScrolls.Count-1];
			Vector3 travelingPosition = scrollTraveling.transform.position;
			// The copy starts at the player, raised to y = 1, and LateUpdate carries it to Penny.
			travelingPosition.y = 1;
			scrollTraveling.transform.position = travelingPosition;
			scrollTravelingPosition = scrollTraveling.transform.position;
			
		}
	} 
	
	public override void CalculateNextActionAfterHit(){
		previousState = ENEMY_STATE_RETREAT;
		attackTimeCurrent = attackFrequency + 1; //For an instance attack if called from late-update
		base.CalculateNextActionAfterHit();
	}
	
	public override void CalculateNextActionAfterKnockback(){
		// A living Penny attacks if the player is alive and otherwise idles; a dead one enters
		// DIE, which drops the stolen items.
		if (!components.IsDead()){
			if (!PlayerController.GetPlayerRef().components.IsDead()){
				SetState(ENEMY_STATE_ATTACKING);
			}else{
				SetState(ENEMY_STATE_IDLE);
			}
		}else{
			SetState(ENEMY_STATE_DIE);
		}
	}
	
}
