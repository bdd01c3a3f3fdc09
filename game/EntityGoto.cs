/// <summary>
/// Steers an entity each frame toward a stored XZ goal through the collision controller of its
/// EntityMain. Update turns the character's speed (or defaultSpeed), state multipliers and
/// deltaTime into a per-frame step and aims it along the Atan2 heading to the goal. It then moves
/// freely, or fits height to terrain found by a downward raycast and moves, or, with no terrain
/// ahead, clears the goal and gives EntityMain a fall position. After each move isMoving is
/// recomputed from the distanceMin test, and a stuck timer grows while displacement stays tiny.
/// SetGotoPos starts a trip; ResetGotoPos ends it by targeting the current spot.
/// </summary>
[System.Serializable]
[UnityEngine.RequireComponent(typeof(EntityMain))]
public class EntityGoto : UnityEngine.MonoBehaviour
{
    public float distanceMin;
    public float stuckedTimeMax;
    public float stuckedRangeMax;
    public float defaultSpeed;
    public bool directControl;
    private EntityMain entityMain;
    private float gotoPosX;
    private float gotoPosZ;
    private bool isMoving;
    private float stuckedTime;
    private float defaultDistanceMin;
    private float defaultStuckedTimeMax;
    private float defaultStuckedRangeMax;
    private float defaultDefaultSpeed;
    private float ladyDx;
    private float ladyDz;
    private float ladyAngle;

    public EntityGoto()
    {
        distanceMin = 1;
        stuckedTimeMax = 0.25f;
        stuckedRangeMax = 0.025f;
        defaultSpeed = 2.5f;
        defaultDistanceMin = distanceMin;
        defaultStuckedTimeMax = stuckedTimeMax;
        defaultStuckedRangeMax = stuckedRangeMax;
        defaultDefaultSpeed = defaultSpeed;
    }

    public virtual void Start()
    {
        entityMain = (EntityMain)this.GetComponent(typeof(EntityMain));
        // ResetGotoPos reads the transform, so it is called here rather than in the constructor;
        // the goal starts at the current position, and isMoving is then cleared explicitly.
        ResetGotoPos();
        ResetIsMoving();
        // Captures the values as configured on the component, which Unity applies after the
        // constructor, so ResetPublicVariables restores these rather than the constructor's
        // literals.
        defaultDistanceMin = distanceMin;
        defaultStuckedTimeMax = stuckedTimeMax;
        defaultStuckedRangeMax = stuckedRangeMax;
        defaultDefaultSpeed = defaultSpeed;
        stuckedTime = 0;
    }

    public virtual void ResetPublicVariables()
    {
        distanceMin = defaultDistanceMin;
        stuckedTimeMax = defaultStuckedTimeMax;
        stuckedRangeMax = defaultStuckedRangeMax;
        defaultSpeed = defaultDefaultSpeed;
        stuckedTime = 0;
    }

