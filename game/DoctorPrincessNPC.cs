/*
 * A healer NPC offers to restore the player's full health for a gold cost, or just says the player
 * is healthy. Start copies sounds and messages from a prototype object. Interacting opens the
 * choice popup with Heal as its confirm callback. Heal either refuses for lack of gold, or charges
 * the player, heals them and plays the effect. Update keeps the idle animation running between
 * heals.
 */
using UnityEngine;

[System.Serializable]
public class DoctorPrincessNPC : Interactuable {
	private Animation anim;
	
	public string message = "Doctor Princess:\nDo you require healing?";
	public string insufficientGoldMessage = "Doctor Princess:\nSorry, you don't have enough gold";
	public string fullHealthMessage = "Doctor Princess:\nYou are healthy as a mule!";
	public int cost = 50;
	
	public override void Start() {
		base.Start();
		anim = (Animation) GetComponent(typeof(Animation));
		// The added capsule collider is raised to a center height of 0.46; its x and z keep their
		// defaults.
		CapsuleCollider c = (CapsuleCollider) gameObject.AddComponent(typeof(CapsuleCollider));
		c.center = new Vector3(c.center.x, 0.46f, c.center.z);
		
		// When a prototype is found, its sounds and messages replace this instance's own
		// serialized values.
		GameObject protoObj = PrefabSndSet.Get().GetProto(gameObject);
		if (protoObj) {
			DoctorPrincessNPC proto = (DoctorPrincessNPC) protoObj.GetComponent(typeof(DoctorPrincessNPC));
			soundOnAction = proto.soundOnAction;
			Finn_voiceOnAction = proto.Finn_voiceOnAction;
			Jake_voiceOnAction = proto.Jake_voiceOnAction;
			Finn_voiceNotMoney = proto.Finn_voiceNotMoney;
			Jake_voiceNotMoney = proto.Jake_voiceNotMoney;
			message = proto.message;
			insufficientGoldMessage = proto.insufficientGoldMessage;
			fullHealthMessage = proto.fullHealthMessage;
		}
	}

	public override void Update() {
		base.Update();
		// Falls back to Idle unless the clip named Interact is still playing, so a heal animation
		// is not cut short.
		if (anim.clip.name != "Interact" || !anim.isPlaying)
			anim.CrossFade("Idle");
	}
	
	public override void Interacting() {
		base.Interacting();
		anim.CrossFade("Idle");
		if (!PlayerController.GetPlayerEntity().GetCharacter().HealthIsFull())
			UPopChoice.Get().Show(message, new DelegateCallable(Heal), false);
		else
			UPopChoice.Get().Show(fullHealthMessage);
		UPopChoice.Get().SetGold("" + cost);
	}
	
	public virtual void Heal() {
		Player components = PlayerController.GetPlayerRef().components;
		// Exact change is enough: with cost 50 and gold 50 the heal goes through and gold drops to
		// 0.
		if (components.gold < cost) {
			AudioManager.Get().playSound3D(PlayerController.getPlayer(), notMoneySound);
			AudioManager.Get().playSound3D(PlayerController.getPlayer(), (PlayerController.GetPlayerRef().IsFinn())? Finn_voiceNotMoney : Jake_voiceNotMoney);
			UPopChoice.Get().Show(insufficientGoldMessage);
			UPopChoice.Get().SetGold("" + cost);
		} else {
			AudioManager.Get().playSound3D(gameObject, soundOnAction);
			AudioManager.Get().playSound3D(PlayerController.getPlayer(), (PlayerController.GetPlayerRef().IsFinn())? Finn_voiceOnAction : Jake_voiceOnAction);
			components.gold -= cost;
			anim.CrossFade("Interact");
			PlayerController.GetPlayerRef().components.ReplenishLife();
			// The heal effect is attached to the player at zero offset and destroyed after 2
			// seconds.
			GameObject.Destroy(GlobalEffectManager.Get().AttachCommonEffect(
				CommonEffectsEnum.HEAL, 
				new Vector3(0, 0, 0), 
				PlayerController.GetPlayerRef().transform), 
				2
			);
			UPopChoice.Get().Show(fullHealthMessage);
		}
	}
}
