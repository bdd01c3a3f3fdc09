/*
 * Shows a UAnimatedTexture as a GUI element. Size and clip are delegated to the texture, falling
 * back to 0 or an empty rect when none is assigned. update advances the animation after the base
 * update, and render draws it at rectum scaled by drawScale.
 */
using UnityEngine;

/// <summary>
/// Also runs in the editor, so the sprite animates without entering play mode.
/// </summary>
[ExecuteInEditMode]
public class UAnimatedSprite : UGUIObject
{
	public UAnimatedTexture	animatedSprite;
	
	public override void initialize()
	{
		base.initialize();
	}
	
	public	override	float	getWidth()
	{
		if(animatedSprite == null) return 0;
		return animatedSprite.getWidth();
	}
	
	public	override	float	getHeight()
	{
		if(animatedSprite == null) return 0;
		return animatedSprite.getHeight();
	}
	
	public override	void	setClip(Rect clip)
	{
		if(animatedSprite != null)
			animatedSprite.setClip(clip);
	}	
	
	public override		Rect	getClip()
	{
		Rect cRect = new Rect();
		if(animatedSprite == null) return cRect;
		return animatedSprite.getClip();
	}
	
	public override void  update(Vector3 tPosition , Vector3 tScale )
	{
		base.update(tPosition,tScale);
		if(animatedSprite != null)
			animatedSprite.update();
	}

	public override void render(Color parentColor)
	{
		animatedSprite.render(this.rectum ,this.drawScale);
		base.render(parentColor);
	}
	
	public override	void Main()
	{
	}
}
