/*
 * Takes its size from its texture's pixels, or zero without one, so the tree lays it out at that
 * size times its draw scale. It draws the texture tinted by the parent color times its own, then
 * its children on top.
 */
using System;
using UnityEngine;

/// <summary>
/// Draws sprite (a clipped texture) at its own size, tinted by color.
/// </summary>
[Serializable]
public class USprite : UGUIObject
{
	public UClippedTexture sprite = new UClippedTexture();

	public virtual void Start()
	{
		if (sprite == null) sprite = new UClippedTexture();
	}

	public virtual void setTexture(Texture texture)
	{
		sprite.texture = texture;
	}

	public override float getWidth() { return sprite != null && sprite.texture != null ? sprite.texture.width : 0; }
	public override float getHeight() { return sprite != null && sprite.texture != null ? sprite.texture.height : 0; }

	public override void render(Color parentColor)
	{
		GUI.color = parentColor * color;
		if (sprite != null) sprite.render(rectum);
		base.render(parentColor);
	}
}
