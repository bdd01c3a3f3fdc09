/*
 * Instantiates the character's visual prefab under the entity, drives its legacy Animation clips,
 * and adjusts their speed and pose from the entity's shock state. Awake disables the entity's
 * other scripts, and Update keeps calling CreateAnimations until exactly one Animation is found
 * under the animator; that call then re-enables those scripts. Each LateUpdate reads the Character
 * through EntityMain. Shock transitions switch between the main clip (anim) and a temporary one
 * (tempAnim), the current shock sets clip speed or scrubs the knockdown clip, and a pending impact
 * sways a spine bone. Speed passes through SetSpeed and then UpdateAnimSpeed, which writes it to
 * the current clip.
 */
using System;
using Boo.Lang.Runtime;

[Serializable]
public class CharacterAnimator : UnityEngine.MonoBehaviour
{
    public UnityEngine.GameObject prefab;
    public UnityEngine.GameObject catPrefab;
    /// <summary>
    /// Length of the sway in seconds, and the peak extra z rotation in degrees added to the spine
    /// bone after ReceiveImpact.
    /// </summary>
    public float pelvisImpactDuration = 0.25f;
    public float pelvisImpactArc = 67.5f;
    private string anim;
    private string prevAnim;
    private string tempAnim;
    public UnityEngine.Transform animator;
    public UnityEngine.Animation animations;
    private UnityEngine.Animation impactAnimations;
    private float speed;
    private ShockOn prevShock;
    private float TODOtempKnockbackDuration = 0.65f;
    private bool receivingImpact;
    private UnityEngine.Transform pelvis;
    private float pelvisImpactTimeCurrent;
    /// <summary>
    /// Static multiplier that UpdateAnimSpeed applies on every call;
    /// adventureTimeAnimSpeedFactorHack is a per-instance factor applied earlier, inside SetSpeed.
    /// </summary>
    [NonSerialized] private static float aventureTimeAnimSpeedHack = 1.4f;
    private float adventureTimeAnimSpeedFactorHack = 1f;
    private bool initialized;
    /// <summary>
    /// MonoBehaviours disabled by Awake and held here until CreateAnimations re-enables them.
    /// </summary>
    private UnityScript.Lang.Array scripts = new UnityScript.Lang.Array();

    public virtual UnityEngine.Transform getAnimator()
    {
        return animator;
    }

    public virtual void Awake()
    {
        // Pickup and potion prefabs skip this step, so their scripts are never disabled or queued.
        if ((bool) prefab)
            if (prefab.name.Contains("Pickup") || prefab.name.Contains("Potion"))
                return;
        UnityEngine.Component[] found = GetComponentsInChildren(typeof (UnityEngine.MonoBehaviour));
        UnityEngine.Component script = null;
        UnityEngine.Component[] components = found;
        System.Collections.IEnumerator enumerator = components.GetEnumerator();
        while (enumerator.MoveNext())
        {
            object current = enumerator.Current;
            if (!(current is UnityEngine.Component))
                current = RuntimeServices.Coerce(current, typeof (UnityEngine.Component));
            script = (UnityEngine.Component) (current);
            UnityEngine.MonoBehaviour bs = (UnityEngine.MonoBehaviour) (script);
            // reportWithTag runs for every EntityMain found, enabled or not; only enabled scripts
            // other than this one are disabled and queued.
            if (bs is EntityMain)
                ((EntityMain) bs).reportWithTag();
            if (bs.enabled && bs != this)
            {
                scripts.Push(bs);
                bs.enabled = false;
            }
        }
    }

    public virtual void Update()
    {
        // Retried every frame until CreateAnimations succeeds; after that, animator points at the
        // Animation's own transform rather than the instantiated prefab root.
        if (!initialized)
        {
            CreateAnimations();
            if ((bool) animations)
                animator = animations.transform;
        }
    }

