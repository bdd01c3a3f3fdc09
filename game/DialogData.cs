using System;
using UnityEngine;

/// <summary>
/// One queued quest dialogue line: the text is texts[script].texts[group].texts[entry] of
/// QuestSystem, said by passive (may be null); soundId below 0 means no voice.
/// </summary>
[Serializable]
public class DialogData
{
	public int script;
	public int group;
	public int entry;
	public GameObject passive;
	public int soundId = -1;

	public DialogData(int script, int group, int entry, GameObject passive)
	{
		this.script = script;
		this.group = group;
		this.entry = entry;
		this.passive = passive;
	}
}
