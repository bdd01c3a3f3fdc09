/*
 * Using the scroll locks the player's actions and turns armor on with the given reduction and
 * animator transform; Deactivate turns the armor off before the base cleanup.
 */
using UnityEngine;
using UnityScript.Lang;

public class JakesArmorScroll : ScrollBase {

	public Transform animator;
	public float reduction;

	public override void Activate(ItemBase item){
		base.Activate(item);
		PlayerController.GetPlayerRef().SetFreeToAction(false);
		
		// modify damage and delay too for player
		PlayerController.GetPlayerRef().TurnArmorOn(true, reduction, animator);
	}
	
	public override void Deactivate(){
		PlayerController.GetPlayerRef().TurnArmorOn(false, reduction, null);

		// Call overriden method
		base.Deactivate();	
	}

}
