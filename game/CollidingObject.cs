/*
 * A thrown or dropped object that flies along an effect's direction until it hits something or its
 * time runs out, then plays its impact visuals and removes itself. The manager creates it and
 * calls the setters (owner, effect, entity manager, weapon, callback) right away. Start runs
 * later, before the first frame, so those values are already set when it spawns the child visuals
 * and enters the working state. LateUpdate drives three states each frame: working (move and test
 * for hits), disappearing (shrink and slow down) and dying (wait for visuals to finish). Explode
 * is the single point where the impact effect is sent to the entity manager and the dying visuals
 * start.
 */
using UnityEngine;

[System.Serializable]
public class CollidingObject : MonoBehaviour {
	public Effect impactEffect ;
	public int impactEffectOriginalStyle ;
	public GameObject aliveAnimPrefab ;
	public string aliveAnim ;
	public GameObject[] aliveParticleSystemsPrefabs ;
	
	public GameObject aliveLightPrefab ;
	
	public GameObject deadAnimPrefab ;
	public string deadAnim ;
	public CollidingObjectDeadLocation deadAnimLocation ;
	public GameObject[] deadParticleSystemsPrefabs ;
	public CollidingObjectDeadLocation deadParticleSystemsLocation ;
	public GameObject deadLightPrefab ;
	/// <summary>
	/// Seconds over which the dead light's range fades from its prefab value to zero.
	/// </summary>
	public float deadLightDuration =  0.75f ;
	public CollidingObjectDeadLocation deadLightLocation ;


	/// <summary>
	/// Seconds the disappearing state takes to shrink scale, speed and alive light range to zero.
	/// </summary>
	public float dyingTimeDuration =  0.5f ;

	//Sound
	public SoundLibrary dropSound ;
	public SoundLibrary deadSound ;
	// manager
	public EntityManager entityManager ;
	
	/// <summary>
	/// State codes stored in state and compared in SetState, LateUpdate and IsAlive.
	/// </summary>
	private static int COLLIDING_OBJECT_STATE_WORKING =  0 ;
	private static int COLLIDING_OBJECT_STATE_DISSAPEARING =  1 ;
	private static int COLLIDING_OBJECT_STATE_DYING =  2 ;

	private Transform resourcesLocation ;
	private Transform aliveAnimator ;
	private Transform deadAnimator ;
	private Transform[] aliveParticleSystems ;
	private Transform[] deadParticleSystems ;
	private Transform aliveLight ;
	private Transform deadLight ;
	private GameObject owner ;
	private Weapon weapon ;
	private Vector3 direction ;
	private float moveSpeed ;
	private float liveDuration ;
	private float lifeTime ;
	/// <summary>
	/// Seconds spent in the disappearing state so far, measured against dyingTimeDuration.
	/// </summary>
	private float dyningStateTime ;
	/// <summary>
	/// Countdown for the dead light's fade, set to deadLightDuration in Explode.
	/// </summary>
	private float deadLightTime ;
	private int state ;
	/// <summary>
	/// Values captured on entering the disappearing state, used as the starting points for the
	/// linear shrink.
	/// </summary>
	private Vector3 lastScale ;
	private float lastMoveSpeed ;
	private float lastAliveLightRange ;
	private float lastDeadLightRange ;
	
	/// <summary>
	/// Collision sphere radius taken from the child area's scale in Start and used by CheckSphere
	/// in UpdateMovement.
	/// </summary>
	private float radius ;
	private Boo.Lang.ICallable onHitCallback  =  null ;

