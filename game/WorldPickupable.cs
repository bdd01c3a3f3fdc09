/*
 * Base for world pickups. Start copies sounds from the prefab prototype, and an entity already
 * recorded in Persistance at its original position is destroyed. Each FixedUpdate measures the
 * horizontal distance to the player, and within pickupDistance with the player on the ground it
 * calls PickUp. PickUp plays sound and voice, drops an effect and flags the position. Destruction
 * is left to subclasses.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class WorldPickupable : MonoBehaviour
{
	[NonSerialized]
private static float pickupDistance = 0.6f;
	private Vector3 originalPos;
	public SoundLibrary soundOnPick;
	public SoundLibrary Finn_voiceOnPick;
	public SoundLibrary Jake_voiceOnPick;
	public SoundLibrary Finn_voiceOnPickIfLearned;
	public SoundLibrary Jake_voiceOnPickIfLearned;
	protected  bool wasDestroyed;

	public WorldPickupable()
	{
	}
	public virtual void  Start()
{
gameObject.AddComponent(typeof(CombineChildren));
// The start position is the key for both ReportEntity and FlagEntity, so it is recorded before
// anything can move the object.
originalPos = transform.position;
GameObject proto = PrefabSndSet.Get().GetProto(gameObject);
if (proto) 
{
    WorldPickupable tempPickupable = (WorldPickupable) (proto.GetComponent(typeof(WorldPickupable)));
    soundOnPick = tempPickupable.soundOnPick;
    Finn_voiceOnPick = tempPickupable.Finn_voiceOnPick;
    Jake_voiceOnPick = tempPickupable.Jake_voiceOnPick;
    Finn_voiceOnPickIfLearned = tempPickupable.Finn_voiceOnPickIfLearned;
    Jake_voiceOnPickIfLearned = tempPickupable.Jake_voiceOnPickIfLearned;
}
if (Persistance.Get().ReportEntity(originalPos)) 
{
    GameObject.Destroy(gameObject);
    // Destroy takes effect only after the frame, so the flag stops FixedUpdate from picking the
    // object up in the meantime.
    wasDestroyed = true;
}
else CombineChildren.ModifyBoundingBox(gameObject);
}
public virtual void  FixedUpdate()
{
PlayerController player = PlayerController.GetPlayerRef();
Vector3 p = player.transform.position;
// Height is zeroed, so only horizontal distance counts. Example: player at (1, 5, 0), pickup at
// (1.5, 0, 0) gives 0.5 < 0.6, a pickup once the player is not in the air.
Vector3 V1 = new Vector3(p.x, 0, p.z) - new Vector3(transform.position.x, 0, transform.position.z);
float distance = V1.magnitude;
if (distance < pickupDistance && !player.IsOnAir() && !wasDestroyed) PickUp();
}
public virtual void  OnPickUpSound()
{
AudioManager.Get().playSound3D(PlayerController.getPlayer(), soundOnPick);
}
public virtual void  OnPickUpVoice()
{
AudioManager.Get().playSound3D(PlayerController.getPlayer(), (!PlayerController.GetPlayerRef().IsFinn()) ? Jake_voiceOnPick : Finn_voiceOnPick);
}
public virtual void  PickUp()
{
OnPickUpSound();
OnPickUpVoice();
GlobalEffectManager.Get().DropCommonEffect(CommonEffectsEnum.PICKUP, Quaternion.identity, new Vector3(0.0f, 0.5f, 0.0f), this.transform.position);
Persistance.Get().FlagEntity(originalPos);
// The base method does not destroy the object; the flag prevents repeated pickups.
wasDestroyed = true;
}
}
