/*
 * Runs an NPC that identifies the selected item for a gold cost. Start copies sounds and messages
 * from the prefab prototype, when there is one, and adds a capsule collider. Interacting opens the
 * prompt and the chest and flags the player as identifying. Update keeps the prompt text in step
 * with the current selection. Identify checks gold and uses the item, and Cancel clears the flag
 * and closes the chest and popup.
 */
using System;
using UnityEngine;

[Serializable]
public class PrincessBubblegumNPC : Interactuable {
	Animation anim;
	public string everythingIdentified = "Princess Bubblegum:\nThere's nothing to identify in here";
	public string wannaIdentifyMessage = "Princess Bubblegum:\nDo you want me to identify that for you?";
	public string alreadyKnownMessage = "Princess Bubblegum:\nThat Enchiridion Page contains\n";
	public string insufficientGoldMessage = "Princess Bubblegum:\nSorry, you don't have enough gold.";
	public int cost = 50;

	ItemBase lastSelectedItem;
	bool showingNotEnough = false;
	int ignoreUpdates = 0;

	public override void Start () {
		base.Start ();
		anim = (Animation) GetComponent(typeof(Animation));
		
		// Copying from the prototype means edits to the prefab's text and sounds reach every
		// instance.
		GameObject proto = PrefabSndSet.Get().GetProto(this.gameObject);
		if(proto)
		{
			PrincessBubblegumNPC po = (PrincessBubblegumNPC) proto.GetComponent(typeof(PrincessBubblegumNPC));
			soundOnAction = po.soundOnAction;
			Finn_voiceOnAction = po.Finn_voiceOnAction;
			Jake_voiceOnAction = po.Jake_voiceOnAction;
			Finn_voiceNotMoney = po.Finn_voiceNotMoney;
			Jake_voiceNotMoney = po.Jake_voiceNotMoney;

			everythingIdentified = po.everythingIdentified;
			wannaIdentifyMessage = po.wannaIdentifyMessage;
			alreadyKnownMessage = po.alreadyKnownMessage;
			insufficientGoldMessage = po.insufficientGoldMessage;
		}
		
		
		// A new collider is added on each Start, centered at a height of 0.46.
		CapsuleCollider cc = (CapsuleCollider)  this.gameObject.AddComponent( typeof(CapsuleCollider) );
		float desiredY =0.46f;
		Vector3 auxVec = cc.center;
        auxVec.y = desiredY;
        cc.center = auxVec;
 
	}

	public override void Update () {
		// Idle plays whenever the "Interact" clip is not the one running.
		if (anim.clip.name != "Interact" || !anim.isPlaying)
			anim.CrossFade("Idle");
		ignoreUpdates--;
		// After Cancel sets the counter to 3, two frames return here and the third runs. This
		// keeps a closed popup from being reopened at once.
		if (ignoreUpdates > 0) return;
		base.Update();
		if (UPopChoice.Get().IsActive() && !showingNotEnough && !UChest.GetChest().closed && PlayerController.GetPlayerRef().IsIdentifying())
		{
			// Checked in order: everything learned, then an already learned selection, then the
			// identify offer.
			if (PlayerInventory.getInventory().IsEverythingLearned()) {
				UPopChoice.Get().Show(everythingIdentified, new DelegateCallable(Cancel), true);
			} else if (UTabIndexer.currentSelectedItem != null && ScrollIconFactory.Instance.IsScrollLearned(UTabIndexer.currentSelectedItem.itemID)){
					UPopChoice.Get().Show(alreadyKnownMessage + UTabIndexer.currentSelectedItem.title, new DelegateCallable(Cancel), true);
			} else {
				UPopChoice.Get().Show(wannaIdentifyMessage, new DelegateCallable(Identify), new DelegateCallable(Cancel));
			}
		}
	}

	public override void Interacting() {
		base.Interacting();
		if (anim.clip.name != "Interact" || !anim.isPlaying)
			anim.CrossFade("Idle");
		UPopChoice.Get().Show(wannaIdentifyMessage, new DelegateCallable(Identify), new DelegateCallable(Cancel));
		UPopChoice.Get().SetGold("" + cost);
		UChest.GetChest().Open(true);
		PlayerController.GetPlayerRef().SetIsIdentifying(true, cost);
	}
	
	public virtual void Identify()
	{
		Player player = PlayerController.GetPlayerRef().components;
		// On too little gold, the popup shows the cost and showingNotEnough stops Update from
		// overwriting the message until Cancel.
		if (player.gold < cost)
		{
			UPopChoice.Get().Show(insufficientGoldMessage, new DelegateCallable(Cancel), true);
			UPopChoice.Get().SetGold("" + cost);
			
			AudioManager.Get().playSound3D(PlayerController.getPlayer(),
			                               PlayerController.GetPlayerRef().IsFinn () ? Finn_voiceNotMoney : Jake_voiceNotMoney);
			showingNotEnough = true;
			return;
		}
		// With enough gold but no selection, nothing happens and the prompt stays open.
		if (UTabIndexer.currentSelectedItem == null) return;
		UTabIndexer.currentSelectedItem.use();
		anim.CrossFade("Interact");
		AudioManager.Get().playSound3D(this.gameObject, soundOnAction);
		AudioManager.Get().playSound3D(PlayerController.getPlayer(),
		                               PlayerController.GetPlayerRef().IsFinn () ? Finn_voiceOnAction : Jake_voiceOnAction);
		lastSelectedItem = null;
		// After use, the popup shows the item's title as now known, with only a cancel choice.
		UPopChoice.Get().Show(alreadyKnownMessage + UTabIndexer.currentSelectedItem.title, new DelegateCallable(Cancel), true);
	}

	public virtual void Cancel()
	{
		PlayerController.GetPlayerRef().SetIsIdentifying(false, 0);
		ignoreUpdates = 3;
		showingNotEnough = false;
		UChest.GetChest().Open(false);
		UPopChoice.Get().DelayedHide();
	}
}