    public virtual void CreateAnimations()
    {
        UnityEngine.Component[] animationComponents = animator.gameObject.GetComponentsInChildren(typeof (UnityEngine.Animation));
        // Zero or several Animation components abort without setting initialized, so Update tries
        // again next frame.
        if (animationComponents == null || UnityScript.Lang.Extensions.get_length(animationComponents) == 0 || UnityScript.Lang.Extensions.get_length(animationComponents) > 1)
            return;

        animations = (UnityEngine.Animation)(object) animationComponents[0];

        // Dirty to not having a better rounded fix for the scale at import! Overriding the scale to the desired value.
        if ((animations.transform.parent.gameObject).name.Contains("@base"))
            animations.transform.parent.localScale = UnityEngine.Vector3.one;
        else if ((animations.transform.parent.parent.gameObject).name.Contains("@base"))
            animations.transform.parent.parent.localScale = UnityEngine.Vector3.one;
        else if ((animations.transform.parent.parent.parent.gameObject).name.Contains("@base"))
            animations.transform.parent.parent.parent.localScale = UnityEngine.Vector3.one;

        if ((bool) animations)
        {
            initialized = true;

            // Queued scripts are switched back on once and the list is cleared, so later calls,
            // such as from ActivateAnimator, do not touch them again.
            for (int i = 0; i < scripts.length; i++)
            {
                if (RuntimeServices.EqualityOperator(scripts[i], null))
                    continue;
                RuntimeServices.SetProperty(scripts[i], "enabled", true);
            }

            scripts.Clear();
        }
    }

    public virtual void Start()
    {
        if (!(bool) prefab)
            return;

        // The visual is spawned at the entity's pose and parented to its
        // EntityCommonAtts/Character child.
        UnityEngine.GameObject instance = (UnityEngine.GameObject) UnityEngine.Object.Instantiate(prefab, this.transform.position, this.transform.rotation);
        animator = instance.transform;
        animator.parent = this.transform.Find("EntityCommonAtts/Character");

        // Enforce same rotation as parent
        float yr = animator.parent.transform.eulerAngles.y;
        UnityEngine.Vector3 angles = animator.transform.eulerAngles;
        angles.y = yr;
        animator.transform.eulerAngles = angles;

        // Override animator scale and rotation settings to match prefab
        animator.localScale = prefab.transform.localScale;
        animator.transform.rotation = prefab.transform.rotation;

        // The model ends with the prefab's rotation but the parent's yaw, so it faces the same way
        // as the entity and keeps the prefab's tilt.
        float yr2 = animator.parent.transform.eulerAngles.y;
        UnityEngine.Vector3 prefabAngles = animator.transform.eulerAngles;
        prefabAngles.y = yr2;
        animator.transform.eulerAngles = prefabAngles;

        // UpdateAnimSpeed returns early here because anim is empty; the direct Update call looks
        // for the Animation in this same frame.
        anim = string.Empty;
        tempAnim = string.Empty;
        SetSpeed(1);
        prevShock = ShockOn.NONE;
        UpdateAnimSpeed();
        Update();
    }

    public virtual void ReceiveImpact()
    {
        // Restarts the sway from zero; LateUpdate advances it.
        pelvisImpactTimeCurrent = 0;
        receivingImpact = true;
    }

    public virtual UnityEngine.Transform GetAnimator()
    {
        return animator;
    }

    public virtual UnityEngine.Animation GetAnimations()
    {
        // Looked up lazily when CreateAnimations has not set it; stays null while animator is
        // null.
        if (animations == null && animator != null)
            animations = (UnityEngine.Animation)animator.gameObject.GetComponentInChildren(typeof(UnityEngine.Animation));
        return animations;
    }

