/*
 * Fires a three-way spread of paint shots in place of the player's attack while the scroll is
 * active. Activate caches the character transforms and entity on first use and disables the normal
 * attack until Deactivate. Update advances the cooldown every frame, and Execute, run by
 * ScrollBase.Update while active, sends a centre shot and two side shots per Fire1 press once the
 * cooldown has passed. DirectionPlus45 and DirectionMinus45 bend the centre direction for the side
 * shots.
 */
using UnityEngine;

public class PaintWorkScroll : ScrollBase
{
	[SerializeField]public Effect gun1;
	[SerializeField]public Effect gun2;
	[SerializeField]public Effect gun3;
	public float missileCooldownTime;
	private float missileCooldownTimeCurrent;
	private Transform character;
	private Transform directionTransform;
	private float yPosition;
	private EntityMain entityMain;

	public PaintWorkScroll()
	{
		missileCooldownTime = 1;
		// Starts above missileCooldownTime so the first press fires at once.
		missileCooldownTimeCurrent = (float)1.1;
		
	}

	public virtual void Start()
	{
		yPosition = 0;
	}

	public override void Activate(ItemBase item)
	{
		if (entityMain == null)
		{
			Transform entity = PlayerController.getPlayer().transform.Find("EntityCommonAtts");
			character = entity.transform.Find("Character");
			directionTransform = character.transform.Find("References/EffectsStart");
			entityMain = PlayerController.GetPlayerEntity();
		}
		base.Activate(item);
		PlayerController.GetPlayerRef().EnableAttack(false);
	}
	
	public override void Deactivate()
	{
		PlayerController.GetPlayerRef().EnableAttack(true);
		base.Deactivate();
	}
	
	public override void Update()
	{
		missileCooldownTimeCurrent += Time.deltaTime;
		base.Update();
	}
	
	public override void Execute()
	{
		// All must hold: a fresh Fire1 press, cooldown passed, player not stunned or dead, not
		// beside an interactable, animation machine not in control, actions enabled, chest closed
		// and no choice popup open.
		if (Input.GetButtonDown("Fire1") && !(missileCooldownTimeCurrent <= missileCooldownTime) && PlayerController.GetPlayerRef().components.GetCurrentShock() != ShockOn.STUN && !PlayerController.GetPlayerRef().AmIDead() && !Interactuable.PlayerIsNextToInteractuable() && !entityMain.animationMachineHasControl && PlayerController.GetPlayerRef().IsActionEnabled() && UChest.GetChest().closed && !UPopChoice.Get().IsActive())
		{
			float angle = character.rotation.eulerAngles.y;
			gun1.SetCurrentPos(character.position);
			gun1.SetCurrentRotation(character.rotation);
			gun1.SetCurrentAngle(angle);
			// Centre shot: unit vector from the character toward the effects start point, doubled
			// and flattened to y = 0.
			Vector3 direction = (character.position - directionTransform.position).normalized * -2;
			gun1.SetCurrentDirection(new Vector3(direction.x, 0, direction.z));
			gun1.SetAdditionalBaseDamage(0);
			gun1.SetOwner(PlayerController.GetPlayerRef().gameObject);
			gun1.collidedType = CollidingType.PAINTWORK_1;
			gun1.SetTargetsOnlyFromCharacter(entityMain.GetCharacter());
			entityMain.SendEffect(gun1);

			gun2.SetCurrentPos(character.position);
			gun2.SetCurrentRotation(character.rotation);
			gun2.SetCurrentAngle(angle + 45);
			// Side shot built from the unit vector, bent, flattened and then doubled; its angle is
			// the character's yaw plus 45.
			gun2.SetCurrentDirection(DirectionPlus45((character.position - directionTransform.position).normalized * -1) * 2);
			gun2.SetAdditionalBaseDamage(0);
			gun2.SetOwner(PlayerController.GetPlayerRef().gameObject);
			gun2.collidedType = CollidingType.PAINTWORK_2;
			gun2.SetTargetsOnlyFromCharacter(entityMain.GetCharacter());
			entityMain.SendEffect(gun2);

			gun3.SetCurrentPos(character.position);
			gun3.SetCurrentRotation(character.rotation);
			gun3.SetCurrentAngle(angle - 45);
			gun3.SetCurrentDirection(DirectionMinus45((character.position - directionTransform.position).normalized * -1) * 2);
			gun3.SetAdditionalBaseDamage(0);
			gun3.SetOwner(PlayerController.GetPlayerRef().gameObject);
			gun3.collidedType = CollidingType.PAINTWORK_3;
			gun3.SetTargetsOnlyFromCharacter(entityMain.GetCharacter());
			entityMain.SendEffect(gun3);
			
			
			missileCooldownTimeCurrent = 0;
			PlayerController.GetPlayerRef().SetState(PlayerController.PLAYER_STATE_FIRE);
		}
	}

