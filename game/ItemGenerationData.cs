using System;

/// <summary>
/// What an item is built from (Item.initialize): a row of the item table joined with the chosen
/// quality row of the item database. type comes from the quality's drop mesh.
/// </summary>
[Serializable]
public class ItemGenerationData
{
	public int id;
	public string name;
	public UssableTypes type;
	public eWeaponTypes weaponType;
	public EffectData effect;
	public int iconID;
	public int meshID;
	public ItemModifierData[] modifiers = new ItemModifierData[0];
}
