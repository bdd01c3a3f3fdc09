using System;

/// <summary>
/// A character on the player's side (the player and the companions): experience, the
/// attribute points still to spend, and the character's own attributes raised one by one.
/// </summary>
[Serializable]
public class PC : Character {
	public int attributesPointsToAssign;
	public int spellsPointsToAssign;

	protected int experience;

	public virtual void AddExperience(int points){ experience += points; }

	public virtual int GetExperience(){ return experience; }

	public virtual void SetExperience(int points){ experience = points; }

	public virtual void AddOriginMainAttribute(int points){
		AddOriginAttribute(mainAttributesType, points);
	}

	public virtual void AddOriginAttStrength(int points){ AddOriginAttribute(eStats.STRENGTH, points); }

	public virtual void AddOriginAttRanged(int points){ AddOriginAttribute(eStats.RANGED, points); }

	public virtual void AddOriginAttMagic(int points){ AddOriginAttribute(eStats.MAGIC, points); }

	public virtual void AddOriginAttDefense(int points){ AddOriginAttribute(eStats.DEFENSE, points); }

	protected virtual void AddOriginAttribute(eStats attribute, int points){
		CharStats add = new CharStats();
		add.SetAttribute(attribute, points);
		originStats.Add(add);
	}

	public virtual int GetTrueFinalDefenseBase(){
		return GetFinalStats().attributes.defense;
	}
}
