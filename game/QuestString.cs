using System;

/// <summary>
/// The texts of one quest script: groups of text keys, read as texts[group].texts[entry] and
/// passed through TextManager.
/// </summary>
[Serializable]
public class QuestString
{
	public Group[] texts;

	[Serializable]
	public class Group
	{
		public string[] texts;
	}
}
