/*
 * Turns the player's stills effect on with this scroll's animator, and ends it only when the
 * player is not falling.
 */
using UnityEngine;

public class StillsScroll : ScrollBase {
	
	public Transform animator;
	
	public override void 	Activate(ItemBase item)
	{
		base.Activate(item);

		PlayerController.GetPlayerRef().TurnStillsOn(true, animator);
		
	}
	
	public override	void Deactivate()
	{
		
		// While the player is falling, neither the effect nor the base deactivation runs, so the
		// scroll stays active.
		if(!PlayerController.GetPlayerRef().IsFalling())
		{
			PlayerController.GetPlayerRef().TurnStillsOn(false, null);
			base.Deactivate();
		}
	}
}
