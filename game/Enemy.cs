using System;

/// <summary>
/// An enemy's character (EnemyBehaviour.components): its weapon and the experience it gives.
/// </summary>
[Serializable]
public class Enemy : Character {
	public CompanionInventory inventory = new CompanionInventory();
	public int experienceGived;
}
