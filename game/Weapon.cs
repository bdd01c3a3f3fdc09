using System;

/// <summary>
/// Equipment held in the hand. Its effect is what an attack sends; weaponType tells which damage
/// column and attribute it uses, getWeaponType the kind of weapon for the game report.
/// </summary>
[Serializable]
public class Weapon : Equipment
{
	public Effect effect;
	public WeaponType weaponType;
	public eWeaponTypes weaponKind;

	public override UssableTypes getType()
	{
		return UssableTypes.WEAPON;
	}

	public virtual eWeaponTypes getWeaponType()
	{
		return weaponKind;
	}

	public override bool initialize(ItemGenerationData gd, int qualityLevel, string qualityName, eStats mainAttribute, int playerLevel, float max)
	{
		weaponKind = gd.weaponType;
		if (weaponKind == eWeaponTypes.PISTOL || weaponKind == eWeaponTypes.SHATTERGUN || weaponKind == eWeaponTypes.SMG)
			weaponType = WeaponType.RANGED;
		else if (weaponKind == eWeaponTypes.BONE_STAFF || weaponKind == eWeaponTypes.WOOD_STAFF)
			weaponType = WeaponType.STAVE;
		else
			weaponType = WeaponType.MELEE;
		return base.initialize(gd, qualityLevel, qualityName, mainAttribute, playerLevel, max);
	}

	protected override void initializeEffect(EffectData eff)
	{
		effect = new Effect();
		effect.targetSelf = Item.IsEffectTargetSelf(eff.targetType);
		effect.targetOponent = Item.IsEffectTargetOponent(eff.targetType);
		effect.targetSpecificType = eff.targetType;
		effect.entsQuant = eff.entsQuant;
		effect.entsQuantChances = eff.entsQuantChances;
		effect.style = (EffectStyle)eff.style;
		effect.arcSize = eff.arcSize;
		effect.collidedType = (CollidingType)eff.collidedType;
		effect.collidedSpeed = eff.collidedSpeed;
		effect.collidedDuration = eff.collidedDuration;
		effect.areaRange = eff.areaRange;
		effect.areaUseCone = eff.areaUseCone;
		effect.localicedType = (LocalicedType)eff.localicedType;
		effect.localicedDuration = eff.localicedDuration;
	}

	/// <summary>
	/// The rolled modifiers add to the stats while worn and to every hit of the effect.
	/// </summary>
	protected override void applyEffectModifiers(UnityScript.Lang.Array mods)
	{
		base.applyEffectModifiers(mods);
		if (effect != null)
			effect.modifiers = modifiers;
	}
}
