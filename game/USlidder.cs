using System;
using UnityEngine;

/// <summary>
/// A bar with a value from 0 to 1: a click on it sets the value from the mouse and sends
/// OnChange.
/// </summary>
[Serializable]
public class USlidder : USprite
{
	public float value = 1;

	public override void update(Vector3 tPosition, Vector3 tScale)
	{
		base.update(tPosition, tScale);
		if (isClicked() && rectum.width > 0)
		{
			value = Mathf.Clamp01((mouse.x - rectum.x) / rectum.width);
			UGUI.sendEvent("OnChange", this);
		}
		sprite.percentage = value * 100;
	}
}
