using System;
using UnityEngine;

/// <summary>
/// A button: idle or hover texture by state, hoverLight over it while hovered or hardHover, and
/// content (texture, text, color) on top. UGUI sets the state and sends its clicks, to
/// eventHandler when set.
/// </summary>
[Serializable]
public class UButton : UGUIObject
{
	[Serializable]
	public class Content
	{
		public Texture texture;
		public string text = string.Empty;
		public Color color = Color.white;
	}

	public UClippedTexture idle = new UClippedTexture();
	public UClippedTexture hover = new UClippedTexture();
	public UClippedTexture hoverLight = new UClippedTexture();
	public Content content = new Content();
	public bool hardHover;
	public GUIStyle style = new GUIStyle();
	[NonSerialized] public MonoBehaviour eventHandler;
	private int state = UState.IDLE;

	public virtual int getState() { return state; }
	public virtual void setState(int newState) { state = newState; }
	public virtual void setEventHandler(MonoBehaviour handler) { eventHandler = handler; }

	public override float getWidth() { return idle.texture != null ? idle.texture.width : 0; }
	public override float getHeight() { return idle.texture != null ? idle.texture.height : 0; }

	public override void render(Color parentColor)
	{
		Color mixed = parentColor * color;
		GUI.color = mixed;
		bool over = state == UState.HOVER || state == UState.CLICKED;
		if (over && hover.texture != null) hover.render(rectum);
		else idle.render(rectum);
		if (over || hardHover) hoverLight.render(rectum);
		GUI.color = mixed * content.color;
		if (content.texture != null) GUI.DrawTexture(rectum, content.texture);
		if (!string.IsNullOrEmpty(content.text)) GUI.Label(rectum, content.text, style);
		base.render(parentColor);
	}
}
