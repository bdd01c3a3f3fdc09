using System;
using UnityEngine;

/// <summary>
/// A scripted character that is neither enemy nor companion: quest scripts walk it to places,
/// turn it, have it talk to someone and make it appear or vanish through a portal. After a walk
/// or a talk it turns back to its origin angle.
/// </summary>
[Serializable]
[RequireComponent(typeof(EntityMain))]
public class NPCBehaviour : MonoBehaviour
{
	public string idleAnim = "idle";
	public string moveAnim = "run";
	public string talkAnim = "talk";
	private EntityMain entityMain;
	private float originAngle;
	private bool walking;

	public virtual void Start()
	{
		entityMain = (EntityMain)GetComponent(typeof(EntityMain));
		originAngle = transform.rotation.eulerAngles.y;
		entityMain.PlayAnim(idleAnim, false);
	}

	public virtual void Goto(float posX, float posZ)
	{
		walking = true;
		entityMain.GotoPlace(posX, posZ);
		entityMain.PlayAnim(moveAnim, false);
	}

	public virtual void SetOriginAngle(float angle)
	{
		originAngle = angle;
	}

	public virtual void TalkToEntity(GameObject entity)
	{
		walking = false;
		entityMain.StopGoto();
		entityMain.TurnFromPos(entity.transform.position, false);
		entityMain.PlayAnim(talkAnim, false);
	}

	public virtual void StopTalking()
	{
		entityMain.Turn(originAngle, false);
		entityMain.PlayAnim(idleAnim, false);
	}

	/// <summary>
	/// A turned off NPC (dead, for example) cannot be picked with the mouse.
	/// </summary>
	public virtual bool IsMouseCheckable()
	{
		return enabled;
	}

	public virtual void LateUpdate()
	{
		if (walking && !entityMain.IsMoving())
		{
			walking = false;
			entityMain.Turn(originAngle, false);
			entityMain.PlayAnim(idleAnim, false);
		}
	}

	public virtual void DropTeleportApparition()
	{
		GlobalEffectManager.Get().DropCommonEffect(CommonEffectsEnum.PORTAL, Quaternion.identity, new Vector3(0, 0.8f, 0), transform.position);
	}

	public virtual void DropTeleportDisapparition()
	{
		GlobalEffectManager.Get().DropCommonEffect(CommonEffectsEnum.PORTAL, Quaternion.identity, new Vector3(0, 0.8f, 0), transform.position);
	}
}
