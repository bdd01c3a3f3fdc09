using System;

/// <summary>
/// The character sheet. showCharacterSheet tells whether it is open.
/// </summary>
[Serializable]
public class UCharacterSheet : USprite
{
	[NonSerialized] private static UCharacterSheet instance;
	[NonSerialized] public bool showCharacterSheet;

	public static UCharacterSheet getInstance() { return instance; }

	public override void initialize()
	{
		base.initialize();
		instance = this;
	}

	public override void Show()
	{
		showCharacterSheet = true;
		base.Show();
	}

	public override void hide()
	{
		showCharacterSheet = false;
		base.hide();
	}
}
