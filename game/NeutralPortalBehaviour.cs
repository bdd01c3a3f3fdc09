/*
 * Defines a teleport portal that the player uses to travel to another world and level, plus
 * GotoPlace, the serializable destination it carries. On Start the portal registers with
 * EntityManager, reshapes its capsule collider, records itself in EXIT_PORTAL when flagged as an
 * exit, and plays its opening animation. LateUpdate acts each time the tracked animation stops:
 * OPENING becomes IDLE, or DISAPPEARING for an exit portal, which destroys the object. CLOSING
 * sets the destination, shows the loading map and starts a delayed jump. Interacting runs login
 * and artifact checks through popups before EnterPortal starts CLOSING.
 */
using System;
using UnityEngine;

[Serializable]
public class GotoPlace
{
    /// <summary>
    /// world and level are filled by SetGotoWorld and SetGotoLevel from QuestSystem when the portal
    /// closes.
    /// </summary>
    public int world;
    public int level;
    public bool fromSky;
    public int toRoomId;
    public float toX;
    public float toZ;
    public int toTag;

    public GotoPlace() { this.toTag = -1; }
}

[Serializable]
[RequireComponent(typeof(EntityMain))]
[RequireComponent(typeof(EntityGetCharacterRefs))]
[RequireComponent(typeof(EntityCollisionAreaCheck))]
[RequireComponent(typeof(EntityRenderArea))]
public class NeutralPortalBehaviour : Interactuable
{
    public float disappear;
    public TelepAreaScriptData aparitionAreaRef;
    public GotoPlace goToPlace;
    private EntityMain entityMain;
    private new Animation anim;
    private bool isExit;
    private ePortalState state;
    private string animName;
    /// <summary>
    /// Static reference to the last exit portal that ran Start; each later exit portal overwrites
    /// it.
    /// </summary>
    [NonSerialized] public static NeutralPortalBehaviour EXIT_PORTAL;
    public GameObject visualGO;
    /// <summary>
    /// Artifact count that gates both the portal's visibility and its use; a value of zero or less
    /// turns off the visibility toggle in LateUpdate.
    /// </summary>
    public int neededArtifacts;
    public bool asksToLogin;
    /// <summary>
    /// Set after the first login prompt, so that the Interacting call made again from that popup
    /// skips the prompt.
    /// </summary>
    private bool ignoreNeedToLogin;

    /// <summary>
    /// animName starts empty until SetState chooses a clip for LateUpdate to poll.
    /// </summary>
    public NeutralPortalBehaviour() { this.disappear = -1; this.animName = string.Empty; }

    public static GotoPlace FactoryGotoPlace()
    {
        return (new GotoPlace());
    }

    public override void Start()
    {
        base.Start();
        this.entityMain = (EntityMain)this.gameObject.GetComponent(typeof(EntityMain));
        this.AddToManager();
        this.anim = (Animation)this.GetComponentInChildren(typeof(Animation));

        // Overrides the collider shape in code: the centre goes to y 1.8 and z -0.18, with radius
        // 0.65 and height 4, whatever the prefab held; a CapsuleCollider must be on the object.
        CapsuleCollider locCC = (CapsuleCollider)this.gameObject.GetComponent(typeof(CapsuleCollider));

        Vector3 locCenter = locCC.center;
        locCenter.y = 1.8f;
        locCC.center = locCenter;

        Vector3 shiftedCenter = locCC.center;
        shiftedCenter.z = -0.18f;
        locCC.center = shiftedCenter;

        locCC.radius = 0.65f;
        locCC.height = 4f;
        this.distanceToActivate = 1.6f;
        if (this.isExit)
            NeutralPortalBehaviour.EXIT_PORTAL = this;

        this.SetState(ePortalState.OPENING);
    }

    public virtual void AddToManager()
    {
        ((EntityManager)EntityManager.getManager().gameObject.GetComponent(typeof(EntityManager))).AddNeutral(this.gameObject);
    }

    public virtual void ResetState() { }
    public virtual int GetState() { return 0; }

    public virtual void SetGotoWorld(int world) { this.goToPlace.world = world; }
    /// <summary>
    /// The level is stored one higher than given, so SetGotoLocation(w, 2) stores level 3.
    /// </summary>
    public virtual void SetGotoLevel(int level) { this.goToPlace.level = level + 1; }

    public virtual void SetGotoLocation(int world, int level) { this.SetGotoWorld(world); this.SetGotoLevel(level); }

    public virtual void SetState(ePortalState nState)
    {
        // animName is the clip that LateUpdate polls with IsPlaying to decide when the current
        // state has finished.
        this.state = nState;
        ePortalState currentState = this.state;
        // CLOSING only records TeleportIn without playing it, so the next LateUpdate finds it not
        // playing and enters its CLOSING branch at once.
        if (currentState == ePortalState.OPENING) { this.animName = "TeleportOut"; this.anim.CrossFade(this.animName); }
        else if (currentState == ePortalState.CLOSING) { this.animName = "TeleportIn"; }
        else if (currentState == ePortalState.IDLE) { this.animName = "Idle"; this.anim.CrossFade(this.animName); }
        else if (currentState == ePortalState.DISAPPEARING) { this.animName = "Dissapear"; this.anim.CrossFade(this.animName); }
    }

