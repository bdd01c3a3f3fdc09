/*
 * Keeps a static handle to the inventory sheet, set when the GUI tree initializes it, and a static
 * link to the player's inventory that slots use when they take a button. Show and hide keep
 * showInventory in step with the sheet.
 */
using System;

/// <summary>
/// The inventory sheet: the equipment slots and the bag of the player's inventory.
/// </summary>
[Serializable]
public class UInventory : USprite
{
	[NonSerialized] private static UInventory instance;
	[NonSerialized] public static bool showInventory;
	[NonSerialized] public static PlayerInventory playerInventory;
	public UUssableContainer weapon;
	public UUssableContainer armor;
	public UUssableContainer helmet;
	public UUssableContainer boots;
	public UUssableContainer ring1;
	public UUssableContainer ring2;
	public UUssableContainer amulet;
	public UBag bag;

	public static UInventory getInstance() { return instance; }

	public static void setPlayerInventory(PlayerInventory inventory)
	{
		playerInventory = inventory;
		// Before the sheet is initialized, the inventory is only stored.
		if (instance != null) inventory.refreshUInventory();
	}

	public override void initialize()
	{
		base.initialize();
		instance = this;
	}

	public override void Show()
	{
		showInventory = true;
		base.Show();
	}

	public override void hide()
	{
		showInventory = false;
		base.hide();
	}
}
