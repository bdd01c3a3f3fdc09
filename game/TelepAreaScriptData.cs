using System;
using UnityEngine;

/// <summary>
/// An area where a portal appears; used while a portal stands on it.
/// </summary>
[Serializable]
public class TelepAreaScriptData : MonoBehaviour
{
	public bool used;
}
