/*
 * Teleports the player and their companion to a random object tagged "TELEPORTING" when this
 * interactable is used. Interacting locks player input, marks the player invisible, drops a
 * wish-orb effect, hides both animator hierarchies and starts PlayEffectStart. After 0.8 s that
 * coroutine rebuilds the list of tagged positions, picks one, moves both characters there, drops a
 * second effect and starts PlayEffectEnd. After another 0.6 s, PlayEffectEnd shows the models
 * again, re-hides some child objects, re-equips and gives control back. The only state the steps
 * share is the position list and the chosen point.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class WishOrbInteractuable : Interactuable 
{
	/// <summary>
	/// Holds boxed Vector3 positions, so reading an entry needs a cast back to Vector3.
	/// </summary>
	UnityScript.Lang.Array teleportingPlaces;
	private	Vector3 nextTeleportingPlace;
	
	public WishOrbInteractuable()
    {
        teleportingPlaces = new UnityScript.Lang.Array();
    }
	override public void Start()
	{
		base.Start();
		// A collider is added at runtime on every Start, and its local center is raised to y =
		// 0.46.
		CapsuleCollider collider = (CapsuleCollider)gameObject.AddComponent(typeof(CapsuleCollider));
        Vector3 center = collider.center;
        center.y = 0.46f;
        collider.center = center;

	}
	
	virtual public void FindPlaces()
	{
		// A new list is built on every call, so each teleport sees only the tagged objects present
		// at that moment, and the list is empty if there are none.
		teleportingPlaces = new UnityScript.Lang.Array();
		
		GameObject[] places = GameObject.FindGameObjectsWithTag("TELEPORTING");
		foreach(GameObject place in places)	
		{
			teleportingPlaces.Add(place.transform.position);
		}
	
	}	
	
	override public void Interacting()
	{
		PlayerController.GetPlayerRef().SetFreeToAction(false);
		PlayerController.GetPlayerRef().EnableAction(false);
		PlayerController.GetPlayerRef().invisible = true;

		base.Interacting();
		GlobalEffectManager.Get().DropCommonEffect(CommonEffectsEnum.WISH_ORB, Quaternion.identity ,new Vector3(0, 0.5f,0), PlayerController.GetPlayerRef().transform.position);
		
		
		// The player and companion models stay hidden through the move, and PlayEffectEnd makes
		// them visible again.
		PlayerController.GetPlayerRef().GetComponent<AnimationMachine>().animator.gameObject.SetActiveRecursively(false);
		PlayerController.GetPlayerRef().directCompanion.GetComponent<AnimationMachine>().animator.gameObject.SetActiveRecursively(false);
		StartCoroutine(PlayEffectStart());
	}
	
	virtual public IEnumerator PlayEffectStart()
	{
        yield return new WaitForSeconds(0.8f);
		FindPlaces();
		
		if(teleportingPlaces.Count != 0)
		{
			// The integer overload excludes the upper bound, so with 3 places the index is 0, 1 or
			// 2.
			int nextIndex = Random.Range(0, teleportingPlaces.Count);
			nextTeleportingPlace = (Vector3)teleportingPlaces[nextIndex];	
		}
		else
			nextTeleportingPlace = new Vector3(10,0, 7);
			
		PlayerController.GetPlayerRef().transform.position = nextTeleportingPlace;
		// The companion lands 0.3 units along both x and z from the player.
		PlayerController.GetPlayerRef().directCompanion.transform.position = nextTeleportingPlace + new Vector3(0.3f, 0, 0.3f);
		GlobalEffectManager.Get().DropCommonEffect(CommonEffectsEnum.WISH_ORB, Quaternion.identity ,new Vector3(0, 0.5f,0), PlayerController.GetPlayerRef().transform.position);
		
		// The end phase is chained from here, so control comes back about 1.4 s after the
		// interaction.
		StartCoroutine(PlayEffectEnd());
	}
	
	virtual public IEnumerator PlayEffectEnd()
	{
        yield return new WaitForSeconds(0.6f);
		PlayerController.GetPlayerRef().GetComponent<AnimationMachine>().animator.gameObject.SetActiveRecursively(true);
		PlayerController.GetPlayerRef().directCompanion.GetComponent<AnimationMachine>().animator.gameObject.SetActiveRecursively(true);
		
        // Recursive activation turned on every child, so these named children must be switched
        // back off.
        PlayerController.GetPlayerRef().GetComponent<AnimationMachine>().animator.transform.Find("Mask_1").active = false;
        PlayerController.GetPlayerRef().GetComponent<AnimationMachine>().animator.transform.Find("LifeGuard").active = false;
        
        PlayerController.GetPlayerRef().directCompanion.GetComponent<AnimationMachine>().animator.gameObject.SetActiveRecursively(true);
        PlayerController.GetPlayerRef().directCompanion.GetComponent<Symeria>().ClearMovements();
        PlayerController.GetPlayerRef().directCompanion.GetComponent<AnimationMachine>().animator.transform.Find("Mask_1").active = false;
        PlayerController.GetPlayerRef().directCompanion.GetComponent<AnimationMachine>().animator.transform.Find("LifeGuard").active = false;
		
		//reposition sword
		SwordEquipper.Get().SetSword(PlayerController.GetPlayerRef().GetActiveWeapon());
		HandEquipper.Get().SetHand(PlayerController.GetPlayerRef().GetActiveHand());
		
		// Which ninja star sits on the root and which sits deep in the left-arm bone chain depends
		// on IsFinn. The two characters swap these paths.
		if(PlayerController.GetPlayerRef().IsFinn())
		{
	       PlayerController.GetPlayerRef().directCompanion.GetComponent<AnimationMachine>().animator.transform.Find("Ninja_star").active = false;
	       PlayerController.GetPlayerRef().GetComponent<AnimationMachine>().animator.transform.Find("b_LeftArm_00/b_LeftArm_01/b_LeftArm_02/b_LeftArm_03/b_LeftArm_04/b_LeftArm_05/b_LeftArm_06/Ninja_star").active = false;
		}
		else
		{
	       PlayerController.GetPlayerRef().GetComponent<AnimationMachine>().animator.transform.Find("Ninja_star").active = false;
	       PlayerController.GetPlayerRef().directCompanion.GetComponent<AnimationMachine>().animator.transform.Find("b_LeftArm_00/b_LeftArm_01/b_LeftArm_02/b_LeftArm_03/b_LeftArm_04/b_LeftArm_05/b_LeftArm_06/Ninja_star").active = false;
		}
		
		// DisableHand runs after SetHand has re-equipped the active hand.
		HandEquipper.Get().DisableHand();
		PlayerController.GetPlayerRef().SetFreeToAction(true);
		PlayerController.GetPlayerRef().EnableAction(true);
		
		PlayerController.GetPlayerRef().PlayAnim("Idle");
		// The invisible flag is cleared only after input and the idle animation have been
		// restored.
		PlayerController.GetPlayerRef().invisible = false;
	}	
	
}
