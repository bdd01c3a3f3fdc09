using System;
using UnityEngine;

/// <summary>
/// A texture drawn whole, or, when animation.animated, as the frameWidth by frameHeight window at
/// frameOffset (pixels from the top left); setClip narrows that to a part of it.
/// </summary>
[Serializable]
public class UAnimatedTexture
{
	[Serializable]
	public class FrameAnimation
	{
		public bool animated;
		public int frameWidth;
		public int frameHeight;
		public Vector2 frameOffset;
	}

	public Texture texture;
	public FrameAnimation animation = new FrameAnimation();
	private Rect clip;
	private Rect source;

	public virtual float getWidth()
	{
		if (animation.animated) return animation.frameWidth;
		return texture != null ? texture.width : 0;
	}

	public virtual float getHeight()
	{
		if (animation.animated) return animation.frameHeight;
		return texture != null ? texture.height : 0;
	}

	public virtual void setClip(Rect newClip) { clip = newClip; }
	public virtual Rect getClip() { return clip; }

	/// <summary>
	/// Works out the source window in texture pixels from the frame and the clip.
	/// </summary>
	public virtual void update()
	{
		source = animation.animated
			? new Rect(animation.frameOffset.x, animation.frameOffset.y, animation.frameWidth, animation.frameHeight)
			: new Rect(0, 0, getWidth(), getHeight());
		if (clip.width > 0 && clip.height > 0)
			source = new Rect(source.x + clip.x, source.y + clip.y, clip.width, clip.height);
	}

	public virtual void render(Rect position, Vector3 scale)
	{
		if (texture == null || texture.width == 0 || texture.height == 0) return;
		Rect r = position;
		if (clip.width > 0 && clip.height > 0)
			r = new Rect(position.x + clip.x * scale.x, position.y + clip.y * scale.y, clip.width * scale.x, clip.height * scale.y);
		float w = texture.width, h = texture.height;
		GUI.DrawTextureWithTexCoords(r, texture, new Rect(source.x / w, 1 - (source.y + source.height) / h, source.width / w, source.height / h));
	}
}