    public virtual void Update()
    {
        // The frame is skipped when the entity is idle and the player exists without lady mode, or
        // whenever the player's actions are disabled; with no player at all, an idle entity still
        // runs the update.
        if ((isMoving == false && PlayerController.GetPlayerRef() != null && !PlayerController.GetPlayerRef().IsLadyOn()) || (PlayerController.GetPlayerRef() != null && !PlayerController.GetPlayerRef().IsActionEnabled())) return;
        // An open chest freezes this update.
        if (UChest.GetChest() != null && !UChest.GetChest().closed) return;
        // Without a collision controller nothing can move, so the entity is marked idle.
        if (entityMain.GetCollisionCheckController() == null)
        {
            SetIsMoving(false);
        }
        else
        {
            Character character = ((EntityMain)this.GetComponent(typeof(EntityMain))).GetCharacter();
            float deltaSpeed;
            deltaSpeed = default(float);
            if (character != null)
            {
                deltaSpeed = character.GetMoveSpeedCurrent();
                // During knockback only a zero or negative speed survives, which moves the entity
                // opposite its heading; otherwise negative speeds are clamped to zero.
                if (character.GetCurrentShock() == ShockOn.KNOCKBACK)
                {
                    if (!(deltaSpeed <= 0)) deltaSpeed = 0;
                }
                else if (!(deltaSpeed >= 0)) deltaSpeed = 0;
            }
            else deltaSpeed = defaultSpeed;
            // In lady mode with an active scroll, that object's "velocity" property, read by name
            // at runtime, replaces the speed.
            if (PlayerController.GetPlayerRef() != null && PlayerController.GetPlayerRef().IsLadyOn() && PlayerController.GetPlayerRef().activeScroll != null) deltaSpeed = System.Convert.ToSingle(UnityScript.Lang.UnityRuntimeServices.GetProperty(PlayerController.GetPlayerRef().activeScroll, "velocity"));
            // From here deltaSpeed is a distance per frame; for example 2.5 × 0.02 s = 0.05 units.
            deltaSpeed *= UnityEngine.Time.deltaTime;
            // Swimming outside trash scales the step by 0.4 without the rubber ring or by 0.7 with
            // it, and trash alone scales it by 0.2, so a 0.05 step becomes 0.02, 0.035 or 0.01.
            if (entityMain.IsSwimming() && !entityMain.IsInTrash() && (PlayerController.GetPlayerRef() == null || PlayerController.GetPlayerRef().HasRubberRing() == false)) deltaSpeed *= 0.4f;
            if (entityMain.IsSwimming() && !entityMain.IsInTrash() && PlayerController.GetPlayerRef() != null && PlayerController.GetPlayerRef().HasRubberRing() == true) deltaSpeed *= 0.7f;
            if (entityMain.IsInTrash()) deltaSpeed *= 0.2f;
            // In lady mode an idle entity gets a goal one step ahead along last frame's heading; a
            // heading off the four axis directions turns the entity 90 degrees and sends the step
            // along +X, since Sin(π/2) = 1 and Cos(π/2) = 0.
            if (!isMoving && PlayerController.GetPlayerRef() != null && PlayerController.GetPlayerRef().IsLadyOn())
            {
                gotoPosX = this.transform.position.x + UnityEngine.Mathf.Sin(ladyAngle) * deltaSpeed;
                gotoPosZ = this.transform.position.z + UnityEngine.Mathf.Cos(ladyAngle) * deltaSpeed;
                if (ladyAngle != (float)System.Math.PI && ladyAngle != 0 && ladyAngle != (float)(System.Math.PI / 2) && ladyAngle != (float)(-System.Math.PI / 2))
                {
                    entityMain.Turn(90, false);
                    gotoPosX = this.transform.position.x + UnityEngine.Mathf.Sin((float)(System.Math.PI / 2)) * deltaSpeed;
                    gotoPosZ = this.transform.position.z + UnityEngine.Mathf.Cos((float)(System.Math.PI / 2)) * deltaSpeed;
                }
            }

            // calculate the angle between this entity and its goal
            float startX = this.transform.position.x;
            // Absolute coordinates are kept so this frame's displacement can be measured for the
            // stuck check.
            if (!(startX >= 0)) startX = -startX;
            float startZ = this.transform.position.z;
            if (!(startZ >= 0)) startZ = -startZ;
            // Atan2 takes (dx, dz), so the angle is measured from +Z toward +X to match Sin for X
            // and Cos for Z; a goal straight along +X gives π/2.
            float finalAngle = UnityEngine.Mathf.Atan2(gotoPosX - this.transform.position.x, gotoPosZ - this.transform.position.z);
            // push companions out of the radius of the player
            ladyAngle = finalAngle;
            // Only the player pushes companions, using the same step length.
            if (entityMain.entityType == EntityTypes.TYPE_PLAYER) entityMain.PushCompanions(deltaSpeed);
            UnityEngine.Vector3 fallPos;
            fallPos = default(UnityEngine.Vector3);
            UnityEngine.RaycastHit hit;
            hit = default(UnityEngine.RaycastHit);
            // Flying while the player is airborne, or lady mode, moves the entity with no terrain
            // probe.
            if (PlayerController.GetPlayerRef() != null && ((PlayerController.GetPlayerRef().IsOnAir() && entityMain.IsFlying()) || (PlayerController.GetPlayerRef().IsLadyOn())))
            {
                entityMain.GetCollisionCheckController().Move(new UnityEngine.Vector3(UnityEngine.Mathf.Sin(finalAngle) * deltaSpeed, 0, UnityEngine.Mathf.Cos(finalAngle) * deltaSpeed));
            }
            // update displayement
            else if (UnityEngine.Physics.Raycast(this.transform.position + new UnityEngine.Vector3((float)(UnityEngine.Mathf.Sin(finalAngle) * deltaSpeed), 3f, (float)(UnityEngine.Mathf.Cos(finalAngle) * deltaSpeed)), -UnityEngine.Vector3.up, out hit, 10, 1 << (UnityEngine.LayerMask.NameToLayer("Terrain") & 31)))
            {
                // The probe starts 3 units above the next step and reaches 10 down, so terrain
                // from 3 above to 7 below that point counts; above the hit the entity sinks 0.01
                // per frame instead of dropping at once.
                if (this.transform.position.y > hit.point.y)
                {
                    float loweredHeight = this.transform.position.y - 0.01f;
                    UnityEngine.Vector3 position = this.transform.position;
                    position.y = loweredHeight;
                    this.transform.position = position;
                }
                // Below the terrain the entity snaps straight up to the hit height.
                if (this.transform.position.y < hit.point.y)
                {
                    float terrainHeight = hit.point.y;
                    UnityEngine.Vector3 position = this.transform.position;
                    position.y = terrainHeight;
                    this.transform.position = position;
                }
                entityMain.GetCollisionCheckController().Move(new UnityEngine.Vector3(UnityEngine.Mathf.Sin(finalAngle) * deltaSpeed, 0, UnityEngine.Mathf.Cos(finalAngle) * deltaSpeed));
            }
            else
            {
                // With no terrain ahead, the goal is cleared, EntityMain gets a fall position ten
                // steps ahead, and the frame ends before the stuck check.
                ResetGotoPos();
                fallPos = this.transform.position + new UnityEngine.Vector3((float)(UnityEngine.Mathf.Sin(finalAngle) * deltaSpeed * 10), 3f, (float)(UnityEngine.Mathf.Cos(finalAngle) * deltaSpeed * 10));
                entityMain.SetFallPosition(fallPos.x, fallPos.z);
                return;
            }
            // Recomputed after moving so isMoving drops once the entity is within distanceMin.
            SetIsMovingFromCurrentPos();
            float endX = this.transform.position.x;
            if (!(endX >= 0)) endX = -endX;
            float endZ = this.transform.position.z;
            if (!(endZ >= 0)) endZ = -endZ;
            // Displacement is the sum of the changes in absolute X and Z; for example (1, 2) to
            // (1.01, 2.01) gives 0.02, under the 0.025 default, so the frame counts toward being
            // stuck.
            float deltaDistance = 0;
            if (endX > startX)
                deltaDistance += endX - startX;
            else
                deltaDistance += startX - endX;
            if (endZ > startZ)
                deltaDistance += endZ - startZ;
            else
                deltaDistance += startZ - endZ;
            if (!(deltaDistance >= stuckedRangeMax))
            {
                stuckedTime += UnityEngine.Time.deltaTime;
                if (!(stuckedTime < stuckedTimeMax))
                {
                    // ResetGotoPos zeroes stuckedTime through SetGotoPos, so the clamp must come
                    // after it; IsStucked relies on the exact value set here. Any frame that moves
                    // at least stuckedRangeMax clears the timer.
                    ResetGotoPos();
                    stuckedTime = stuckedTimeMax;
                }
            }
            else stuckedTime = 0;
        }
    }

