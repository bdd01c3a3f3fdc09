using System;

/// <summary>
/// One entry of the quest log: texts, the portal it opens, and its kill and item objectives (a
/// need of 0 means none), counted by the script that set them.
/// </summary>
[Serializable]
public class QuestLogData
{
	public int id;
	public string name;
	public string desc;
	public string nameMap;
	public GotoPlace portal = new GotoPlace();
	public QuestScript killsScriptRef;
	public int killsNeed;
	public int killsType;
	public int killsSubType;
	public int killsSubSubType;
	public int killsCount;
	public QuestScript itemsScriptRef;
	public int itemsNeed;
	public int itemsCount;

	public QuestLogData(int id)
	{
		this.id = id;
	}
}