    public virtual void LateUpdate()
    {
        Character character = ((EntityMain)this.GetComponent(typeof (EntityMain))).GetCharacter();

        if (RuntimeServices.EqualityOperator(character, null))
            SetSpeed(1);
        else
        {
            ShockOn cs = character.GetCurrentShock();

            // prevShock changes only here, so each branch below runs once per shock transition
            // rather than every frame.
            if (prevShock != cs)
            {
                if (cs == ShockOn.NONE || cs == ShockOn.SPEED_CHANGE)
                {
                    // When the shock ends, the main clip is restored only if the temporary clip
                    // differs from it; KNOCKBACK keeps whatever clip is playing.
                    if (anim != tempAnim)
                        PlayAnimFadeDefault(anim);
                }
                else
                {
                    switch (cs)
                    {
                        case ShockOn.KNOCKBACK:
                            {
                                break;
                            }
                        case ShockOn.KNOCKDOWN:
                            {
                                PayTempAnimFadeDefault("knockdown");
                                break;
                            }
                        case ShockOn.STUN:
                            {
                                PayTempAnimFadeDefault("Stunned");
                                break;
                            }
                        case ShockOn.FREEZE:
                            {
                                GetAnimations().Stop();
                                break;
                            }
                    }
                }

                prevShock = cs;
            }

            bool freezes = false;
            bool TODOospeed = false;
            switch (prevShock)
            {
                case ShockOn.NONE:
                    {
                        // The guarded computation further down overwrites this value before it is
                        // used.
                        SetSpeed(character.GetFinalStats().move.speed / character.GetOriginStats().move.speed);
                        TODOospeed = true;
                        break;
                    }
                case ShockOn.KNOCKBACK:
                    {
                        TODOospeed = false;
                        break;
                    }
                case ShockOn.KNOCKDOWN:
                    {
                        // Places the knockdown clip at length × (total − current) / total; for
                        // example, clip length 2, total 1 and current 0.25 give time 1.5.
                        float tempAnimTimePos = GetAnimations()[tempAnim].length * (character.GetCurrentShockTimeTotal() - character.GetCurrentShockTime()) / character.GetCurrentShockTimeTotal();
                        // The negated test also catches NaN, such as 0/0 when the total is zero,
                        // and sets the time to 0.
                        if (!(tempAnimTimePos >= 0))
                            tempAnimTimePos = 0;
                        GetAnimations()[tempAnim].time = tempAnimTimePos;
                        freezes = true;
                        break;
                    }
                case ShockOn.STUN:
                    {
                        TODOospeed = false;
                        break;
                    }
                case ShockOn.FREEZE:
                    {
                        freezes = true;
                        break;
                    }
                case ShockOn.SPEED_CHANGE:
                    {
                        TODOospeed = true;
                        break;
                    }
                default:
                    {
                        TODOospeed = true;
                        break;
                    }
            }

            // Knockdown and freeze skip the impact sway and UpdateAnimSpeed, so the clip keeps the
            // speed it had earlier.
            if (freezes)
                return;

            if (TODOospeed)
                if (character.GetFinalStats().move.speed == 0 || character.GetOriginStats().move.speed == 0)
                    SetSpeed(1);
                else
                {
                    float speedRate = character.GetFinalStats().move.speed / character.GetOriginStats().move.speed;
                    if (!(speedRate >= 0))
                        speedRate = 0;
                    SetSpeed(speedRate);
                }
            else
                SetSpeed(1);
        }

        // LateUpdate runs after the Animation has posed the bones, so the offset is added on top
        // of this frame's animated pose.
        if (receivingImpact)
        {
            pelvis = animator.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1");
            // If the bone is not found, receivingImpact stays set and the lookup repeats every
            // frame.
            if (pelvis != null)
            {
                if (!(pelvisImpactTimeCurrent >= pelvisImpactDuration))
                    pelvisImpactTimeCurrent += UnityEngine.Time.deltaTime;
                if (pelvisImpactTimeCurrent < pelvisImpactDuration)
                {
                    // Adds a half sine over the duration: with duration 0.25 and time 0.125 the
                    // offset peaks at sin(π/2) × 67.5 = 67.5 degrees, and it returns to 0 at the
                    // end.
                    float eulerAngZ = pelvis.localEulerAngles.z + UnityEngine.Mathf.Sin(UnityEngine.Mathf.PI * pelvisImpactTimeCurrent / pelvisImpactDuration) * pelvisImpactArc;

                    UnityEngine.Vector3 pionw = pelvis.localEulerAngles;
                    pionw.z = eulerAngZ;
                    pelvis.localEulerAngles = pionw;
                }
                else
                    receivingImpact = false;
            }
        }

        UpdateAnimSpeed();
    }

