/*
 * Teleports the player and companion to one fixed Transform that is set on the component, and
 * plays the wish-orb effect at both ends of the move. It follows the same three timed steps as the
 * random-target orb: Interacting locks input and hides the models, PlayEffectStart moves both
 * characters after 0.8 s, and PlayEffectEnd restores models, equipment and control after 0.6 s
 * more.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class WishOrbOnePointInteractuable : Interactuable 
{
	/// <summary>
	/// This field must be assigned, because PlayEffectStart reads its position after the first
	/// delay.
	/// </summary>
	public  Transform teleportPlace;
	private Vector3 nextTeleportingPlace;
	
	override public void Start()
	{
		base.Start();
		// The capsule collider is created at runtime, and its local center is lifted to y = 0.46.
		CapsuleCollider collider = (CapsuleCollider)gameObject.AddComponent(typeof(CapsuleCollider));
        Vector3 center = collider.center;
        center.y = 0.46f;
        collider.center = center;
	}
	
	override public void Interacting()
	{
		PlayerController.GetPlayerRef().SetFreeToAction(false);
		PlayerController.GetPlayerRef().EnableAction(false);
		PlayerController.GetPlayerRef().invisible = true;
		
		base.Interacting();
		GlobalEffectManager.Get().DropCommonEffect(CommonEffectsEnum.WISH_ORB, Quaternion.identity ,new Vector3(0, 0.5f,0), PlayerController.GetPlayerRef().transform.position);

		// Both animator hierarchies stay inactive until PlayEffectEnd turns them back on.
		PlayerController.GetPlayerRef().GetComponent<AnimationMachine>().animator.gameObject.SetActiveRecursively(false);
		PlayerController.GetPlayerRef().directCompanion.GetComponent<AnimationMachine>().animator.gameObject.SetActiveRecursively(false);
		StartCoroutine(PlayEffectStart());
	}
	
	virtual public IEnumerator PlayEffectStart()
	{
        yield return new WaitForSeconds(0.8f);
		// The target is read when the delay ends, not when the player interacts, so moving
		// teleportPlace during those 0.8 s changes where the characters land.
		nextTeleportingPlace =  this.teleportPlace.position;	
		PlayerController.GetPlayerRef().transform.position = nextTeleportingPlace;
		// The companion is placed 0.3 units along x and z from the player.
		PlayerController.GetPlayerRef().directCompanion.transform.position = nextTeleportingPlace + new Vector3(0.3f, 0, 0.3f);
		GlobalEffectManager.Get().DropCommonEffect(CommonEffectsEnum.WISH_ORB, Quaternion.identity ,new Vector3(0, 0.5f,0), PlayerController.GetPlayerRef().transform.position);
		// The restore phase starts from here, 0.6 s later.
		StartCoroutine(PlayEffectEnd());
	}
	
	virtual public IEnumerator PlayEffectEnd()
	{
        yield return new WaitForSeconds(0.6f);
        
        PlayerController.GetPlayerRef().GetComponent<AnimationMachine>().animator.gameObject.SetActiveRecursively(true);
        PlayerController.GetPlayerRef().directCompanion.GetComponent<AnimationMachine>().animator.gameObject.SetActiveRecursively(true);
        
        // Recursive activation also enabled these children, so they are hidden again.
        PlayerController.GetPlayerRef().GetComponent<AnimationMachine>().animator.transform.Find("Mask_1").active = false;
        PlayerController.GetPlayerRef().GetComponent<AnimationMachine>().animator.transform.Find("LifeGuard").active = false;
        
        PlayerController.GetPlayerRef().directCompanion.GetComponent<AnimationMachine>().animator.gameObject.SetActiveRecursively(true);
    	
    	// The sword and hand are re-equipped from the player's current active weapon and hand.
    	SwordEquipper.Get().SetSword(PlayerController.GetPlayerRef().GetActiveWeapon());
		HandEquipper.Get().SetHand(PlayerController.GetPlayerRef().GetActiveHand());
		
		// The companion's queued movements are cleared so it starts from the new position.
		PlayerController.GetPlayerRef().directCompanion.GetComponent<Symeria>().ClearMovements();
        PlayerController.GetPlayerRef().directCompanion.GetComponent<AnimationMachine>().animator.transform.Find("Mask_1").active = false;
        PlayerController.GetPlayerRef().directCompanion.GetComponent<AnimationMachine>().animator.transform.Find("LifeGuard").active = false;

		// IsFinn decides which character's ninja star is reached by a root-level name and which by
		// the full left-arm bone path.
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
		
		// The hand is disabled after SetHand, and then input and the idle animation are restored.
		HandEquipper.Get().DisableHand();
		PlayerController.GetPlayerRef().SetFreeToAction(true);
		PlayerController.GetPlayerRef().EnableAction(true);
		PlayerController.GetPlayerRef().PlayAnim("Idle");
		// Invisibility ends last, once control has been returned.
		PlayerController.GetPlayerRef().invisible = false;
	}	
	
}
