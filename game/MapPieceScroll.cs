/*
 * Turns the player's stills on with this scroll's animator while active, and off again on
 * Deactivate before ScrollBase clears the active scroll.
 */
using UnityEngine;

public class MapPieceScroll : ScrollBase
{
	[SerializeField]public Transform animator;

	public MapPieceScroll()
	{
	}

	public override void Activate(ItemBase item)
	{
		base.Activate(item);
		PlayerController.GetPlayerRef().TurnStillsOn(true, animator);
		
	}

	public override void Deactivate()
	{
		PlayerController.GetPlayerRef().TurnStillsOn(false, null);
		base.Deactivate();
	}
}