    /// <summary>
    /// Starting a trip clears the stuck timer, and isMoving is set false at once if the goal is
    /// already within distanceMin.
    /// </summary>
    public virtual void SetGotoPos(float posX, float posZ)
    {
        gotoPosX = posX;
        gotoPosZ = posZ;
        SetIsMovingFromCurrentPos();
        stuckedTime = 0;
    }

    public virtual void ResetGotoPos()
    {
        SetGotoPos(this.transform.position.x, this.transform.position.z);
    }

    public virtual void SetIsMoving(bool val)
    {
        isMoving = val;
    }

    public virtual void ResetIsMoving()
    {
        SetIsMoving(false);
    }

    public virtual void SetIsMovingFromCurrentPos()
    {
        SetIsMoving(!ArrivesToDestiny());
    }

    public virtual bool ArrivesToDestiny()
    {
        float deltaX = gotoPosX - this.transform.position.x;
        float deltaZ = gotoPosZ - this.transform.position.z;
        // Squared distances avoid a square root; with distanceMin 1, offsets (0.6, 0.7) give 0.85
        // < 1, so the entity counts as arrived.
        return deltaX * deltaX + deltaZ * deltaZ < distanceMin * distanceMin;
    }

    public virtual bool IsMoving()
    {
        return isMoving;
    }

    public virtual bool IsStucking()
    {
        // True as soon as any stuck time has built up, before the limit is reached.
        return stuckedTime > 0;
    }

    public virtual bool IsStucked()
    {
        // Exact equality holds because Update clamps stuckedTime to stuckedTimeMax itself.
        return stuckedTime == stuckedTimeMax;
    }

    public virtual void Main()
    {
    }
}
