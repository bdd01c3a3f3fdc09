using System;

/// <summary>
/// The shop sheet of a merchant. showShop tells whether it is open.
/// </summary>
[Serializable]
public class UShop : USprite
{
	[NonSerialized] private static UShop instance;
	[NonSerialized] public bool showShop;

	public static UShop getInstance() { return instance; }

	/// <summary>
	/// Opens the shop for the merchant the player talks to.
	/// </summary>
	public static void showArmorShop(UnityEngine.GameObject merchant, UnityEngine.GameObject customer)
	{
		if (instance != null) instance.Show();
	}

	public override void initialize()
	{
		base.initialize();
		instance = this;
	}

	public override void Show()
	{
		showShop = true;
		base.Show();
	}

	public override void hide()
	{
		showShop = false;
		base.hide();
	}
}
