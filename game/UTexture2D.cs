using System;
using UnityEngine;

/// <summary>
/// A texture held by a data object of the GUI.
/// </summary>
[Serializable]
public class UTexture2D
{
	public Texture2D texture;
}
