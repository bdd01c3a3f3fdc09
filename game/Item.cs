using System;
using UnityEngine;

/// <summary>
/// A piece of loot from the item database (see DropSystemScript): equipment, potions, gold. Kept
/// apart from ItemBase, which is a scroll or a food.
/// </summary>
[Serializable]
public class Item : Ussable
{
	public int itemID;
	public int iconID;
	public int quantity = 1;
	public bool stackable;
	public bool allowInQuickbar;
	public int value;
	public UssableTypes type = UssableTypes.ANY;
	[NonSerialized]
	private UUssable ui;

	public override UssableTypes getType()
	{
		return type;
	}

	/// <summary>
	/// Halves the value when the player moves to another map.
	/// </summary>
	public virtual void devaluate()
	{
		value /= 2;
	}

	public virtual void setUIReference(UUssable reference)
	{
		ui = reference;
	}

	public virtual UUssable getUI()
	{
		return ui;
	}

	/// <summary>
	/// A copy of the same class with no UI; arrays such as modifiers are shared.
	/// </summary>
	public virtual Item Clone()
	{
		Item result = (Item)MemberwiseClone();
		result.ui = null;
		return result;
	}

	protected virtual void CloneProperties(Item itemToClone)
	{
		itemToClone.title = title;
		itemToClone.guiImage = guiImage;
		itemToClone.locked = locked;
		itemToClone.itemID = itemID;
		itemToClone.iconID = iconID;
		itemToClone.quantity = quantity;
		itemToClone.stackable = stackable;
		itemToClone.allowInQuickbar = allowInQuickbar;
		itemToClone.value = value;
		itemToClone.type = type;
	}

	/// <summary>
	/// Builds the item from a database row and its quality: title "quality name", icon, effect, and
	/// up to max modifiers, each present with its own chance and rolled between min and max. An
	/// ATT_MAIN modifier becomes the attribute of mainAttribute.
	/// </summary>
	public virtual bool initialize(ItemGenerationData gd, int qualityLevel, string qualityName, eStats mainAttribute, int playerLevel, float max)
	{
		itemID = gd.id;
		type = gd.type;
		iconID = gd.iconID;
		guiImage = DropSystemScript.getGUIImage(iconID);
		title = string.IsNullOrEmpty(qualityName) ? gd.name : qualityName + " " + gd.name;
		if (gd.effect != null)
			initializeEffect(gd.effect);
		UnityScript.Lang.Array mods = new UnityScript.Lang.Array();
		for (int i = 0; i < gd.modifiers.Length && mods.length < max; i++)
		{
			ItemModifierData md = gd.modifiers[i];
			if (UnityEngine.Random.Range(0f, 100f) >= md.chance)
				continue;
			Modifier m = new Modifier();
			m.modifierType = md.type == ModifierType.ATT_MAIN ? ModifierType.ATT_STRENGTH + (int)mainAttribute : md.type;
			m.points = Mathf.RoundToInt(UnityEngine.Random.Range(md.min, md.max));
			m.chances = md.effectChance;
			m.duration = md.duration;
			mods.Push(m);
		}
		applyEffectModifiers(mods);
		return true;
	}

	protected virtual void initializeEffect(EffectData eff)
	{
	}

	protected virtual void applyEffectModifiers(UnityScript.Lang.Array mods)
	{
	}

	/// <summary>
	/// TARGET_TYPE of an effect row is a set of bits: 1 the user's side, 2 its opponents.
	/// </summary>
	public static bool IsEffectTargetSelf(int targetType)
	{
		return (targetType & 1) != 0;
	}

	public static bool IsEffectTargetOponent(int targetType)
	{
		return (targetType & 2) != 0;
	}
}
