using UnityEngine;

public class UArea : UGUIObject
{
	public Rect area;
	/// <summary>
	/// Right clicks over this area set mouseRButtonDenied so open menus are not closed.
	/// </summary>
	public bool	reactsToRightClick;// if true this object receives event from right mouse click down, this so menus doesn't go away
	
	//init protected variables
	protected int state;
	
	public UArea()
	{
		state = UState.IDLE;
	}
	
	// Initial setup.
	public override void initialize()
	{
		base.initialize();
	}
	
	public	override	float	getWidth()
	{
		return area.width;
	}
	
	public	override	float	getHeight()
	{
		return area.height;
	}
	
	public override		bool	isMouseOver()
	{
		return rectum.Contains(UGUIObject.mouse);
	}
	
	/// <summary>
	/// Checks the button first so the mouse test only runs on a press.
	/// </summary>
	public override		bool	isClicked()
	{
		bool res =	UGUIObject.mouseLDown;
		if(res)
		{
			res = isMouseOver();	//heavy
		}
		return res;
	}
	
	public override void  update(Vector3 tPosition , Vector3 tScale )
	{
		base.update(tPosition,tScale);

		bool bMouseOver = isMouseOver();//heavy
		bool clicked = false;
		bool lclicked = false;
		if(state != UState.DISABLED)
		{
			// Don't set it to be clicked, just set it to control
			if(bMouseOver)
			{
				if(UGUIObject.mouseLDown) clicked = true;
				if(UGUIObject.mouseRDown && reactsToRightClick) lclicked = true;
			}
		}
		
		// Clicks are marked as used by the interface only while the anchor and its parent are
		// enabled, so hidden areas let clicks reach the game.
		if(anchor.anchoredTo.enabled && anchor.anchoredTo.parent.enabled)
		{
			if(clicked)
				EntityManager.mouseLButtonDenied = true;
			if(lclicked)
				EntityManager.mouseRButtonDenied = true;
		}
	}

	public override void render(Color parentColor)
	{
		base.render(parentColor);
	}
}