    public override void LateUpdate()
    {
        base.LateUpdate();
        if (!this.anim.IsPlaying(this.animName))
        {
            // OPENING ends after the TeleportOut clip; an exit portal moves to DISAPPEARING and
            // any other portal moves to IDLE.
            if (this.state == ePortalState.OPENING)
            {
                if (this.isExit)
                    this.SetState(ePortalState.DISAPPEARING);
                else
                    this.SetState(ePortalState.IDLE);
            }
            if (this.state == ePortalState.DISAPPEARING)
            {
                // Unity carries out Destroy at the end of the current frame, not immediately.
                UnityEngine.Object.Destroy(this.gameObject);
            }
            if (this.state == ePortalState.CLOSING)
            {
                // The destination is read from QuestSystem's current map type and ID at the moment
                // of leaving, with the level stored one higher by SetGotoLevel.
                this.SetGotoLocation(QuestSystem.mapType, QuestSystem.mapID);
                PlayerController.GetPlayerRef().TurnOnLoadingMap();
                this.anim.Play(this.animName);
                // The coroutine waits before moving the player, and DO_NOTHING matches none of
                // these branches, so this block does not run again on later frames.
                this.StartCoroutine(this.DelayedGoto());
                this.SetState(ePortalState.DO_NOTHING);
            }
        }

        // Shows the visual child only while the inventory holds at least neededArtifacts; the
        // active checks keep SetActiveRecursively from being called every frame.
        if (this.visualGO != null && this.neededArtifacts > 0)
        {
            if ((PlayerInventory.getInventory().artifactsTOTAL < this.neededArtifacts) && this.visualGO.active)
            {
                this.visualGO.SetActiveRecursively(false);
            }
            else if ((PlayerInventory.getInventory().artifactsTOTAL >= this.neededArtifacts) && !this.visualGO.active)
            {
                this.visualGO.SetActiveRecursively(true);
            }
        }
    }

    /// <summary>
    /// Waits two seconds after the loading map is turned on, then hands this portal's GameObject to
    /// the player entity's GotoPlaceFromPortal.
    /// </summary>
    public virtual System.Collections.IEnumerator DelayedGoto()
    {
        yield return new WaitForSeconds(2f);
        PlayerController.GetPlayerEntity().GotoPlaceFromPortal(this.gameObject);
    }

    public virtual bool IsCheckable() { return true; }
    public virtual void PlayAnim(string anim) { this.entityMain.PlayAnim(anim, false); }

    public virtual void OnDisable()
    {
        if (this == null)
            UPortalTag.Hide();
    }

    public virtual void EnterPortal()
    {
        // Only an idle portal can be entered, so calls made while it is opening, closing or
        // waiting do nothing.
        if (this.state != ePortalState.IDLE)
            return;

        // Interaction is switched off and the player is forced idle before CLOSING starts; the
        // teleport position is set 0.8 units back on both x and z from the portal.
        this.interactionEnabled = false;
        PlayerController.GetPlayerRef().SetState(PlayerController.PLAYER_STATE_IDLE);
        PlayerController.GetPlayerEntity().animationMachineHasControl = true;
        this.SetState(ePortalState.CLOSING);
        PlayerController.GetPlayerRef().SetTeleportPosition(this.transform.position - new Vector3(0.8f, 0f, 0.8f));
    }

    /// <summary>
    /// Popup callback that re-enables the player's action, which Interacting turned off.
    /// </summary>
    public virtual void NoFunc()
    {
        PlayerController.GetPlayerRef().EnableAction(true);
    }

    public virtual void ForceLogin()
    {
        // Calls into the hosting web page's JavaScript through Application.ExternalCall to open
        // its login window.
        Application.ExternalCall("LoginModule.showLoginWindow({visible: true}, 'login')");
    }

    public override void Interacting()
    {
        base.Interacting();

        // The player's action stays disabled until NoFunc re-enables it or the portal sends the
        // player away.
        PlayerController.GetPlayerRef().EnableAction(false);

        // The login prompt appears at most once per portal, and only when asksToLogin is set and
        // Persistance reports no login.
        if (this.asksToLogin && !Persistance.Get().IsLogged() && !this.ignoreNeedToLogin)
        {
            this.ignoreNeedToLogin = true;

            // The second choice runs Interacting again, and with ignoreNeedToLogin now set it
            // moves on to the artifact checks: too few artifacts shows a notice whose only
            // callback is NoFunc, while artifacts left on the level (for example 3 placed and 2
            // picked leaves 1) ask for confirmation before EnterPortal.
            UPopChoice.Get().Show("You need to log in to save your progress.\nDo you want to do this now?\n",
                new PopChoiceCallable(this.ForceLogin),
                new PopChoiceCallable(this.Interacting));
        }
        else
            if (PlayerInventory.getInventory().artifactsTOTAL < this.neededArtifacts)
                UPopChoice.Get().Show("Key-per:\nYou haven't got the required artifacts. Go fetch them.", new PopChoiceCallable(this.NoFunc), true);
            else
                if ((WorldArtifact.artifactsOnThisLevel - WorldArtifact.pickedArtifacts) > 0)
                    UPopChoice.Get().Show("Key-per:\nThere's still an artifact on this level. Do you still want to leave?", new PopChoiceCallable(this.EnterPortal), new PopChoiceCallable(this.NoFunc));
                else
                    this.EnterPortal();
    }

    public virtual void Main() { }

    private delegate void PopChoiceHandler();

    /// <summary>
    /// Wraps a parameterless method as a Boo.Lang.ICallable for UPopChoice; Call ignores its
    /// arguments and returns null.
    /// </summary>
    private sealed class PopChoiceCallable : Boo.Lang.ICallable
    {
        private readonly PopChoiceHandler handler;

        public PopChoiceCallable(PopChoiceHandler handler) { this.handler = handler; }

        public object Call(object[] args)
        {
            this.handler();
            return null;
        }
    }
}
