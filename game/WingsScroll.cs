/*
 * Turns the player's wings on with the Finn and Jake prefabs when the scroll activates, and off
 * again before the base deactivation.
 */
using UnityEngine;

public class WingsScroll : ScrollBase {
	
	public GameObject finnWings;
	
	public GameObject jakeWings;
	
	public override void 	Activate(ItemBase item)
	{
		base.Activate(item);

		PlayerController.GetPlayerRef().TurnWingsOn(true, finnWings,jakeWings);
		
	}
	
	public override	void Deactivate()
	{
		PlayerController.GetPlayerRef().TurnWingsOn(false, finnWings,jakeWings);
		base.Deactivate();
	}
}
