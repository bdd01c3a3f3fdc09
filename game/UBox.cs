/*
 * Draws the background texture stretched over the element's rect. Its reported size is the
 * texture's size, or 0 when no texture is assigned.
 */
using UnityEngine;

public class UBox : UGUIObject
{
	public	Texture2D	background;
	public	float		leftBorder;
	public	float		topBorder;
	public	float		rightBorder;
	public	float		bottomBorder;

	public UBox()
	{
	}
	
	// Initial setup.
	public override void initialize()
	{
		UAnimatedTexture aT = new UAnimatedTexture();
		aT.texture = background;
		base.initialize();
	}
	
	public	override	float	getWidth()
	{
		if(!background) return 0.0f;
		return background.width;
	}
	
	public	override	float	getHeight()
	{
		if(!background) return 0.0f;
		return background.height;
	}
	
	public override void  update(Vector3 tPosition , Vector3 tScale )
	{
		base.update(tPosition, tScale);
	}
	
	public override void render(Color parentColor)
	{
		// Without a texture, nothing is drawn but children still render.
		if(background)
			GUI.DrawTexture(this.rectum, background);
		base.render(parentColor);
	}
}
