/*
 * Turns the player's mask on while the scroll is active and off on Deactivate.
 */
using UnityEngine;

public class MaskScroll : ScrollBase
{
	public MaskScroll()
	{
	}

	public override void Activate(ItemBase item)
	{
		base.Activate(item);
		PlayerController.GetPlayerRef().TurnMaskOn(true);
		
	}
	
	public override void Deactivate()
	{
		PlayerController.GetPlayerRef().TurnMaskOn(false);
		base.Deactivate();
	}
}
