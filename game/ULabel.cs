using System;
using UnityEngine;

/// <summary>
/// A line of text; its size is the size of the text in style.
/// </summary>
[Serializable]
public class ULabel : UGUIObject
{
	public string text = string.Empty;
	public GUIStyle style = new GUIStyle();

	public virtual void setText(string newText)
	{
		text = newText;
	}

	public override float getWidth() { return style.CalcSize(new GUIContent(text)).x; }
	public override float getHeight() { return style.CalcSize(new GUIContent(text)).y; }

	public override void render(Color parentColor)
	{
		GUI.color = parentColor * color;
		GUI.Label(rectum, text, style);
		base.render(parentColor);
	}
}