	public virtual void  Start (){
			var childArea = transform.Find("Areas/CollisionAreaRadial");
			// The radius is half the largest world scale axis of the radial collision area, so a
			// scale of (2, 1, 3) gives 3 * 0.5 = 1.5.
			if(childArea.transform.lossyScale.x > childArea.transform.lossyScale.y){
				if(childArea.transform.lossyScale.x > childArea.transform.lossyScale.z){
					radius = childArea.transform.lossyScale.x;
				}else{
					radius = childArea.transform.lossyScale.z;
				}
			}else{
				if(childArea.transform.lossyScale.y > childArea.transform.lossyScale.z){
					radius = childArea.transform.lossyScale.y;
				}else{
					radius = childArea.transform.lossyScale.z;
				}
			}
			radius = radius * 0.5f;
		// Instantiate prefabs childs
		GameObject newObject = null ;
		var i  =  0 ;
		// Every spawned visual is parented under the Resources child, so it moves with the object.
		resourcesLocation = transform.Find("Resources");
		// Alive Animator
		if (aliveAnimPrefab == null)
		{
			aliveAnimator = null ;
		}
		else {
			newObject = Instantiate(aliveAnimPrefab,transform.position,transform.rotation) as GameObject;
			aliveAnimator = newObject.transform ;
			aliveAnimator.localScale = aliveAnimPrefab.transform.localScale ;
			aliveAnimator.parent = resourcesLocation ;
			// An empty name or "none" leaves the alive animator spawned but not playing.
			if (!(aliveAnim ==  "") && (aliveAnim !=  "none"))
			{
				aliveAnimator.animation.Play(aliveAnim);
			}
		}
		// Alive Particle Systems
		aliveParticleSystems =  new Transform[aliveParticleSystemsPrefabs.Length] ;
		i  =  0 ;
		while (i < aliveParticleSystems.Length) {
			newObject = Instantiate(aliveParticleSystemsPrefabs[i],transform.position,transform.rotation) as GameObject;
			aliveParticleSystems[i] = newObject.transform ;
			aliveParticleSystems[i].parent = resourcesLocation.Find("AliveParticleSystems") ;
			i ++ ;
		}
		// Dead Particle Systems
		deadParticleSystems =  new Transform[deadParticleSystemsPrefabs.Length] ;
		i  =  0 ;
		while (i < deadParticleSystems.Length) {
			newObject = Instantiate(deadParticleSystemsPrefabs[i],transform.position,transform.rotation) as GameObject;
			deadParticleSystems[i] = newObject.transform ;
			deadParticleSystems[i].parent = resourcesLocation.Find("ExplodingParticleSystems") ;
			i ++ ;
		}
		// Alive Light
		if (aliveLightPrefab == null)
		{
			aliveLight = null ;
		}
		else {
			// Unlike the other visuals, the alive light is placed at the Resources child's
			// position, not at the object's own position.
			newObject = Instantiate(aliveLightPrefab,resourcesLocation.position,transform.rotation) as GameObject;
			aliveLight = newObject.transform ;
			aliveLight.parent = resourcesLocation.Find("AliveLight") ;
		}
		// Dead Light
		if (deadLightPrefab == null)
		{
			deadLight = null ;
		}
		else {
			newObject = Instantiate(deadLightPrefab,transform.position,transform.rotation) as GameObject;
			deadLight = newObject.transform ;
			deadLight.parent = resourcesLocation.Find("ExplodingLight") ;
		}
		SetState(COLLIDING_OBJECT_STATE_WORKING);
	}
	
	public virtual void  SetState ( int newState  ){
		if (newState == COLLIDING_OBJECT_STATE_WORKING)
		{
			// Entering working restarts the lifetime clock and sets alive emitters and light on
			// and dead ones off.
			lifeTime  =  0 ;
			
			foreach (Transform particleSystem in aliveParticleSystems) {
				(particleSystem.GetComponent(typeof(ParticleEmitter)) as ParticleEmitter).emit  =  true ;
			}
			foreach (Transform particleSystem in deadParticleSystems) {
				(particleSystem.GetComponent(typeof(ParticleEmitter)) as ParticleEmitter).emit  =  false ;
			}
			if (aliveLight != null)
			{
				aliveLight.gameObject.active  =  true ;
			}
			if (deadLight != null)
			{
				deadLight.gameObject.active  =  false ;
			}
			// SOUND 
			if (owner != null)
			{
				((EntityMain)owner.GetComponent(typeof(EntityMain))).PlaySoundAtObject(gameObject,dropSound);
			}
		}
		
		else if(newState == COLLIDING_OBJECT_STATE_DISSAPEARING)
		{
			// Snapshot of the current scale, speed and light range, which the disappearing branch
			// of LateUpdate scales down linearly.
			dyningStateTime  =  0 ;
			lastScale  =  transform.localScale ;
			lastMoveSpeed  =  moveSpeed ;
			if (aliveLight != null)
			{
				lastAliveLightRange  =  (aliveLight.GetComponent(typeof(Light)) as Light).range ;
			}
			
		}
		
		else if(newState == COLLIDING_OBJECT_STATE_DYING)
		{
			// Dying hides the mesh and stops new alive particles; particles already emitted keep
			// living, and LateUpdate waits for them.
			if ((transform.Find("Mesh")  !=  null))
			{
				((transform.Find("Mesh").GetComponent(typeof(MeshRenderer))) as MeshRenderer).enabled  =  false ;
			}
			// Disable alive particle systems
			foreach (Transform particleSystem in aliveParticleSystems) {
				((particleSystem.GetComponent(typeof(ParticleEmitter))) as ParticleEmitter).emit  =  false ;
			}
		}
		
		state  =  newState ;
	}
	