    public virtual void PlayAnimBasic(string newAnim)
    {
        // A missing Animation or clip leaves anim unchanged, so LateUpdate and the accessors keep
        // using the previous clip.
        if (GetAnimations() == null || GetAnimations().animation.GetClip(newAnim) == null)
            return;
        GetAnimations().Play(newAnim);
        anim = newAnim;
        UpdateAnimSpeed();
    }

    public virtual void PlayAnimFadeDefault(string newAnim)
    {
        if (GetAnimations() == null || GetAnimations().animation == null || GetAnimations().animation.GetClip(newAnim) == null)
            return;
        GetAnimations().CrossFade(newAnim);
        anim = newAnim;
        UpdateAnimSpeed();
    }

    /// <summary>
    /// This method has no guards; tempAnim is what LateUpdate compares with anim when a shock ends.
    /// </summary>
    public virtual void PayTempAnimBasic(string newTempAnim)
    {
        GetAnimations().Play(newTempAnim);
        tempAnim = newTempAnim;
    }

    public virtual void PayTempAnimFadeDefault(string newTempAnim)
    {
        GetAnimations().CrossFade(newTempAnim);
        tempAnim = newTempAnim;
    }

    public virtual void SetSpeed(float newSpeed)
    {
        // A factor set through SetSpeedFactor takes effect from the next SetSpeed call.
        speed = newSpeed * adventureTimeAnimSpeedFactorHack;
    }

    public virtual void SetSpeedFactor(float factor)
    {
        adventureTimeAnimSpeedFactorHack = factor;
    }

    private void UpdateAnimSpeed()
    {
        // There is nothing to scale before a main clip is chosen or while there is no animator.
        if (anim == string.Empty || animator == null)
            return;
        // Scales the stored speed in place; LateUpdate resets it through SetSpeed first, so
        // SetSpeed(0.5) with factor 1 yields a clip speed of 0.7.
        speed *= aventureTimeAnimSpeedHack;
        global::UnityEngine.Animation anims = GetAnimations();
        if ((bool) anims && anims[anim] != null)
            anims[anim].speed = speed;
    }

    /// <summary>
    /// This and the clip accessors below need anim to name an existing clip in GetAnimations().
    /// </summary>
    public virtual void SetAnimCurrentTime(float animTime)
    {
        GetAnimations()[anim].time = animTime;
    }

    public virtual void ActivateAnimator()
    {
        animator.gameObject.SetActiveRecursively(true);
        // Re-runs the Animation lookup after reactivation; if an earlier call had succeeded, the
        // script queue is already empty.
        CreateAnimations();
    }

    public virtual void DeactivateAnimator()
    {
        animator.gameObject.SetActiveRecursively(false);
    }

    public virtual void SetDefaultAnimator()
    {
    }

    public virtual bool AnimatorIsOn()
    {
        return animator.gameObject.active;
    }

    public virtual void StopEmittingAllParticleSystems()
    {
        // Turns off emission on the legacy ParticleEmitter components anywhere under this entity.
        UnityEngine.Component[] found = GetComponentsInChildren(typeof (UnityEngine.ParticleEmitter));
        UnityEngine.Component[] components = found;

        int i = 0;
        for (int count = components.Length; i < count; i++)
        {
            UnityEngine.Component component = components[i];
            RuntimeServices.SetProperty(component, "emit", false);
        }
    }

    public virtual string GetAnim()
    {
        return anim;
    }

    public virtual float GetAnimDuration()
    {
        return GetAnimations()[anim].length;
    }

    public virtual bool AnimIsPlaying()
    {
        return GetAnimations().IsPlaying(anim);
    }

    public virtual bool AnimEnded()
    {
        // The clip counts as ended when there is no such clip, its time equals its length exactly,
        // or it is no longer playing.
        bool ret = GetAnimations()[anim] == null ? true : GetAnimations()[anim].time == GetAnimDuration() ? true : !AnimIsPlaying() ? true : false;
        return ret;
    }

    public virtual float GetAnimCurrTime()
    {
        return GetAnimations()[anim].time;
    }

    public virtual void StopAnim()
    {
        GetAnimations().Stop();
    }
}
