/*
 * Base class for objects the player uses by standing near them and pressing Fire1. Start fits the
 * bounding box to the children and copies sound references from the prefab proto. Update checks
 * the range each frame and calls Interacting, which subclasses override. Two statics let other
 * code ask whether the player is near any interactuable this frame and which kind it is.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Interactuable : MonoBehaviour {

	public bool interactionEnabled = true;
	protected float distanceToActivate = 1.1f;
	[System.NonSerialized]
	private static bool playerIsNextToInteractuable = false;
	public SoundLibrary onInteractVoice;
	public SoundLibrary onInteractSound;
	public SoundLibrary onSpendGold;
	// Onaction
	public SoundLibrary soundOnAction;
	public SoundLibrary Finn_voiceOnAction;
	public SoundLibrary Jake_voiceOnAction;

	// NotMoney
	public SoundLibrary notMoneySound; 
	public SoundLibrary Finn_voiceNotMoney; 
	public SoundLibrary Jake_voiceNotMoney;

	[System.NonSerialized]
	private static string interactuableType;
	[System.NonSerialized]
	private static bool nextOneResets = true;

	public virtual void Start () {
		// Set Child's Bounding Box
        CombineChildren.ModifyBoundingBox(gameObject);
		
		// GameObject proto
		GameObject proto = PrefabSndSet.Get().GetProto(gameObject);
		if(proto) {
			Interactuable res = (Interactuable)proto.GetComponent(typeof(Interactuable));
			if(res != null) {
				soundOnAction = res.soundOnAction;
				Finn_voiceOnAction = res.Finn_voiceOnAction; 
				Jake_voiceOnAction = res.Jake_voiceOnAction;
				notMoneySound = res.notMoneySound;
				Finn_voiceNotMoney = res.Finn_voiceNotMoney;
				Jake_voiceNotMoney = res.Jake_voiceNotMoney;
				onInteractVoice = res.onInteractVoice;
				onInteractSound = res.onInteractSound;
			}
		}
		
	}
	
	public virtual void Update () {


		// LateUpdate on every instance sets nextOneResets, so the first Update of the following
		// frame clears the shared flag before any instance sets it again. The flag therefore
		// reflects only the current frame.
		if(nextOneResets) {
			nextOneResets = false;
			playerIsNextToInteractuable = false;
		}
		
		if(interactionEnabled)
		if(!PlayerController.GetPlayerRef().IsLadyOn()) {
			// The player counts as in range under 1.1 units, checked only while the UI lacks
			// focus, IsLadyOn is false and interaction is enabled. interactuableType is never
			// cleared and keeps the last value set.
			if((PlayerController.GetPlayerRef().transform.position -  transform.position).magnitude < distanceToActivate && !UGUI.root.hasFocus) {
				playerIsNextToInteractuable = true;

				if(this is Chest) interactuableType = "Chest"; 
				
				if(this is KeyPerNPC 
				|| this is PrincessBubblegumNPC
				|| this is BillyNPC
				|| this is Commerce
				|| this is DoctorPrincessNPC) interactuableType = "Chat";
				
				if(this is WishOrbInteractuable 
					|| this is WishOrbOnePointInteractuable
					|| this is NeutralPortalBehaviour) interactuableType = "Portal";
				
				if(Input.GetButtonDown("Fire1")) {
					Interacting();
				}
			}
		}
	}

	public virtual void LateUpdate () {
		nextOneResets = true;
	}
	
	public static bool PlayerIsNextToInteractuable() {
		return playerIsNextToInteractuable;
	}
	
	public static string InteractuableType() {
		return interactuableType;
	}
	
	public virtual void Interacting () {
		AudioManager.Get().playSound3D(PlayerController.getPlayer(), onInteractVoice);
		AudioManager.Get().playSound3D(PlayerController.getPlayer(), onInteractSound);
	}
}
