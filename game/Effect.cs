using System;
using UnityEngine;

/// <summary>
/// What an attack, spell, item or hazard does when sent through EntityMain.SendEffect: whom it
/// may reach (targets, how many and with what chance), how it travels (style, projectile, area,
/// arc, cone), and the modifiers it applies. The current position, angle, rotation, direction,
/// owner, extra base damage and critical chances are set by the sender before each send.
/// </summary>
[Serializable]
public class Effect {
	public const int ENTS_QUANTITY_NONE = 0;
	public const int ENTS_QUANTITY_ALL = -1;
	public const float AREA_RANGE_ALL_ON_SCREEN = -1f;

	public bool targetSelf;
	public bool targetOponent;
	/// <summary>
	/// The item database's target type, seen from the player's side: bit 1 reaches the player and
	/// the companions, bit 2 the enemies (as Item.IsEffectTargetSelf/IsEffectTargetOponent read it).
	/// </summary>
	public int targetSpecificType;
	public int entsQuant;
	public float entsQuantChances = 100;
	public EffectStyle style;
	public float arcSize;
	public CollidingType collidedType;
	public float collidedSpeed;
	public float collidedDuration;
	public CharacterRefference collidedStartLocation;
	public LocalicedType localicedType;
	public float localicedDuration;
	public float areaRange;
	public bool areaUseCone;
	public Modifier[] modifiers;

	private bool targetPlayer;
	private bool targetCompanions;
	private bool targetEnemies;
	private Vector3 currentPos;
	private Quaternion currentRotation = Quaternion.identity;
	private float currentAngle;
	private Vector3 currentDirection = Vector3.forward;
	private int additionalBaseDamage;
	private int criticalChances;
	private GameObject owner;

	/// <summary>
	/// Self is the sender's side and the opponent the other side: the player and companions on
	/// one, the enemies on the other.
	/// </summary>
	public virtual void SetTargetsOnlyFromCharacter(Character character){
		bool heroSide = character is PC;
		targetPlayer = heroSide ? targetSelf : targetOponent;
		targetCompanions = targetPlayer;
		targetEnemies = heroSide ? targetOponent : targetSelf;
	}

	public virtual void SetTargetsFromSpecifics(){
		targetPlayer = (targetSpecificType & 1) != 0;
		targetCompanions = targetPlayer;
		targetEnemies = (targetSpecificType & 2) != 0;
	}

	public virtual bool TargetPlayer(){ return targetPlayer; }
	public virtual bool TargetCompanions(){ return targetCompanions; }
	public virtual bool TargetEnemies(){ return targetEnemies; }

	public virtual void SetCurrentPos(Vector3 pos){ currentPos = pos; }
	public virtual Vector3 GetCurrentPos(){ return currentPos; }
	public virtual float GetCurrentPosX(){ return currentPos.x; }
	public virtual float GetCurrentPosZ(){ return currentPos.z; }

	public virtual void SetCurrentRotation(Quaternion rotation){ currentRotation = rotation; }
	public virtual Quaternion GetCurrentRotation(){ return currentRotation; }

	public virtual void SetCurrentAngle(float angle){ currentAngle = angle; }
	public virtual float GetCurrentAngle(){ return currentAngle; }

	public virtual void SetCurrentDirection(Vector3 direction){ currentDirection = direction; }
	public virtual void SetCurrentDirection(Vector3 from, Vector3 to){ currentDirection = (to - from).normalized; }
	public virtual Vector3 GetCurrentDirection(){ return currentDirection; }

	public virtual void SetAdditionalBaseDamage(int damage){ additionalBaseDamage = damage; }
	public virtual int GetAdditionalBaseDamage(){ return additionalBaseDamage; }

	public virtual void SetCriticalChances(int chances){ criticalChances = chances; }
	public virtual int GetCriticalChances(){ return criticalChances; }

	public virtual void SetOwner(GameObject newOwner){ owner = newOwner; }
	public virtual GameObject GetOwner(){ return owner; }

	public virtual bool HasModifier(ModifierType modifierType){
		if(modifiers == null)
			return false;
		foreach(Modifier m in modifiers)
			if(m != null && m.modifierType == modifierType)
				return true;
		return false;
	}

	/// <summary>
	/// A modifier of a type the effect already has is merged into it: its points are added, or
	/// with replace its values take the old ones' place. Otherwise a copy is appended.
	/// </summary>
	public virtual void AddModifierWithMerge(Modifier modifier, bool replace){
		if(modifiers == null)
			modifiers = new Modifier[0];
		foreach(Modifier m in modifiers){
			if(m == null || m.modifierType != modifier.modifierType)
				continue;
			if(replace){
				m.points = modifier.points;
				m.duration = modifier.duration;
				m.chances = modifier.chances;
				m.auraType = modifier.auraType;
			}
			else
				m.points += modifier.points;
			return;
		}
		Modifier[] grown = new Modifier[modifiers.Length + 1];
		modifiers.CopyTo(grown, 0);
		grown[modifiers.Length] = modifier.Clone();
		modifiers = grown;
	}
}
