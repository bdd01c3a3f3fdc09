/*
 * Draws a nine-slice panel with GUI.DrawTexture. The corners keep the size of topLeft, and the
 * edges and centre stretch to fill gridWidth by gridHeight. getWidth and getHeight clamp the size
 * to at least two corners and set the flags that render reads to decide whether the middle pieces
 * are drawn. render uses the flags from the last getWidth or getHeight call, and both start true.
 * gridOffset moves the drawn panel without being scaled.
 */
using UnityEngine;

public class U9Grid : UGUIObject {
	public	Texture	topLeft;
	public	Texture	topCenter;
	public	Texture	topRight;
	public	Texture	midLeft;
	public	Texture	midCenter;
	public	Texture	midRight;
	public	Texture	bottomLeft;
	public	Texture	bottomCenter;
	public	Texture	bottomRight;
	/// <summary>
	/// Requested size; values at or below two corners collapse to exactly two corners.
	/// </summary>
	public	float	gridWidth;									//get a empty grid with this size
	public	float	gridHeight;					
	/// <summary>
	/// Taken from topLeft in initialize; every corner piece is drawn at this size.
	/// </summary>
	protected float		cornerWidth;
	protected float		cornerHeight;
	private	Vector2		gridOffset;
	private	Rect			finalRect;
	private	bool		flagDrawCenterHorizontal;		//if width > corners width then we will draw middle elements
	private	bool		flagDrawCenterVertical;		//if height > corners height then we will draw middle elements
	//

	public U9Grid()
	{
		flagDrawCenterHorizontal = true;
		flagDrawCenterVertical = true;
	}
	
	public virtual	void	setGridOffset(float offx, float offy)
	{
		gridOffset.x = offx;
		gridOffset.y = offy;
	}
	
	public virtual	void	setGridOffset(Vector2 off)
	{
		gridOffset = off;
	}
	
	public override void initialize()
	{
		// topLeft must be assigned, because initialize reads its size.
		cornerWidth = topLeft.width;
		cornerHeight = topLeft.height;
		base.initialize();
	}
	
	public override float	getWidth()
	{
		float	res;
		// Example with 16-pixel corners: gridWidth 20 reports 32 and skips the centre column,
		// while gridWidth 100 reports 100.
		if(gridWidth > cornerWidth * 2)
		{
			flagDrawCenterHorizontal = true;
			res = gridWidth;
		}
		else
		{
			flagDrawCenterHorizontal = false;
			res = cornerWidth * 2;
		}
		return res;
	}
	
	public	override	float	getHeight()
	{
		float	res;
		if(gridHeight > cornerHeight * 2)
		{
			flagDrawCenterVertical = true;
			res = gridHeight;
		}
		else
		{
			flagDrawCenterVertical = false;
			res = cornerHeight * 2;
		}
		return res;
	}
	
	public override	void  update(Vector3 tPosition , Vector3 tScale )
	{
		base.update(tPosition, tScale);
	}
	
	/// <summary>
	/// Walks finalRect left to right and then top to bottom, placing each slice right after the
	/// previous one.
	/// </summary>
	public	override void	render(Color parentColor)
	{
		finalRect.x = rectum.x;
		finalRect.y = rectum.y;		
		finalRect.width = rectum.width;				
		finalRect.height = rectum.height;

		finalRect.x += gridOffset.x;	//not affected by enlarge or reduction
		finalRect.y += gridOffset.y;
		// Upper left (1).
		finalRect.height = cornerHeight * drawScale.y;
		finalRect.width = cornerWidth * drawScale.x;
		GUI.DrawTexture(finalRect, this.topLeft);
		
		// Upper center (2).
		if(flagDrawCenterHorizontal)
		{
			finalRect.x += finalRect.width;
			// The stretched centre width is gridWidth minus both corners, times drawScale; with
			// 100 and 16 that is 68 times the scale.
			finalRect.width = (gridWidth - (cornerWidth * 2)) * drawScale.x;
			GUI.DrawTexture(finalRect, this.topCenter);
		}
		// Upper right (3).
		finalRect.x += finalRect.width;
		finalRect.width = cornerWidth * drawScale.x;
		GUI.DrawTexture(finalRect, this.topRight);
		if(flagDrawCenterVertical)
		{
			// Middle left (4).
			finalRect.y += finalRect.height;
			finalRect.height = (gridHeight - (cornerHeight * 2)) * drawScale.y;
			// Each new row starts again at the left edge plus the offset.
			finalRect.x = rectum.x + gridOffset.x;
			finalRect.width = cornerWidth * drawScale.x;
			GUI.DrawTexture(finalRect, this.midLeft);
			// Middle center (5).
			if(flagDrawCenterHorizontal)
			{
				finalRect.x += finalRect.width;
				finalRect.width = (gridWidth - (cornerWidth * 2)) * drawScale.x;
				GUI.DrawTexture(finalRect, this.midCenter);
			}
			// Middle right (6).
			finalRect.x += finalRect.width;
			finalRect.width = cornerWidth * drawScale.x;
			GUI.DrawTexture(finalRect, this.midRight);
		}
		// Lower left (7).
		finalRect.y += finalRect.height;
		finalRect.height = cornerHeight * drawScale.y;
		finalRect.x = rectum.x + gridOffset.x;
		finalRect.width = cornerWidth * drawScale.x;
		GUI.DrawTexture(finalRect, this.bottomLeft);
		// Lower center (8).
		if(flagDrawCenterHorizontal)
		{
			finalRect.x += finalRect.width;
			finalRect.width = (gridWidth - (cornerWidth * 2)) * drawScale.x;
			GUI.DrawTexture(finalRect, this.bottomCenter);
		}
		// Lower right (9).
		finalRect.x += finalRect.width;
		finalRect.width = cornerWidth * drawScale.x;
		GUI.DrawTexture(finalRect, this.bottomRight);

		base.render(parentColor);
	}
}
