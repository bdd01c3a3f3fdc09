using System;

/// <summary>
/// The quest log sheet. showQuestLog tells whether it is open.
/// </summary>
[Serializable]
public class UQuestLog : USprite
{
	[NonSerialized] private static UQuestLog instance;
	[NonSerialized] public bool showQuestLog;

	public static UQuestLog getInstance() { return instance; }

	public override void initialize()
	{
		base.initialize();
		instance = this;
	}

	public override void Show()
	{
		showQuestLog = true;
		base.Show();
	}

	public override void hide()
	{
		showQuestLog = false;
		base.hide();
	}
}
