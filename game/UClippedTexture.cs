using System;
using UnityEngine;

/// <summary>
/// A texture drawn cut on the right to percentage (0 to 100) of its width, as bars use it.
/// </summary>
[Serializable]
public class UClippedTexture
{
	public Texture texture;
	public float percentage = 100;

	public virtual void render(Rect r)
	{
		if (texture == null) return;
		GUI.BeginGroup(new Rect(r.x, r.y, r.width * Mathf.Clamp(percentage, 0, 100) / 100, r.height));
		GUI.DrawTexture(new Rect(0, 0, r.width, r.height), texture);
		GUI.EndGroup();
	}
}
