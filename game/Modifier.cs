using System;

/// <summary>
/// One change an effect or an item brings: its type, its points, how long it lasts
/// (DURATION_ALWAYS for permanent), the percent chance that it applies, and the aura shown while
/// it lasts. The TYPE_REF_* pairs are the ModifierType ranges that EntityManager.ReceiveEffect
/// sorts modifiers by.
/// </summary>
[Serializable]
public class Modifier {
	public const int TYPE_REF_DAMAGE_FIRST = (int)ModifierType.DAMAGE_BASE;
	public const int TYPE_REF_DAMAGE_LAST = (int)ModifierType.DAMAGE_ACID;
	public const int TYPE_REF_TEMPORARY_SHOCK_FIRST = (int)ModifierType.SHOCK_KNOCKBACK;
	public const int TYPE_REF_TEMPORARY_SHOCK_LAST = (int)ModifierType.CHANGE_MOVE_SPEED;
	public const int TYPE_REF_TEMPORARY_ATTRIBUTE_FIRST = (int)ModifierType.DEFENSE_BASE;
	public const int TYPE_REF_TEMPORARY_ATTRIBUTE_LAST = (int)ModifierType.ATT_MAIN;
	public const int TYPE_REF_HPMPINCR_FIRST = (int)ModifierType.HEALTH_INCREASE;
	public const int TYPE_REF_HPMPINCR_LAST = (int)ModifierType.MANA_INCREASE;

	public const float DURATION_ALWAYS = -1f;

	public ModifierType modifierType;
	public int points;
	public float duration;
	public float chances = 100;
	public AuraType auraType;

	public virtual Modifier Clone(){
		return (Modifier)MemberwiseClone();
	}
}
