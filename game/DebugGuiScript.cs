using UnityEngine;

/// <summary>
/// Debug choice of the quests the main and the second script start at; QuestSystem reads them
/// when hackStartingQuest1 or hackStartingQuest2 is set.
/// </summary>
[System.Serializable]
public class DebugGuiScript : MonoBehaviour
{
	[System.NonSerialized]
	public static int startingQuest1;
	[System.NonSerialized]
	public static int startingQuest2;
}
