/*
 * Five group states, from START at 0 to NOT_WORKING_TRANSITION at 4.
 */
using System;

[Serializable]
public enum NPCFalsePlayersGroupState
{
	START = 0,
	IDLE_FOREVER = 1,
	NOT_WORKING_FIRST_TIME = 2,
	WORKING = 3,
	NOT_WORKING_TRANSITION = 4,
}
