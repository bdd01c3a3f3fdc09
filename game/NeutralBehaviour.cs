/*
 * Drives a neutral world object, such as a lever, through a small integer state machine in which
 * each state maps to an animation. Start caches EntityMain and sets the START state. The first
 * LateUpdate then registers the object with EntityManager and moves it to CLOSE_OFF for the lever
 * subtype, or to IDLE otherwise. SetState restarts an animation only when a different one is
 * current. LateUpdate moves OPENING to OPEN once that animation stops, and IsMouseCheckable and
 * LeverIsOpen expose the state to other code.
 */
using System;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(EntityMain))]
[RequireComponent(typeof(EntityGetCharacterRefs))]
[RequireComponent(typeof(CharacterAnimator))]
[RequireComponent(typeof(EntityCollisionAreaCheck))]
[RequireComponent(typeof(EntityRenderArea))]
[RequireComponent(typeof(EntityTurn))]
[RequireComponent(typeof(EntityAttackAreaCheck))]
public class NeutralBehaviour : MonoBehaviour
{
    /// <summary>
    /// State codes shared by all instances; SetState, LateUpdate and IsMouseCheckable compare the
    /// stored state against these values.
    /// </summary>
    [NonSerialized] public static int NEUTRAL_STATE_START = 0;
    [NonSerialized] public static int NEUTRAL_STATE_IDLE = 1;
    [NonSerialized] public static int NEUTRAL_STATE_CLOSE_OFF = 2;
    [NonSerialized] public static int NEUTRAL_STATE_CLOSE_ON = 3;
    [NonSerialized] public static int NEUTRAL_STATE_OPENING = 4;
    [NonSerialized] public static int NEUTRAL_STATE_OPEN = 5;

    private EntityMain entityMain;
    /// <summary>
    /// Current state code; it holds START from Start until the first LateUpdate runs StartInUpdate.
    /// </summary>
    private int state;

    public virtual void Start()
    {
        this.entityMain = (EntityMain)this.gameObject.GetComponent(typeof(EntityMain));
        this.SetState(NeutralBehaviour.NEUTRAL_STATE_START);
    }

    public virtual void AddToManager()
    {
        ((EntityManager)EntityManager.getManager().GetComponent(typeof(EntityManager))).AddNeutral(this.gameObject);
    }

    public virtual void StartInUpdate()
    {
        this.AddToManager();
        if (entityMain.entitySubType == EntityTypes.NEUTRAL_SUBTYPE_LEVER)
            this.SetState(NeutralBehaviour.NEUTRAL_STATE_CLOSE_OFF);
        else
            this.SetState(NeutralBehaviour.NEUTRAL_STATE_IDLE);
    }

    public virtual void SetState(int newState)
    {
        // Each branch checks the current animation first, so re-entering a state, as ResetState
        // does, leaves a running animation alone instead of restarting it.
        int targetState = newState;
        if (targetState == NeutralBehaviour.NEUTRAL_STATE_START) { ; }
        else if (targetState == NeutralBehaviour.NEUTRAL_STATE_IDLE)
        {
            if (this.entityMain.GetCurrentAnim() != "idle")
                this.PlayAnim("idle");
        }
        else if (targetState == NeutralBehaviour.NEUTRAL_STATE_CLOSE_OFF)
        {
            // CLOSE_OFF and CLOSE_ON both play close and differ only in the stored code, which
            // IsMouseCheckable reads: CLOSE_ON stays checkable and CLOSE_OFF does not.
            if (this.entityMain.GetCurrentAnim() != "close")
                this.PlayAnim("close");
        }
        else if (targetState == NeutralBehaviour.NEUTRAL_STATE_CLOSE_ON)
        {
            if (this.entityMain.GetCurrentAnim() != "close")
                this.PlayAnim("close");
        }
        else if (targetState == NeutralBehaviour.NEUTRAL_STATE_OPENING)
        {
            if (this.entityMain.GetCurrentAnim() != "opening")
                this.PlayAnim("opening");
        }
        else if (targetState == NeutralBehaviour.NEUTRAL_STATE_OPEN)
        {
            if (this.entityMain.GetCurrentAnim() != "open")
                this.PlayAnim("open");
        }
        // The code is stored even when it matches no branch, in which case no animation is
        // started.
        this.state = newState;
    }

    /// <summary>
    /// Re-applies the stored state; because SetState skips a matching current animation, this
    /// replays the state's animation only if a different one has taken over.
    /// </summary>
    public virtual void ResetState() { this.SetState(this.state); }
    public virtual int GetState() { return state; }

    public virtual void LateUpdate()
    {
        int currentState = state;
        if (currentState == NeutralBehaviour.NEUTRAL_STATE_START) { this.StartInUpdate(); }
        else if (currentState == NeutralBehaviour.NEUTRAL_STATE_IDLE) { ; }
        else if (currentState == NeutralBehaviour.NEUTRAL_STATE_CLOSE_OFF) { ; }
        else if (currentState == NeutralBehaviour.NEUTRAL_STATE_OPENING)
        {
            // OPENING is left once its animation has stopped, landing in OPEN, which LeverIsOpen
            // reports as true.
            if (!this.entityMain.CurrentAnimIsPlaying())
                this.SetState(NeutralBehaviour.NEUTRAL_STATE_OPEN);
        }
    }

    public virtual bool IsMouseCheckable()
    {
        // True for START, IDLE and CLOSE_ON, and for any other code outside the three excluded
        // states.
        return (this.state != NeutralBehaviour.NEUTRAL_STATE_CLOSE_OFF && this.state != NeutralBehaviour.NEUTRAL_STATE_OPENING && this.state != NeutralBehaviour.NEUTRAL_STATE_OPEN);
    }

    public virtual bool LeverIsOpen() { return (this.state == NeutralBehaviour.NEUTRAL_STATE_OPEN); }
    public virtual void PlayAnim(string anim) { this.PlayAnim(anim, 1f); }
    public virtual void PlayAnim(string anim, float speed) { this.entityMain.PlayAnim(anim, false); }
    /// <summary>
    /// Moves the lever to CLOSE_ON, which keeps the close animation but makes the object
    /// mouse-checkable again.
    /// </summary>
    public virtual void TurnOnLaver() { this.SetState(NeutralBehaviour.NEUTRAL_STATE_CLOSE_ON); }
    public virtual void Main() { }
}
