/*
 * Turns the player's rubber ring on while the scroll is active and off on Deactivate.
 */
using UnityEngine;

public class RubberRingScroll : ScrollBase
{
	public RubberRingScroll()
	{
	}

	public override void Activate(ItemBase item)
	{
		base.Activate(item);
		PlayerController.GetPlayerRef().TurnRubberRingOn(true);
	}

	public override void Deactivate()
	{
		PlayerController.GetPlayerRef().TurnRubberRingOn(false);
		base.Deactivate();
	}
}