	/// <summary>
	/// Shifts a unit direction sideways: when x is near zero (pointing along z) it moves x by 0.5,
	/// when z is near zero it moves z, otherwise a quadrant rule moves both by 0.25. Example:
	/// (0,0,1) becomes (0.5,0,1), doubled by the caller to (1,0,2); (0.71,0,0.71) becomes
	/// (0.96,0,0.46). y is always dropped.
	/// </summary>
	private Vector3 DirectionPlus45(Vector3 direction)
	{
		PaintWorkScroll paintWorkScroll = this;
		Vector3 result = default(Vector3);
		if (paintWorkScroll.IsSimilar(direction.x) && !(direction.z <= 0)) result = new Vector3(direction.x + (float)0.5, direction.y, direction.z);
		else if (paintWorkScroll.IsSimilar(direction.x) && !(direction.z >= 0)) result = new Vector3(direction.x - (float)0.5, direction.y, direction.z);
		else if (paintWorkScroll.IsSimilar(direction.z) && !(direction.x <= 0)) result = new Vector3(direction.x, direction.y, direction.z - (float)0.5);
		else if (paintWorkScroll.IsSimilar(direction.z) && !(direction.x >= 0)) result = new Vector3(direction.x, direction.y, direction.z + (float)0.5);
		else
		{
			// These quadrant tests use strict signs, so at most one applies; if x and z are both
			// exactly 0, no branch matches and the zero vector is returned.
			if (!(direction.x <= 0) && !(direction.z <= 0)) result = new Vector3(direction.x + (float)0.25, direction.y, direction.z - (float)0.25);
			if (!(direction.x <= 0) && !(direction.z >= 0)) result = new Vector3(direction.x - (float)0.25, direction.y, direction.z - (float)0.25);
			if (!(direction.x >= 0) && !(direction.z >= 0)) result = new Vector3(direction.x - (float)0.25, direction.y, direction.z + (float)0.25);
			if (!(direction.x >= 0) && !(direction.z <= 0)) result = new Vector3(direction.x + (float)0.25, direction.y, direction.z + (float)0.25);
		}
		return new Vector3(result.x, 0, result.z);
	}

	/// <summary>
	/// Mirror of DirectionPlus45 with every shift of opposite sign: (0,0,1) becomes (-0.5,0,1) and
	/// (0.71,0,0.71) becomes (0.46,0,0.96).
	/// </summary>
	private Vector3 DirectionMinus45(Vector3 direction)
	{
		PaintWorkScroll paintWorkScroll = this;
		Vector3 result = default(Vector3);
		if (paintWorkScroll.IsSimilar(direction.x) && !(direction.z <= 0)) result = new Vector3(direction.x - (float)0.5, direction.y, direction.z);
		else if (paintWorkScroll.IsSimilar(direction.x) && !(direction.z >= 0)) result = new Vector3(direction.x + (float)0.5, direction.y, direction.z);
		else if (paintWorkScroll.IsSimilar(direction.z) && !(direction.x <= 0)) result = new Vector3(direction.x, direction.y, direction.z + (float)0.5);
		else if (paintWorkScroll.IsSimilar(direction.z) && !(direction.x >= 0)) result = new Vector3(direction.x, direction.y, direction.z - (float)0.5);
		else
		{
			if (!(direction.x <= 0) && !(direction.z <= 0)) result = new Vector3(direction.x - (float)0.25, direction.y, direction.z + (float)0.25);
			if (!(direction.x <= 0) && !(direction.z >= 0)) result = new Vector3(direction.x + (float)0.25, direction.y, direction.z + (float)0.25);
			if (!(direction.x >= 0) && !(direction.z >= 0)) result = new Vector3(direction.x + (float)0.25, direction.y, direction.z - (float)0.25);
			if (!(direction.x >= 0) && !(direction.z <= 0)) result = new Vector3(direction.x - (float)0.25, direction.y, direction.z - (float)0.25);
		}
		return new Vector3(result.x, 0, result.z);
	}

	/// <summary>
	/// True only when the value lies strictly between -0.001 and 0.001: 0.0005 gives true, -0.5
	/// fails the second test and 0.5 the first.
	/// </summary>
	private bool IsSimilar(float axeValue)
	{
		bool result = axeValue < (float)0.001;
		if (axeValue < (float)0.001)
		{
			result = axeValue > (float)-0.001;
		}
		return result;
	}
}