	public virtual void  LateUpdate (){
		if (state == COLLIDING_OBJECT_STATE_WORKING)
		{
			lifeTime +=  Time.deltaTime ;
			// Running out of lifetime passes through the disappearing state to take its snapshots,
			// then Explode, which ends by switching to dying.
			if (lifeTime >= liveDuration)
			{
				SetState(COLLIDING_OBJECT_STATE_DISSAPEARING);
				Explode(null);
			}
			else {
				UpdateMovement();
			}
		}
		else if(state == COLLIDING_OBJECT_STATE_DISSAPEARING)
		{
			dyningStateTime +=  Time.deltaTime ;
			if (dyningStateTime > dyingTimeDuration)
			{
				SetState(COLLIDING_OBJECT_STATE_DYING);
			}
			else {
				Vector3 newScale  =  transform.localScale ;
				// Linear shrink: with dyingTimeDuration 0.5, at dyningStateTime 0.25 each axis is
				// last * (1 - 0.5), half its size, and speed and light range fall the same way.
				newScale.x  =  lastScale.x - lastScale.x * dyningStateTime / dyingTimeDuration ;
				newScale.y  =  lastScale.y - lastScale.y * dyningStateTime / dyingTimeDuration ;
				newScale.z  =  lastScale.z - lastScale.z * dyningStateTime / dyingTimeDuration ;
				transform.localScale  =  newScale ;
				moveSpeed  =  lastMoveSpeed - lastMoveSpeed * dyningStateTime / dyingTimeDuration ;
				if (aliveLight != null)
				{
					(aliveLight.GetComponent(typeof(Light)) as Light).range  =  lastAliveLightRange - lastAliveLightRange * dyningStateTime / dyingTimeDuration ;
				}
				UpdateMovement();
			}
		}
		else if(state == COLLIDING_OBJECT_STATE_DYING)
		{
			// Check dead animator
			if (deadAnimator != null)
			{
				// The dead animator object is destroyed as soon as its named clip stops playing.
				if (deadAnim !=  "")
				{
					if ((deadAnimator.animation != null) && (!deadAnimator.animation.IsPlaying(deadAnim)))
					{
						Destroy(deadAnimator.gameObject);
					}
				}
			}
			// Check light
			if ((deadLight != null) && (deadLight.gameObject.active))
			{
				// Fades the dead light by remaining time: range 10 with 0.375 of 0.75 seconds left
				// gives 5. Returning while time remains keeps the object alive until the fade
				// ends.
				if (deadLightTime > 0)
				{
					(deadLight.GetComponent(typeof(Light)) as Light).range  =  lastDeadLightRange * deadLightTime / deadLightDuration ;
					deadLightTime -=  Time.deltaTime ;
					if (deadLightTime <= 0)
					{
						(deadLight.GetComponent(typeof(Light)) as Light).range  =  0 ;
						deadLight.gameObject.active = false ;
					}
					else {
						return ;
					}
				}
			}
			// Check alive particle systems
			foreach (Transform particleSystem in aliveParticleSystems) {
				// Check number of particles
				if (((particleSystem.GetComponent(typeof(ParticleEmitter))) as ParticleEmitter).particles.Length > 0)
				{
					// still alive
					return ;
				}
			}
			// Check dead animator
			if (deadAnimator != null)
			{
				// Check if it has animation
				if (deadAnim ==  "")
				{
					return ;
				}
				// Check if it's playing
				if ((deadAnimator.animation != null) && (deadAnimator.animation.IsPlaying(deadAnim)))
				{
					return ;
				}
			}
			// Check dead particle systems
			foreach (Transform particleSystem in deadParticleSystems) {
				// Check number of particles
				if (((particleSystem.GetComponent(typeof(ParticleEmitter))) as ParticleEmitter).particles.Length > 0)
				{
					// still alive
					return ;
				}
			}
			// All visuals are finished, so the whole object, including its children, is removed.
			Destroy(gameObject);
		}
	}
	
