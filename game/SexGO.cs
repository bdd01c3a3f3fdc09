using System;
using UnityEngine;

/// <summary>
/// The player prefabs of one character class, one per body variant.
/// </summary>
[Serializable]
public class SexGO
{
	public GameObject[] prefab;
}
