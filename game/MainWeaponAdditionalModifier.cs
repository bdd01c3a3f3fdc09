using System;

/// <summary>
/// A modifier merged into the main weapon's effect when the player reaches atLevel.
/// </summary>
[Serializable]
public class MainWeaponAdditionalModifier
{
	public int atLevel;
	public Modifier modifier;
}