	public virtual void  UpdateMovement (){
		Vector3 newPosition  =  transform.position ;
		newPosition.x  +=  direction.x * moveSpeed * Time.deltaTime ;
		newPosition.y  +=  direction.y * moveSpeed * Time.deltaTime ;
		newPosition.z  +=  direction.z * moveSpeed * Time.deltaTime ;
		transform.position  =  newPosition ;
		
		// Without an owner the object still moves, but it never tests for hits.
		if (owner == null)
		{
			return ;
		}
		int layerMask;
		// layerMask lists the layers to ignore. FREE style ignores none, player and companion
		// shots skip the player, companion and neutral layers, and enemy shots skip the enemy
		// layer.
		if (impactEffect.style == EffectStyle.FREE)
		{
			layerMask  =  0 ;
		}
		else 
		{
			int ownerType  =  ((EntityMain)owner.GetComponent(typeof(EntityMain))).entityType ;
			if (ownerType == EntityTypes.TYPE_PLAYER)
			{
				// The & 31 keeps each shift inside 0..31 even if NameToLayer returns -1 for an
				// unknown name.
				layerMask = (1 << (LayerMask.NameToLayer("Player") & 31) | 1 << (LayerMask.NameToLayer("Companions") & 31) | 1 << (LayerMask.NameToLayer("Neutrals") & 31));
			}
			else if(ownerType == EntityTypes.TYPE_COMPANION)
			{
				layerMask = (1 << (LayerMask.NameToLayer("Player") & 31) | 1 << (LayerMask.NameToLayer("Companions") & 31) | 1 << (LayerMask.NameToLayer("Neutrals") & 31));
			}
			else if(ownerType == EntityTypes.TYPE_ENEMY)
			{
				layerMask  =  1 << (LayerMask.NameToLayer("Enemies") & 31) ;
			}
			else {
				layerMask  =  0 ;
			}
		}
		
		
	   	// The sphere tests the layers in 0xFFFFFF minus those in layerMask. Passing null to
	   	// Explode means all impact visuals appear at the object's current position.
	   	if (Physics.CheckSphere(transform.position,radius,0xFFFFFF & ~layerMask))
		{
			Explode(null);
		}
	}
	
