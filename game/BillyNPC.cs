/*
 * Weapon-upgrade NPC. Start copies voices and messages from the prefab proto, caches the Animation
 * and adds a capsule collider raised to y 0.7. Interacting, which the base class calls when the
 * player presses Fire1 nearby, upgrades the weapons or explains why it cannot.
 */
using UnityEngine;

[System.Serializable]
public class BillyNPC : Interactuable {

	private Animation anim;

	public string message = "Billy:\nYour weapons have been upgraded.";
	public string negativeMessage = "Billy:\nYou need to be level X to recieve an upgrade.";
	public string maxLevelMessage = "Billy:\nYou have reached your maximum power.";

	public override void Start () {
		base.Start ();
		
		// Get data from proto
		GameObject proto = PrefabSndSet.Get().GetProto(gameObject);
		if(proto) {
			BillyNPC n = (BillyNPC) proto.GetComponent(typeof(BillyNPC));
			Finn_voiceOnAction = n.Finn_voiceOnAction; 
			Jake_voiceOnAction = n.Jake_voiceOnAction;
			message = n.message;
			negativeMessage = n.negativeMessage;
            maxLevelMessage = n.maxLevelMessage;
		}
		
		anim = (Animation)GetComponent(typeof(Animation));

		// Add a capsule collider to avoid blocking path
		CapsuleCollider collider = (CapsuleCollider)gameObject.AddComponent(typeof(CapsuleCollider));
		Vector3 center = collider.center;
		center.y = 0.7f;
		collider.center = center;
	}
	
	public override void Update () {
		base.Update ();

	}
	public override void Interacting () {
		base.Interacting ();

		anim.CrossFade("Idle");

		// After the base voice and sound, an allowed upgrade plays this object's sound and the
		// Finn or Jake voice, shows GiveItem and then message. Otherwise a level below 9 gets
		// negativeMessage, and level 9 or more gets maxLevelMessage.
		if(PlayerController.GetPlayerRef().CanUpgradeWeapons()) {
			AudioManager.Get().playSound3D(gameObject, soundOnAction);
			AudioManager.Get().playSound3D(PlayerController.getPlayer(), PlayerController.GetPlayerRef().IsFinn() ? Finn_voiceOnAction : Jake_voiceOnAction);
			
			anim.CrossFade("GiveItem");
		
			PlayerController.GetPlayerRef().UpgradeWeapons();
			UPopChoice.Get().Show(message);
		} else {
			if(PlayerController.GetPlayerRef().components.level < 9) {
				UPopChoice.Get().Show(negativeMessage);
			} else {
				UPopChoice.Get().Show(maxLevelMessage);
			}
			
		}
	}


}
