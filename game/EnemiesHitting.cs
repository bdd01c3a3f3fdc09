using System.Collections.Generic;

/// <summary>
/// How many enemies of each type, subtype and sub-subtype are hitting one entity right now.
/// </summary>
[System.Serializable]
public class EnemiesHitting {
	private Dictionary<string, int> counts = new Dictionary<string, int>();

	private static string Key(int pEntityType, int pEntitySubType, int pEntitySubSubType){
		return pEntityType + "/" + pEntitySubType + "/" + pEntitySubSubType;
	}

	public virtual void AddEnemyHitting(int pEntityType, int pEntitySubType, int pEntitySubSubType){
		string key = Key(pEntityType, pEntitySubType, pEntitySubSubType);
		counts[key] = GetEnemiesHittingCount(pEntityType, pEntitySubType, pEntitySubSubType) + 1;
	}

	/// <summary>
	/// Never goes below zero.
	/// </summary>
	public virtual void RemoveEnemyHitting(int pEntityType, int pEntitySubType, int pEntitySubSubType){
		int count = GetEnemiesHittingCount(pEntityType, pEntitySubType, pEntitySubSubType);
		if(count > 0)
			counts[Key(pEntityType, pEntitySubType, pEntitySubSubType)] = count - 1;
	}

	public virtual int GetEnemiesHittingCount(int pEntityType, int pEntitySubType, int pEntitySubSubType){
		int count;
		return counts.TryGetValue(Key(pEntityType, pEntitySubType, pEntitySubSubType), out count) ? count : 0;
	}
}
