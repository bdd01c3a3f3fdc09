using System;

/// <summary>
/// Set when a game is started from the menu: the next level start rebuilds the quest scripts from
/// the player's saved quest data.
/// </summary>
[Serializable]
public class MapType
{
	[NonSerialized]
	public static bool needResetQS;
}
