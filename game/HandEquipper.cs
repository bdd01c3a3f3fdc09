/*
 * Keeps a static reference to the player's swappable hand meshes and shield. Awake collects them
 * from child SkinnedMeshRenderers and hides them. SetHand hides all hands and copies the chosen
 * hand's WeaponEquip weapon into the inventory of the player, or of the companion when the player
 * IsFinn. EnableHand shows one hand and hides the normal biped hand, then a 0.8 second coroutine
 * calls DisableHand to put the biped hand back and hide the rest.
 */
using UnityEngine;
using System.Collections;

public class HandEquipper : MonoBehaviour {

	/// <summary>
	/// Each index must line up with HandNames, because hands[j] is filled from handsName[j] and
	/// later indexed by (int)hand.
	/// </summary>
	public string[] handsName = {"jake_Gauntlet", "Jake_Punch_Axe", "Jake_Punch_Ball", "Jake_Punch_Fish", "Jake_Punch_yunque"};
	public GameObject[] hands;

	static HandEquipper self;
	GameObject shield;

	public static HandEquipper Get() { 
		return self;
	}

	// Use this for initialization
	public virtual void Awake () {
		// The most recent Awake wins, and Get returns null until one has run.
		self = this;
		hands = new GameObject[handsName.Length];

		Component[] components = GetComponentsInChildren(typeof(SkinnedMeshRenderer));
		
		for (int i = 0; i < components.Length; i++) {
			for (int j = 0; j < handsName.Length; j++) {
				// This is a substring match, so one renderer can fill several slots. A name with
				// no match leaves a null slot: SetHand and DisableHand skip null slots, while
				// EnableHand expects its slot filled.
				if (((SkinnedMeshRenderer)components[i]).gameObject.name.Contains (handsName[j])) {
					hands[j] = ((SkinnedMeshRenderer)components[i]).gameObject;
					hands[j].active = false;
				}
			}
		}

		shield = transform.Find ("Jake_Punch_Shield").gameObject;
		shield.active = false;
	}

	public virtual void SetHand (HandNames hand) {
		for (int i = 0; i < hands.Length; i++) 
			if (hands[i] != null)
				hands[i].active = false;

		// NONE only hides the hands and is never used as an index.
		if (hand != HandNames.NONE) {
			if (PlayerController.GetPlayerRef ().IsFinn ())
				PlayerController.GetPlayerRef ().directCompanion.components.inventory.weapon = ((WeaponEquip)hands [(int)hand].GetComponent (typeof(WeaponEquip))).weapon;
			else
				PlayerController.GetPlayerRef ().components.inventory.weapon [0] = ((WeaponEquip)hands [(int)hand].GetComponent (typeof(WeaponEquip))).weapon;
		}
			
		shield.active = false;
	}

	public virtual void EnableHand (HandNames hand) {
		Transform animator = ((AnimationMachine)PlayerController.GetPlayerRef().GetComponent(typeof(AnimationMachine))).animator;
		hands[(int)hand].active = true;
		if (animator.Find("Jake_Biped_Hand") != null)
			animator.Find("Jake_Biped_Hand").transform.active = false;

		StartCoroutine (TimedDisable());
	}

	public virtual IEnumerator TimedDisable() {
	    yield return new WaitForSeconds(0.8f);
		DisableHand ();
	}

	public virtual void DisableHand() {
		Transform animator = null;
		
		if (!PlayerController.GetPlayerRef ().IsFinn ())
			animator = ((AnimationMachine)PlayerController.GetPlayerRef ().GetComponent (typeof(AnimationMachine))).animator;
		else
			animator = ((AnimationMachine)PlayerController.GetPlayerRef ().directCompanion.GetComponent (typeof(AnimationMachine))).animator;

		// The biped hand is restored only when the animator was found and the player is neither
		// armored nor IsStillOn.
		if (animator != null && !PlayerController.GetPlayerRef ().IsArmored () &&
			!PlayerController.GetPlayerRef ().IsStillOn ())
			animator.Find ("Jake_Biped_Hand").transform.active = true;

		for (int i = 0; i < hands.Length; i++) 
			if (hands[i] != null)
				hands[i].active = false;

		shield.active = false;
	}

	public virtual void ActivateShield(bool active) {
		shield.active = active;
	}

	public virtual bool IsShieldActive() { 
		return (shield != null) ? shield.active : false; 
	}
}
