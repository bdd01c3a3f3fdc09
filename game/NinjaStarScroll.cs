/*
 * Replaces the player's normal attack with thrown stars while the scroll is active. Activate
 * caches the character transforms and entity on first use, disables attacking and turns star mode
 * on; Deactivate reverses both. Update advances the cooldown every frame, active or not, and
 * Execute, run by ScrollBase.Update while active, fires one star per Fire1 press.
 */
using UnityEngine;

public class NinjaStarScroll : ScrollBase
{
	[SerializeField]public Effect star;
	public float starCooldownTime;
	private float starCooldownTimeCurrent;
	private Transform character;
	private Transform directionTransform;
	private float yPosition;
	private EntityMain entityMain;

	public NinjaStarScroll()
	{
		starCooldownTime = 1;
		// Starts above starCooldownTime so the first press fires at once.
		starCooldownTimeCurrent = (float)1.1;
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
			directionTransform = character.transform.Find("References/RangeWeaponEffectsStart");
			entityMain = PlayerController.GetPlayerEntity();
		}
		base.Activate(item);
		PlayerController.GetPlayerRef().EnableAttack(false);
		PlayerController.GetPlayerRef().NinjaStar(true);
	}

	public override void Deactivate()
	{
		PlayerController.GetPlayerRef().NinjaStar(false);
		PlayerController.GetPlayerRef().EnableAttack(true);
		base.Deactivate();
	}

	public override void Update()
	{
		starCooldownTimeCurrent += Time.deltaTime;
		base.Update();
	}

	public override void Execute()
	{
		if (Input.GetButtonDown("Fire1") && !(starCooldownTimeCurrent <= starCooldownTime) && PlayerController.GetPlayerRef().components.GetCurrentShock() != ShockOn.STUN && !PlayerController.GetPlayerRef().AmIDead() && !Interactuable.PlayerIsNextToInteractuable() && !entityMain.animationMachineHasControl && PlayerController.GetPlayerRef().IsActionEnabled() && UChest.GetChest().closed && !UPopChoice.Get().IsActive())
		{
			float angle = character.rotation.eulerAngles.y;
			star.SetCurrentPos(character.position);
			star.SetCurrentRotation(character.rotation);
			star.SetCurrentAngle(angle);
			// Unit vector from the character to the reference point, doubled and flattened:
			// character (0,0,0) and point (0,1,1) give (0,1.41,1.41), sent as (0,0,1.41).
			Vector3 direction = (character.position - directionTransform.position).normalized * -2;
			star.SetCurrentDirection(new Vector3(direction.x, 0, direction.z));
			star.SetAdditionalBaseDamage(0);
			star.SetOwner(PlayerController.GetPlayerRef().gameObject);
			star.SetTargetsOnlyFromCharacter(entityMain.GetCharacter());
			entityMain.SendEffect(star);
			// Restarts the cooldown; with starCooldownTime 1 the next star needs over a second.
			starCooldownTimeCurrent = 0;
			PlayerController.GetPlayerRef().SetState(PlayerController.PLAYER_STATE_FIRE);
		}
	}
}
