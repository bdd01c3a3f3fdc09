using UnityEngine;

/// <summary>
/// Marks a sign prefab (the mark shown over a quest entity); QuestSystem hands its object to
/// EntityMain.turnOnSign.
/// </summary>
[System.Serializable]
public class SignPrefab : MonoBehaviour
{
}
