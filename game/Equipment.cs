using System;

/// <summary>
/// An item worn by the player: meshID picks the model the CharacterEquiper shows (-1 is none) and
/// modifiers add to the player's stats while it is worn.
/// </summary>
[Serializable]
public class Equipment : Item
{
	public int meshID;
	public Modifier[] modifiers;

	public override bool initialize(ItemGenerationData gd, int qualityLevel, string qualityName, eStats mainAttribute, int playerLevel, float max)
	{
		meshID = gd.meshID;
		return base.initialize(gd, qualityLevel, qualityName, mainAttribute, playerLevel, max);
	}

	protected override void applyEffectModifiers(UnityScript.Lang.Array mods)
	{
		modifiers = new Modifier[mods.length];
		for (int i = 0; i < modifiers.Length; i++)
			modifiers[i] = mods[i] as Modifier;
	}
}
