/// <summary>
/// Moves an entity along a fixed heading set by Goto until StopMoving, with no goal point or
/// arrival test. Start drops the entity onto terrain found by a downward raycast. Each moving
/// frame, Update turns the character's current speed into a step, adjusts it for a frog-named
/// animation, knockback and slowing, and passes it to Advance. Advance fits height to terrain ahead
/// and moves through the collision controller only if terrain was found. A stuck timer grows while
/// displacement stays under stuckedRangeMax and is cleared only when movement starts again.
/// </summary>
[System.Serializable]
[UnityEngine.RequireComponent(typeof(EntityMain))]
public class EntityGotoAngle : UnityEngine.MonoBehaviour
{
    public float stuckedTimeMax;
    public float stuckedRangeMax;
    private EntityMain entityMain;
    private bool isMoving;
    private float angle;
    private float stuckedTime;
    private float defaultStuckedTimeMax;
    private float defaultStuckedRangeMax;
    private UnityEngine.Animation anim;
    private bool hackFrog;

    public EntityGotoAngle()
    {
        stuckedTimeMax = 0.25f;
        stuckedRangeMax = 0.025f;
    }

    public virtual void Start()
    {
        entityMain = (EntityMain)this.GetComponent(typeof(EntityMain));
        stuckedTime = 0;
        ResetIsMoving();
        defaultStuckedTimeMax = stuckedTimeMax;
        defaultStuckedRangeMax = stuckedRangeMax;
        UnityEngine.RaycastHit hit;
        hit = default(UnityEngine.RaycastHit);
        // Probing from 8 units above and 10 down finds terrain between 8 above and 2 below the
        // entity.
        if (UnityEngine.Physics.Raycast(this.transform.position + new UnityEngine.Vector3(0, 8f, 0), -UnityEngine.Vector3.up, out hit, 10, 1 << (UnityEngine.LayerMask.NameToLayer("Terrain") & 31)))
        {
            float terrainHeight = hit.point.y;
            UnityEngine.Vector3 position = this.transform.position;
            position.y = terrainHeight;
            this.transform.position = position;
        }
    }

    public virtual void ResetPublicVariables()
    {
        stuckedTimeMax = defaultStuckedTimeMax;
        stuckedRangeMax = defaultStuckedRangeMax;
    }

    public virtual void Update()
    {
        if (isMoving == false) return;
        // The child Animation is found on the first moving frame and cached, and the name check
        // decides once whether frog stepping applies.
        if (anim == null)
        {
            anim = ((UnityEngine.Animation)this.GetComponentInChildren(typeof(UnityEngine.Animation)));
            if (anim.gameObject.name.Contains("Frog")) hackFrog = true;
        }
        if (entityMain.GetCollisionCheckController() == null)
        {
            SetIsMoving(false);
        }
        else
        {
            float startX = this.transform.position.x;
            if (!(startX >= 0)) startX = -startX;
            float startZ = this.transform.position.z;
            if (!(startZ >= 0)) startZ = -startZ;
            Character character = ((EntityMain)this.GetComponent(typeof(EntityMain))).GetCharacter();
            // The step length for this frame is speed × deltaTime.
            float deltaDistance = character.GetMoveSpeedCurrent() * UnityEngine.Time.deltaTime;
            float enemyAnimationTime;
            if (hackFrog)
            {
                // The run clip time is wrapped into one loop; the entity advances only between
                // 0.55 and 1.0 seconds into it, at 1.5 times the step, so at 0.8 s it moves and at
                // 0.3 s it stays put.
                enemyAnimationTime = UnityEngine.Mathf.Repeat(anim["run"].time, anim["run"].length);
                if (enemyAnimationTime < 0.55f || (!(enemyAnimationTime <= 1.0f))) deltaDistance = 0;
                else deltaDistance *= 1.5f;
            }
            // Knockback keeps only non-positive steps, otherwise negative steps become zero;
            // slowing then cuts the step to 30%.
            if (character.GetCurrentShock() == ShockOn.KNOCKBACK)
            {
                if (!(deltaDistance <= 0)) deltaDistance = 0;
            }
            else if (!(deltaDistance >= 0)) deltaDistance = 0;
            if (entityMain.IsSlowed()) deltaDistance *= 0.3f;
            // update displayement
            Advance(angle, deltaDistance);
            float endX = this.transform.position.x;
            if (!(endX >= 0)) endX = -endX;
            float endZ = this.transform.position.z;
            if (!(endZ >= 0)) endZ = -endZ;
            float deltaPosition = 0;
            if (endX > startX)
                deltaPosition += endX - startX;
            else
                deltaPosition += startX - endX;
            if (endZ > startZ)
                deltaPosition += endZ - startZ;
            else
                deltaPosition += startZ - endZ;
            // The timer grows only up to stuckedTimeMax and is clamped there so IsStucked's
            // equality holds; a frame with enough displacement leaves the timer unchanged rather
            // than clearing it.
            if (!(deltaPosition >= stuckedRangeMax) && !(stuckedTime >= stuckedTimeMax))
            {
                stuckedTime += UnityEngine.Time.deltaTime;
                if (!(stuckedTime <= stuckedTimeMax)) stuckedTime = stuckedTimeMax;
            }
        }
    }

    public virtual void Goto(float newAngle)
    {
        angle = newAngle;
        SetIsMoving(true);
    }

    public virtual void StopMoving()
    {
        SetIsMoving(false);
    }

    public virtual void Advance(float angle, float force)
    {
        UnityEngine.RaycastHit hit;
        hit = default(UnityEngine.RaycastHit);
        // The probe spans 3 above to 7 below the next step; with no terrain there, the entity
        // neither moves nor changes height.
        if (UnityEngine.Physics.Raycast(this.transform.position + new UnityEngine.Vector3((float)(UnityEngine.Mathf.Sin(angle) * force), 3f, (float)(UnityEngine.Mathf.Cos(angle) * force)), -UnityEngine.Vector3.up, out hit, 10, 1 << (UnityEngine.LayerMask.NameToLayer("Terrain") & 31)))
        {
            float height = hit.point.y;
            UnityEngine.Vector3 position = this.transform.position;
            position.y = height;
            this.transform.position = position;
            entityMain.GetCollisionCheckController().Move(new UnityEngine.Vector3(UnityEngine.Mathf.Sin(angle) * force, 0, UnityEngine.Mathf.Cos(angle) * force));
        }
    }

    public virtual void SetIsMoving(bool val)
    {
        // Starting to move clears the stuck timer, while stopping keeps it, so IsStucked can still
        // be read afterwards.
        if (val) stuckedTime = 0;
        isMoving = val;
    }

    public virtual void ResetIsMoving()
    {
        SetIsMoving(false);
    }

    public virtual bool IsMoving()
    {
        return isMoving;
    }

    public virtual bool IsStucking()
    {
        return stuckedTime > 0;
    }

    public virtual bool IsStucked()
    {
        return stuckedTime == stuckedTimeMax;
    }

    public virtual void Main()
    {
    }
}
