using System;

/// <summary>
/// The spell (skill) sheet. showSkillSheet tells whether it is open.
/// </summary>
[Serializable]
public class USpellSheet : USprite
{
	[NonSerialized] private static USpellSheet instance;
	[NonSerialized] public bool showSkillSheet;

	public static USpellSheet getInstance() { return instance; }

	public override void initialize()
	{
		base.initialize();
		instance = this;
	}

	public override void Show()
	{
		showSkillSheet = true;
		base.Show();
	}

	public override void hide()
	{
		showSkillSheet = false;
		base.hide();
	}
}
