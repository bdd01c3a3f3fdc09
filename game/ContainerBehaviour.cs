/*
 * Runs a container entity such as a barrel or chest through four states: start, closed, opening
 * and open. Start creates one particle system per prefab under the "OpenParticleSystems" child,
 * remembers whether each prefab was emitting, and turns emission off so it only bursts on opening.
 * The first LateUpdate registers the container with EntityManager and picks closed or open from
 * appearOpen, so SetStateAsOpen or SetStateAsClose must run before that frame to matter. Open
 * records stats and achievements and enters opening; once timeOpeningToPop seconds pass, the drop
 * system's items are dropped, particles burst and the optional effect is sent, and the end of the
 * opening animation moves the state to open.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using Object = UnityEngine.Object;
[System.Serializable]
[RequireComponent(typeof(EntityAttackAreaCheck))]
[RequireComponent(typeof(CharacterAnimator))]
[RequireComponent(typeof(EntityCollisionAreaCheck))]
[RequireComponent(typeof(EntityGetCharacterRefs))]
[RequireComponent(typeof(EntityMain))]
[RequireComponent(typeof(EntityTurn))]
[RequireComponent(typeof(EntityRenderArea))]
public class ContainerBehaviour : MonoBehaviour
{
    [System.NonSerialized]
    public static int CONTAINER_START;
    [System.NonSerialized]
    public static int CONTAINER_CLOSE = 1;
    [System.NonSerialized]
    public static int CONTAINER_OPENING = 2;
    [System.NonSerialized]
    public static int CONTAINER_OPEN = 3;
    public float timeOpeningToPop = 0.5f;
    public bool removeCollisionCheckWhenOpen = false;
    public float angleOpeningToDropItemsFromFront = 360f;
    private GameObject[] itemsToDrop;
    public GameObject[] openPSPrefabs;
    public SoundPlayer deathSounds = null;
    public ContainerEffect effectToDropWhenOpen = null;
    private EntityMain entityMain;
    public int state;
    private Light aparitionLight;
    private float stateTime;
    private float stateTimeEnd;
    private Transform[] openPS;
    private bool[] openPSUsable;
    private float openingTime;
    private bool appearOpen;


	////Clone////Clone////Clone////Clone////Clone////Clone////Clone////Clone
    
    public virtual void Start () {
        entityMain = (EntityMain)GetComponent(typeof(EntityMain));
        Transform ps = transform.Find("OpenParticleSystems");
        openPS = new Transform[openPSPrefabs.Length];
        openPSUsable = new bool[openPSPrefabs.Length];
        for (var i = 0; i < openPS.Length; i++)
		{
			GameObject go = (GameObject) Instantiate(openPSPrefabs[i], transform.position,transform.rotation);
			openPS[i] = go.transform;
			openPS[i].parent = ps;
			openPS[i].position = ps.position;
			// Remember whether the prefab was set to emit, then stop continuous emission; only
			// emitters that were on get a manual burst when the container pops.
			openPSUsable[i] = ((ParticleEmitter)openPS[i].GetComponent(typeof(ParticleEmitter))).emit;
		    ((ParticleEmitter)openPS[i].GetComponent(typeof(ParticleEmitter))).emit = false;
        }
        deathSounds.Initialize();
        // START has no branch in SetState, so this only stores state 0, which makes the first
        // LateUpdate call StartInUpdate.
        SetState(CONTAINER_START);
    }
    
	////Clone////Clone////Clone////Clone////Clone////Clone////Clone////Clone
    
    public virtual void AddToManager()
    {
        ((EntityManager)EntityManager.getManager().GetComponent(typeof(EntityManager))).AddContainer(gameObject);
    }
    
	////Clone////Clone////Clone////Clone////Clone////Clone////Clone////Clone
    
    public virtual void StartInUpdate()
    {
        AddToManager();
        if (appearOpen)
            SetState(CONTAINER_OPEN);
        else
            SetState(CONTAINER_CLOSE);
    }
    
	////Clone////Clone////Clone////Clone////Clone////Clone////Clone////Clone
    
    public virtual void SetState(int newState)
    {
		// Each state plays its matching animation; any other value, START included, is just
		// stored.
		if (newState == CONTAINER_CLOSE)
		{
			CheckAndPlayAnim("close");
		}
		else if (newState == CONTAINER_OPENING)
		{
			CheckAndPlayAnim("opening");
			entityMain.PlaySoundAtObject(gameObject, deathSounds.SetAndGetNewSound());
			// Restarting the pop timer here means each entry into opening, including through
			// ResetState, can pop again.
			openingTime = 0;
		}
		else if (newState == CONTAINER_OPEN)
		{
			if(removeCollisionCheckWhenOpen)
				entityMain.TurnOffCollisionCheck();
			CheckAndPlayAnim("open");
		}
		state = newState;
    }
    
	////Clone////Clone////Clone////Clone////Clone////Clone////Clone////Clone
    
    public virtual void ResetState()
    {
		// Re-runs the current state's side effects: for opening this replays the sound and resets
		// the pop timer, and for open it may turn off collision checks again.
		SetState(state);
    }
    
	////Clone////Clone////Clone////Clone////Clone////Clone////Clone////Clone
    
    public virtual void Open()
    {
        entityMain.ContainerWasOpend();
        if(entityMain.entitySubType == EntityTypes.CONTAINER_SUBTYPE_BARREL)
        {
            ((PlayerController)PlayerController.getPlayer().GetComponent(typeof(PlayerController))).gameReport.DestroyBarrel();
            AchievementController.GetInstance().TriggerItsLikeDonkeyKong();
        }
        else if(entityMain.entitySubType == EntityTypes.CONTAINER_SUBTYPE_CHEST)
        {
		    ((PlayerController)PlayerController.getPlayer().GetComponent(typeof(PlayerController))).gameReport.OpenChest();
		    AchievementController.GetInstance().TriggerHarHar();
	    }

		SetState(CONTAINER_OPENING);
    }
    
	////Clone////Clone////Clone////Clone////Clone////Clone////Clone////Clone
    
    public virtual bool IsOpenable()
    {
		// Only a closed container can be opened; one still in START, opening or open cannot.
		return state == CONTAINER_CLOSE;
    }
    
	////Clone////Clone////Clone////Clone////Clone////Clone////Clone////Clone
    
    public virtual bool IsBreackable()
    {
        // Only barrels are breakable, and only while closed.
        return entityMain.entitySubType == EntityTypes.CONTAINER_SUBTYPE_BARREL && state == CONTAINER_CLOSE;
    }
    
	////Clone////Clone////Clone////Clone////Clone////Clone////Clone////Clone
    
    public virtual void LateUpdate()
    {
		if (state == CONTAINER_START)
		{
			StartInUpdate();
		}
		else if (state == CONTAINER_OPENING)
		{
			// The pop runs once: with timeOpeningToPop 0.5 and 0.2 s frames, openingTime goes 0.2,
			// 0.4, 0.6, firing on the third frame; afterwards this test fails and only the
			// animation check below runs.
			if(openingTime < timeOpeningToPop)
			{
				openingTime += Time.deltaTime;
				if(openingTime >= timeOpeningToPop)
				{
					EntityMain main = (EntityMain) gameObject.GetComponent(typeof(EntityMain));
					// Gold groups are read by runtime property lookup, and the player's main
					// attribute type is passed along with the entity's drop groups.
					itemsToDrop = DropSystemScript.getDropSystem().getItems(main.dropGroups, (DropGroupIdData[]) UnityScript.Lang.UnityRuntimeServices.GetProperty(main, "goldGroups"), 
                                                                            ((PlayerController)PlayerController.getPlayer().GetComponent(typeof(PlayerController))).components.mainAttributesType);
					if(!RuntimeServices.EqualityOperator(itemsToDrop, null))
					    main.DropItems(itemsToDrop, removeCollisionCheckWhenOpen, angleOpeningToDropItemsFromFront);
					var showParticleSystem = true;
                    // A chest that yields no items shows no particles; a barrel always does.
                    if(entityMain.entitySubType == EntityTypes.CONTAINER_SUBTYPE_CHEST && (RuntimeServices.op_Equality(itemsToDrop, null) || itemsToDrop.Length <= 0))
                        showParticleSystem = false;
					if(showParticleSystem)
					{
						for(int i = 0; i < openPS.Length; i++)
						{
							// The burst size is a random float from minEmission to maxEmission + 1
							// truncated to int, so for min 5 and max 10 it is usually 5 to 10.
							if(openPSUsable[i])
							    ((ParticleEmitter)openPS[i].GetComponent(typeof(ParticleEmitter))).Emit((int)UnityEngine.Random.Range(((ParticleEmitter)openPS[i].GetComponent(typeof(ParticleEmitter))).minEmission, ((ParticleEmitter)openPS[i].GetComponent(typeof(ParticleEmitter))).maxEmission + 1));
						}
					}
					if(effectToDropWhenOpen.on)
					{
					    // The effect is placed at the container, given its targets and owned by
					    // this object before being sent.
					    Effect EffectClone = effectToDropWhenOpen.properties;
						EffectClone.SetCurrentPos(transform.position);
						EffectClone.SetTargetsFromSpecifics();
						EffectClone.SetOwner(gameObject);
						entityMain.SendEffect(EffectClone);
					}
				}
			}
			// Leaving opening waits for the opening animation to stop playing.
			if(!entityMain.CurrentAnimIsPlaying())
			    SetState(CONTAINER_OPEN);
		}
		else if (state == CONTAINER_OPEN)
		{
			// Replays the open animation whenever it stops, so it keeps looping while open.
			if(null != entityMain && !entityMain.CurrentAnimIsPlaying())
				CheckAndPlayAnim("open");
		}
    }
    
	////Clone////Clone////Clone////Clone////Clone////Clone////Clone////Clone
    public virtual void SetStateAsClose()
    {
		// Only read by StartInUpdate, so it has no effect after the first LateUpdate.
		appearOpen = false;
    }
    
	////Clone////Clone////Clone////Clone////Clone////Clone////Clone////Clone
    
    public virtual void SetStateAsOpen()
    {
	    // Only read by StartInUpdate; set it before the first LateUpdate to spawn the container
	    // already open.
	    appearOpen = true;
    }
    
	////Clone////Clone////Clone////Clone////Clone////Clone////Clone////Clone
    public virtual bool IsCheckable()
    {
		return true;
    }
    
	////Clone////Clone////Clone////Clone////Clone////Clone////Clone////Clone
    
    public virtual void CheckAndPlayAnim(string anim)
    {
		entityMain.PlayAnim(anim, false);
    }
    
	////Clone////Clone////Clone////Clone////Clone////Clone////Clone////Clone
    public virtual void Main()
    {
    }
    ////CloneEnd////CloneEnd////CloneEnd////CloneEnd////CloneEnd////CloneEnd////CloneEnd////CloneEnd
    
}
