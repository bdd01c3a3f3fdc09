/*
 * Runs an enemy that waits hidden and asleep until the player comes near, then either gets an
 * interaction component or turns aggressive and runs the combat states inherited from
 * EnemyBehaviour. SetState does each state's one-time setup (animation, movement, timers), and
 * LateUpdate advances those timers every frame and picks the next state. The two share the
 * transformed flag: until GetAggresive sets it, combat states are either redirected to hiding or
 * skip their setup, and damage is ignored. The triggered flag makes the transform-area roll happen
 * at most once per instance.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class MimicMonsterEnemyBehaviour : EnemyBehaviour
{
	/// <summary>
	/// Seconds the player must spend in the eyes area while this is hiding before the roll for
	/// showing eyes.
	/// </summary>
	public float showingEyesInterval;
	/// <summary>
	/// Seconds the looking state lasts before LateUpdate returns to hiding.
	/// </summary>
	public float showingEyesDuration;
	/// <summary>
	/// Percent chance compared with an integer roll of 0..99 using "&lt;", so 30 gives exactly 30
	/// of 100 outcomes.
	/// </summary>
	public float showingEyesChance;
	/// <summary>
	/// Compared with an integer roll of 0..99 using "&lt;=", so the default 10 passes on 0..10,
	/// which is 11 of 100 outcomes.
	/// </summary>
	public float chanceOfInteraction;
	/// <summary>
	/// Time spent in the looking state, reset each time that state is entered.
	/// </summary>
	private float showingEyesCurrentDuration;
	/// <summary>
	/// Time the player has spent in the eyes area while hiding, reset each time hiding is entered.
	/// </summary>
	private float showingEyesCurrentInterval;
	/// <summary>
	/// Set only by GetAggresive and never cleared here; gates combat setup, combat updates and
	/// DoDamage.
	/// </summary>
	private bool transformed;
	/// <summary>
	/// Set on the first frame the player is in the transform area, so the interaction roll runs
	/// only once.
	/// </summary>
	private bool triggered;

	public MimicMonsterEnemyBehaviour()
	{
		this.showingEyesInterval = 4f;
		this.showingEyesDuration = 1f;
		this.showingEyesChance = 30f;
		this.chanceOfInteraction = 10f;
	}

	/// <summary>
	/// Every branch that does not return falls through to the shared tail, which stops move
	/// particles, releases the attack slot when leaving ATTACKING, and stores the new state.
	/// </summary>
	public override void SetState(int newState)
	{
        int stateToSet = newState;
		if (stateToSet == ENEMY_STATE_WAITING)
		{
			if (entityMain.GetCurrentAnim() != idleAnim)
			{
				PlayAnim(idleAnim);
				// Starts the idle loop at a random point of its length rather than at its start.
				entityMain.SetAnimTime(UnityEngine.Random.Range(0, entityMain.GetCurrentAnimDuration()));
			}
			entityMain.ActivateTriggerArea();
			entityMain.SetTriggerAreaType(EntityTriggerAreaCheck.TRIGGER_AREA_TYPE_WAIT_FOR_PLAYER);
			entityMain.StopGoto();
			// Integer Range(0, 3) yields 0, 1 or 2 with equal chance, picking a heading of π,
			// π−π/4 or π+π/4 radians.
			int turnChoice = UnityEngine.Random.Range(0, 3);
			switch (turnChoice)
			{
				case 0:
				{
					Turnto(Mathf.PI);
					break;
				}
				case 1:
				{
					Turnto(2.356194f);
					break;
				}
				case 2:
				{
					Turnto(3.926991f);
					break;
				}
			}
		}
		else if (stateToSet == ENEMY_STATE_DIE)
		{
			// Picks a random death animation; with an empty deathAnims, Range(0, 0) gives 0 and
			// the index throws.
			PlayAnim(deathAnims[UnityEngine.Random.Range(0, deathAnims.Length)]);
			entityMain.StopGoto();
			entityMain.TurnOffCollisionCheck();
			AudioManager.Get().playSound3D(PlayerController.getPlayer(), deathSound);
			entityMain.StopEmittingAllAnimatorParticleSystems();
			if (PlayerController.GetPlayerRef().HasMaskOn())
			{
				PlayerController.GetPlayerRef().activeScroll.Deactivate();
			}
		}
		else if (stateToSet == ENEMY_STATE_DEATH)
		{
			GlobalEffectManager.Get().DropDeathExplosionEffect(base.transform.position, deathExplosionType);
			// Disables the object and all its children, so no further updates run on it.
			transform.gameObject.SetActiveRecursively(false);
		}
		else if (stateToSet == ENEMY_STATE_FAR_IDLE)
		{
			if (this.transformed)
			{
				if (entityMain.GetCurrentAnim() != idleAnim)
				{
					PlayAnim(idleAnim);
				}
				entityMain.StopGoto();
				TurntoCurrentOponent();
				this.idleTimeCurrent = 0f;
				// Idle length is a float drawn between idleTimeMin and idleTimeMax; LateUpdate
				// compares idleTimeCurrent against it.
				this.idleTimeNext = UnityEngine.Random.Range(this.idleTimeMin, this.idleTimeMax);
			}
			else
			{
				SetState(ENEMY_STATE_HIDDING);
			}
		}
		else if (stateToSet == ENEMY_STATE_FAR_WANDER)
		{
			if (this.transformed)
			{
				if (entityMain.GetCurrentAnim() != moveAnim)
				{
					PlayAnim(moveAnim);
				}
				SearchFor(this.GetWanderAngle());
				this.wanderTimeCurrent = 0f;
				this.wanderTimeNext = UnityEngine.Random.Range(this.wanderTimeMin, this.wanderTimeMax);
			}
			else
			{
				SetState(ENEMY_STATE_HIDDING);
			}
		}
		else if (stateToSet == ENEMY_STATE_FAR_WANDER_BACK)
		{
			// Has no untransformed branch: while hidden, only the shared tail runs for this state.
			if (this.transformed)
			{
				if (entityMain.GetCurrentAnim() != moveAnim)
				{
					PlayAnim(moveAnim);
				}
				SearchFor(this.GetWanderAngleBack());
				this.wanderBackTimeCurrent = 0f;
				this.wanderBackTimeNext = UnityEngine.Random.Range(this.wanderBackTimeMin, this.wanderBackTimeMax);
			}
		}
		else if (stateToSet == ENEMY_STATE_IDLE)
		{
			if (entityMain.GetCurrentAnim() != idleAnim)
			{
				// A transformed mimic uses the combat idle animation instead of idleAnim.
				var animName = this.transformed ? "IdleCombat" : idleAnim;
				PlayAnim(animName);
				entityMain.SetAnimTime(UnityEngine.Random.Range(0, entityMain.GetCurrentAnimDuration()));
			}
			entityMain.StopGoto();
		}
		else if (stateToSet == ENEMY_STATE_WANDERING)
		{
			if (this.transformed)
			{
				if (entityMain.GetCurrentAnim() != moveAnim)
				{
					PlayAnim(moveAnim);
				}
				SearchFor(this.GetWanderAngle());
				this.wanderTimeCurrent = 0f;
				this.wanderTimeNext = UnityEngine.Random.Range(this.wanderTimeMin, this.wanderTimeMax);
			}
		}
		else if (stateToSet == ENEMY_STATE_CHASING)
		{
			if (this.transformed)
			{
				// An invisible player cannot be chased: wander setup runs instead, and the return
				// leaves that nested call's state in place.
				if (PlayerController.GetPlayerRef().invisible)
				{
					SetState(ENEMY_STATE_WANDERING);
					return;
				}
				if (entityMain.GetCurrentAnim() != moveAnim)
				{
					PlayAnim(moveAnim);
				}
				SearchForCurrentOponent();
				this.chasingTimeCurrent = 0f;
				this.chasingTimeNext = UnityEngine.Random.Range(this.chaseTimeMin, this.chaseTimeMax);
			}
			else
			{
				SetState(ENEMY_STATE_HIDDING);
			}
		}
		else if (stateToSet == ENEMY_STATE_ATTACKING)
		{
			if (this.transformed)
			{
				entityMain.StopGoto();
				TurntoCurrentOponent();
				this.tempHitImpacts = false;
				this.attackTimeCurrent = 0f;
				// A maxAttackers of 0 means no cap. Re-entering ATTACKING already counts this
				// enemy, hence "<="; a new attacker needs a free slot, hence "<". With a cap of 2
				// and 2 hitters, a re-entry passes (2 <= 2) and a newcomer is refused (2 < 2 is
				// false).
				if (maxAttackers == 0 || (state == newState && CurrentOponentEnemies() <= maxAttackers) || (state != newState && CurrentOponentEnemies() < maxAttackers))
				{
					// On a fresh engagement, or a re-entry against a different opponent, the old
					// slot is released, a slot is taken on the current opponent, and a new repeat
					// count is drawn.
					if (state != EnemyBehaviour.ENEMY_STATE_ATTACKING || (state == newState && attackedOponent != currentOponent))
					{
						if (state == newState)
						{
							DecrementEnemiesHitting(attackedOponent);
						}
						this.attackTimeCurrent = 0f;
						CurrentOponentIncrementEnemiesHitting();
						attackedOponent = currentOponent;
						this.attackRepeatTimesCurrent = 0;
						this.attackRepeatTimesNext = UnityEngine.Random.Range(this.attackRepeatTimesMin, this.attackRepeatTimesMax);
					}
					// The chosen index also selects the damage time in hitAnimationsTimeToDamage,
					// so that array needs at least as many entries as attackAnims.
					this.currentHitAnimIndex = UnityEngine.Random.Range(0, attackAnims.Length);
					var attackAnim = this.attackAnims[this.currentHitAnimIndex];
					PlayAnim(attackAnim);
					entityMain.PlaySoundAtObject(base.gameObject, attackSounds.SetAndGetNewSound());
				}
				else
				{
					// When the cap is full, the fallback state is set with its setup.
					SetState(NextAttackingState());
					// Returning keeps the state set by the nested call; falling through would
					// overwrite it with ATTACKING.
					return;
				}
			}
		}
		else if (stateToSet == ENEMY_STATE_ATTACKING_IDLE)
		{
			if (this.transformed)
			{
				if (entityMain.GetCurrentAnim() != idleAnim)
				{
					PlayAnim(idleAnim);
					entityMain.SetAnimTime(UnityEngine.Random.Range(0, entityMain.GetCurrentAnimDuration()));
				}
				entityMain.StopGoto();
				TurntoCurrentOponent();
				this.idleTimeCurrent = 0f;
				this.idleTimeNext = UnityEngine.Random.Range(this.idleTimeMin, this.idleTimeMax);
			}
		}
		else if (stateToSet == ENEMY_STATE_ATTACKING_WANDERING)
		{
			if (this.transformed)
			{
				if (entityMain.GetCurrentAnim() != moveAnim)
				{
					PlayAnim(moveAnim);
				}
				SearchFor(this.GetWanderAngle());
				this.wanderTimeCurrent = 0f;
				this.wanderTimeNext = UnityEngine.Random.Range(this.wanderTimeMin, this.wanderTimeMax);
			}
		}
		else if (stateToSet == ENEMY_STATE_HIDDING)
		{
			if (entityMain.GetCurrentAnim() != "IdleSleeping")
			{
				PlayAnim("IdleSleeping");
				entityMain.SetAnimTime(UnityEngine.Random.Range(0, entityMain.GetCurrentAnimDuration()));
			}
			entityMain.StopGoto();
			// Resetting here means a full interval must build up again before the next eyes roll.
			this.showingEyesCurrentInterval = 0f;
		}
		else if (stateToSet == ENEMY_STATE_LOOKING)
		{
			if (entityMain.GetCurrentAnim() != "IdleLooking")
			{
				PlayAnim("IdleLooking");
				entityMain.SetAnimTime(UnityEngine.Random.Range(0, entityMain.GetCurrentAnimDuration()));
			}
			entityMain.StopGoto();
			this.showingEyesCurrentDuration = 0f;
		}
		else if (stateToSet == ENEMY_STATE_DANCING)
		{
			if (this.transformed)
			{
				// LateUpdate ends the dance once this passes one second.
				this.dancingTime = 0;
				entityMain.StopGoto();
				if (entityMain.GetCurrentAnim() != "Dance")
				{
					PlayAnim("Dance");
				}
			}
			else
			{
				SetState(ENEMY_STATE_HIDDING);
			}
		}
		else if (stateToSet == ENEMY_STATE_KNOCKBACK)
		{
			// Only stops pathing; LateUpdate moves the body toward the knockback target.
			entityMain.StopGoto();
		}
		particlesMove.emit = false;
		// Re-entering ATTACKING keeps the slot; any other change frees it on the opponent last
		// attacked.
		if (state == EnemyBehaviour.ENEMY_STATE_ATTACKING && newState != state)
		{
			DecrementEnemiesHitting(attackedOponent);
			attackedOponent = null;
		}
		state = newState;
	}

	public override void LateUpdate()
	{
		// While the animation machine has control, no timers advance and no transitions happen.
		if (entityMain.animationMachineHasControl)
		{
			return;
		}
		IncrementAttackAndDropIdleSoundTimes();
		if (entityMain.PlayerIsInTransformArea() && !this.triggered)
		{
			this.triggered = true;
			// On a pass the interaction component is added and updating continues below; otherwise
			// the mimic transforms and the rest of this frame is skipped.
			if (UnityEngine.Random.Range(0, 100) <= this.chanceOfInteraction)
			{
				base.gameObject.AddComponent(typeof(MimicInteractuable));
			}
			else
			{
				GetAggresive();
				return;
			}
		}
		if (state == EnemyBehaviour.ENEMY_STATE_HIDDING)
		{
			if (entityMain.PlayerIsInEyesArea())
			{
				// Time builds up only while the player stays in the eyes area. With the defaults,
				// about four seconds of presence lead to a 30% roll for looking, and a failed roll
				// calls ResetState.
				this.showingEyesCurrentInterval += UnityEngine.Time.deltaTime;
				if (this.showingEyesCurrentInterval > this.showingEyesInterval)
				{
					if (UnityEngine.Random.Range(0, 100) < this.showingEyesChance)
					{
						SetState(EnemyBehaviour.ENEMY_STATE_LOOKING);
					}
					else
					{
						ResetState();
					}
				}
			}
		}
		else
		{
			if (state == EnemyBehaviour.ENEMY_STATE_LOOKING)
			{
				this.showingEyesCurrentDuration += UnityEngine.Time.deltaTime;
				// With the default duration, the eyes show for about one second before hiding
				// resumes.
				if (this.showingEyesCurrentDuration > this.showingEyesDuration)
				{
					SetState(EnemyBehaviour.ENEMY_STATE_HIDDING);
				}
			}
			else
			{
				// A true result from the shared base update ends this frame's work.
				if (LateUpdateCommon())
				{
					return;
				}
				// Moving last frame but not now counts as blocked, which several states below
				// answer by wandering back.
				bool wasMoving = isMoving;
				isMoving = entityMain.IsMoving();
				if (state == EnemyBehaviour.ENEMY_STATE_FAR_IDLE)
				{
					if (this.transformed)
					{
						this.idleTimeCurrent += UnityEngine.Time.deltaTime;
						if (this.idleTimeCurrent >= this.idleTimeNext)
						{
							CalculateNextActionFromDistance();
						}
					}
					else
					{
						SetState(EnemyBehaviour.ENEMY_STATE_HIDDING);
					}
				}
				else
				{
					if (state == EnemyBehaviour.ENEMY_STATE_IDLE)
					{
						this.idleTimeCurrent += UnityEngine.Time.deltaTime;
						UpdateCurrentOponent();
						if (this.idleTimeCurrent >= this.idleTimeNext)
						{
							if (entityMain.PlayerIsInAttackArea())
							{
								SetState(NextAttackingState());
							}
							else
							{
								CalculateNextActionFromDistance();
							}
						}
					}
					else
					{
						if (state == EnemyBehaviour.ENEMY_STATE_FAR_WANDER_BACK)
						{
							if (this.transformed)
							{
								this.wanderBackTimeCurrent += UnityEngine.Time.deltaTime;
								if (this.wanderBackTimeCurrent >= this.wanderBackTimeNext)
								{
									CalculateNextActionFromDistance();
								}
							}
							else
							{
								SetState(EnemyBehaviour.ENEMY_STATE_HIDDING);
							}
						}
						else
						{
							// CLOSE_WANDER is updated like FAR_WANDER even though SetState has no
							// setup branch for it.
							if (state == EnemyBehaviour.ENEMY_STATE_FAR_WANDER || state == EnemyBehaviour.ENEMY_STATE_CLOSE_WANDER)
							{
								if (this.transformed)
								{
									this.wanderTimeCurrent += UnityEngine.Time.deltaTime;
									if (this.wanderTimeCurrent >= this.wanderTimeNext)
									{
										CalculateNextActionFromDistance();
									}
									else
									{
										if (wasMoving && !isMoving)
										{
											SetState(EnemyBehaviour.ENEMY_STATE_FAR_WANDER_BACK);
										}
									}
								}
								else
								{
									SetState(EnemyBehaviour.ENEMY_STATE_HIDDING);
								}
							}
							else
							{
								if (state == EnemyBehaviour.ENEMY_STATE_CHASING)
								{
									this.chasingTimeCurrent += UnityEngine.Time.deltaTime;
									// Chasing ends when the player reaches the back-to-wander area
									// or the drawn chase time runs out.
									if (entityMain.PlayerIsInBackToWanderArea() || this.chasingTimeCurrent > this.chasingTimeNext)
									{
										SetState(EnemyBehaviour.ENEMY_STATE_FAR_WANDER_BACK);
									}
									else
									{
										if (entityMain.PlayerIsInAttackArea())
										{
											SetState(NextAttackingState());
										}
										else
										{
											if (wasMoving && !isMoving)
											{
												SetState(EnemyBehaviour.ENEMY_STATE_FAR_WANDER_BACK);
											}
											else
											{
												// The opponent is followed every frame; turning to
												// face it is added once the counter reaches
												// timeToUpdateTurn.
												this.timeToUpdateTurnCurr += UnityEngine.Time.deltaTime;
												if (this.timeToUpdateTurnCurr >= this.timeToUpdateTurn)
												{
													GotoCurrentOponent();
													TurntoCurrentOponent();
												}
												else
												{
													GotoCurrentOponent();
												}
											}
										}
									}
								}
								else
								{
									if (state == EnemyBehaviour.ENEMY_STATE_ATTACKING)
									{
										// Clears the repetition counters for the idle and
										// wandering states that follow an attack.
										this.attackingWanderingCurrentRepetitions = 0;
										this.attackingIdleCurrentRepetitions = 0;
										// Damage is dealt once per swing, on the first frame the
										// animation passes its damage time; tempHitImpacts is
										// cleared again in the ATTACKING setup.
										if (!RuntimeServices.ToBool(this.tempHitImpacts) && entityMain.GetCurrentAnimTime() > this.hitAnimationsTimeToDamage[this.currentHitAnimIndex])
										{
											Attack();
											this.tempHitImpacts = true;
										}
										// When a swing finishes against a checkable opponent, the
										// repeat count grows. With attackRepeatTimesNext of 2, the
										// first finish calls ResetState and the second moves to
										// the next attacking state; an uncheckable opponent leaves
										// the state unchanged this frame.
										if (!entityMain.CurrentAnimIsPlaying())
										{
											UpdateCurrentOponent();
											if (CurrentOponentIsCheckable())
											{
												this.attackRepeatTimesCurrent += 1;
												if (this.attackRepeatTimesCurrent >= this.attackRepeatTimesNext)
												{
													SetState(NextAttackingState());
												}
												else
												{
													ResetState();
												}
											}
										}
									}
									else
									{
										if (state == EnemyBehaviour.ENEMY_STATE_ATTACKING_IDLE)
										{
											this.idleTimeCurrent += UnityEngine.Time.deltaTime;
											UpdateCurrentOponent();
											if (this.idleTimeCurrent >= this.idleTimeNext)
											{
												CalculateNextActionFromDistance();
											}
										}
										else
										{
											if (state == EnemyBehaviour.ENEMY_STATE_ATTACKING_WANDERING)
											{
												this.wanderTimeCurrent += UnityEngine.Time.deltaTime;
												if (this.wanderTimeCurrent >= this.wanderTimeNext)
												{
													CalculateNextActionFromDistance();
												}
												else
												{
													if (wasMoving && !isMoving)
													{
														SetState(EnemyBehaviour.ENEMY_STATE_FAR_WANDER_BACK);
													}
												}
											}
											else
											{
												if (state == EnemyBehaviour.ENEMY_STATE_WANDERING)
												{
													this.wanderTimeCurrent += UnityEngine.Time.deltaTime;
													if (this.wanderTimeCurrent >= this.wanderTimeNext)
													{
														CalculateNextActionFromDistance();
													}
													else
													{
														if (wasMoving && !isMoving)
														{
															SetState(EnemyBehaviour.ENEMY_STATE_FAR_WANDER_BACK);
														}
													}
												}
												else
												{
													if (state == EnemyBehaviour.ENEMY_STATE_DANCING)
													{
														this.dancingTime += UnityEngine.Time.deltaTime;
														// After one second of dancing the next action is
														// chosen; until then a random turn in [0, π) happens
														// whenever the counter shared with chasing reaches 4
														// seconds.
														if (this.dancingTime > 1)
														{
															this.timeToUpdateTurnCurr = 0;
															CalculateNextActionFromDistance();
														}
														else
														{
															this.timeToUpdateTurnCurr += UnityEngine.Time.deltaTime;
															if (this.timeToUpdateTurnCurr >= 4)
															{
																Turnto(UnityEngine.Random.Range(0, Mathf.PI));
																this.timeToUpdateTurnCurr = 0;
															}
														}
													}
													else
													{
														if (state == EnemyBehaviour.ENEMY_STATE_KNOCKBACK)
														{
															var oldPosition = base.transform.position;
															// Each frame covers deltaTime × 3 of the remaining
															// distance on X and Z (about 6% at 0.02 s) and keeps
															// the current height.
															base.transform.position = UnityEngine.Vector3.Lerp(base.transform.position, new UnityEngine.Vector3(this.knockBackX, base.transform.position.y, this.knockBackZ), UnityEngine.Time.deltaTime * 3);
															UnityEngine.Collider[] colliders = UnityEngine.Physics.OverlapSphere(new UnityEngine.Vector3(base.transform.position.x, base.transform.position.y + 1, base.transform.position.z), ((UnityEngine.CharacterController)base.GetComponent(typeof(UnityEngine.CharacterController))).radius);
                                                            UnityEngine.RaycastHit _hit;
															// The move is undone and knockback ends when the
															// sphere at the new spot overlaps more than one
															// collider, or when no Terrain-layer hit lies within
															// 10 units below. The "& 31" keeps the shift inside
															// 32 bits.
															if (colliders.Length > 1 || !UnityEngine.Physics.Raycast(base.transform.position + new UnityEngine.Vector3(0, 0.5f, 0), -UnityEngine.Vector3.up, out _hit, 10, (1 << (UnityEngine.LayerMask.NameToLayer("Terrain") & 31))))
															{
																base.transform.position = oldPosition;
																CalculateNextActionAfterKnockback();
															}
															// Knockback also ends once both X and Z are strictly
															// within 0.03 of the target.
															if (!(base.transform.position.x >= this.knockBackX + 0.03f))
															{
																if (!(base.transform.position.x <= this.knockBackX - 0.03f))
																{
																	if (!(base.transform.position.z >= this.knockBackZ + 0.03f))
																	{
																		if (!(base.transform.position.z <= this.knockBackZ - 0.03f))
																		{
																			CalculateNextActionAfterKnockback();
																		}
																	}
																}
															}
														}
														else
														{
															// Any state without an update branch only logs a
															// warning and stays as it is.
															print("WARNING!!! Updating an unknow state (" + state + ")");
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Sets transformed before choosing the next action, so the SetState calls that follow run
	/// their combat branches rather than redirecting to hiding.
	/// </summary>
	public virtual void GetAggresive()
	{
		this.transformed = true;
		PlayAnim("IdleCombat");
		CalculateNextActionFromDistance();
	}

	public override void KnockBack(UnityEngine.Vector3 direction)
	{
		// Uses the player's knockback factor when IsFinn is true, and otherwise the direct
		// companion's.
		float knockBackFactor = !PlayerController.GetPlayerRef().IsFinn() ? PlayerController.GetPlayerRef().directCompanion.knockBackFactor : PlayerController.GetPlayerRef().knockBackFactor;
		// The target is the current position plus direction × factor on X and Z; direction.y is
		// ignored.
		this.knockBackX = base.transform.position.x + direction.x * knockBackFactor;
		this.knockBackZ = base.transform.position.z + direction.z * knockBackFactor;
		SetState(EnemyBehaviour.ENEMY_STATE_KNOCKBACK);
	}

	public override void ReceiveHit()
	{
		// A hit leaves HP unchanged and only ends the player's active mask scroll.
		if (PlayerController.GetPlayerRef().HasMaskOn())
		{
			PlayerController.GetPlayerRef().activeScroll.Deactivate();
		}
	}

	public override void DoDamage(float damage)
	{
		// Damage is applied only after transforming, so a hidden mimic cannot lose HP.
		if (this.transformed)
		{
			components.AddOrSustractHP(-damage);
		}
	}

}
