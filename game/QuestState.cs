/*
 * Five quest states, where DIALOG is numbered 4, after ENDED.
 */
using System;

[Serializable]
public enum QuestState
{
	NOT_STARTED = 0,
	STARTED = 1,
	COMPLETE = 2,
	ENDED = 3,
	DIALOG = 4,
}