	/// <summary>
	/// Sends the impact effect, swaps the alive visuals for the dead ones and enters dying;
	/// collidedEntity only chooses where the dead visuals appear.
	/// </summary>
	public virtual void  Explode (GameObject collidedEntity ){
		// Play effect
		// Update impact effect to new position
		impactEffect.SetCurrentPos(transform.position);
		// Send effect
		entityManager.ReceiveEffect(impactEffect,weapon,false,onHitCallback);
		// Destroy alive anim
		if (aliveAnimator != null)
		{
			Destroy(aliveAnimator.gameObject);
		}
		// Disable alive light
		if (aliveLight != null)
		{
			aliveLight.gameObject.active = false ;
		}
		// Animation
		GameObject newObject ;
		if (deadAnimPrefab == null)
		{
			deadAnimator = null ;
		}
		else {
			newObject = Instantiate(deadAnimPrefab, GetPosFromLocation(deadAnimLocation,collidedEntity), transform.rotation) as GameObject;
			deadAnimator = newObject.transform ;
			deadAnimator.localScale = transform.localScale ;
			deadAnimator.parent = resourcesLocation ;
			if ((deadAnim !=  "") && (deadAnimator.animation != null))
			{
				deadAnimator.animation.Play(deadAnim);
			}
		}
		// Particle Systems
		foreach (Transform particleSystem in deadParticleSystems) {
			// Each dead particle system bursts once. Random.Range on floats with min 5 and max 10
			// gives a value in [5, 11], which the int cast truncates to 5..10, with 11 only at the
			// exact upper end.
			particleSystem.position  =  GetPosFromLocation(deadParticleSystemsLocation,collidedEntity) ;
			(particleSystem.GetComponent(typeof(ParticleEmitter)) as ParticleEmitter).Emit((int)Random.Range((particleSystem.GetComponent(typeof(ParticleEmitter)) as ParticleEmitter).minEmission,(particleSystem.GetComponent(typeof(ParticleEmitter)) as ParticleEmitter).maxEmission + 1));
		}
		// Light
		if (deadLight != null)
		{
			deadLight.transform.position  =  GetPosFromLocation(deadLightLocation,collidedEntity) ;
			deadLight.gameObject.active = true ;
			// The dead light's prefab range is recorded as the starting value for its fade in
			// LateUpdate.
			lastDeadLightRange  =  (deadLight.GetComponent(typeof(Light)) as Light).range ;
			deadLightTime  =  deadLightDuration ;
		}
		// SOUND 
		if (owner != null)
		{
			((EntityMain)owner.GetComponent(typeof(EntityMain))).PlaySoundAtObjectPosition(gameObject,deadSound);
		}
		SetState(COLLIDING_OBJECT_STATE_DYING);
	}
	
	public virtual Vector3 GetPosFromLocation ( CollidingObjectDeadLocation location , GameObject entity ){
		Transform locationReference ;
		// Without an entity, or with CURRENT, or when the entity gives no reference point, the
		// result is the object's own position.
		if ((entity != null) && (location !=  CollidingObjectDeadLocation.CURRENT))
		{
			locationReference  =  null ;
			switch(location)
			{
				case CollidingObjectDeadLocation.COLLIDED_ENTITY_TOP: 
					locationReference  =  (entity.GetComponent(typeof(EntityMain))as EntityMain).GetCharacterReference(CharacterRefference.TOP) ;
					
					break;
				case CollidingObjectDeadLocation.COLLIDED_ENTITY_CENTER: 
					locationReference  =  (entity.GetComponent(typeof(EntityMain))as EntityMain).GetCharacterReference(CharacterRefference.CENTER) ;
					
					break;
				case CollidingObjectDeadLocation.COLLIDED_ENTITY_BOTTOM: 
					locationReference  =  (entity.GetComponent(typeof(EntityMain))as EntityMain).GetCharacterReference(CharacterRefference.BOTTOM) ;
					
					break;
			}
			if (locationReference != null)
			{
				return locationReference.position ;
			}
		}
		return transform.position ;
	}
	
	public virtual bool  IsAlive (){
		// Disappearing still counts as alive because the object keeps moving and showing its
		// visuals; only dying does not.
		return ((state == COLLIDING_OBJECT_STATE_WORKING) || (state == COLLIDING_OBJECT_STATE_DISSAPEARING));
	}
	
	public virtual void  SetOwner ( GameObject newOwner  ){
		owner  =  newOwner ;
	}
	
	/// <summary>
	/// Direction, speed and lifetime all come from the effect, so this must run before the first
	/// LateUpdate, or the object stays still and times out on its first frame.
	/// </summary>
	public virtual void  SetEffect ( Effect effect  ){
		impactEffect  =  effect ;
		direction  =  effect.GetCurrentDirection();
		moveSpeed  =  impactEffect.collidedSpeed ;
		liveDuration  =  impactEffect.collidedDuration ;
	}
	
	public virtual void SetEntityManager ( EntityManager entManager  ){
		entityManager  =  entManager ;
	}
	
	public virtual void  SetWeapon ( Weapon newWeapon  ){
		weapon  =  newWeapon ;
	}
	
	public virtual void  SetCallback ( Boo.Lang.ICallable callback  ){
		onHitCallback  =  callback ;
	}

	
}
