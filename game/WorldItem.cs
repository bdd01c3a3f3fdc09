/*
 * An item lying in the world. On start it takes its sounds, voices, thumbnail and title from the
 * prefab prototype, then spawns a child model. Scroll IDs (TURN_INVISIBLE and above) use
 * ScrollIconFactory models and registration. Pickup removes it only when the inventory accepts the
 * item, and UpdateModel swaps the model after an effect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Boo.Lang.Runtime;
using System.Collections;

[Serializable]
public class WorldItem : WorldPickupable
{
	public ItemBase item;
	public bool pickUpDisabled;
	private GameObject go;
	
	public WorldItem()
	{
	}
	public override void  Start()
{
base.Start();
// The prototype from PrefabSndSet supplies the item's sound, voice, thumbnail and title values.
GameObject proto = PrefabSndSet.Get().GetProto(gameObject);
if (proto) 
{
    WorldItem itemInstantiator = (WorldItem) (proto.GetComponent(typeof(WorldItem)));
    item.soundOnUse = itemInstantiator.item.soundOnUse;
    item.Jake_voiceOnUse = itemInstantiator.item.Jake_voiceOnUse;
    item.Finn_voiceOnUse = itemInstantiator.item.Finn_voiceOnUse;
    item.Jake_voiceOnLearn = itemInstantiator.item.Jake_voiceOnLearn;
    item.Finn_voiceOnLearn = itemInstantiator.item.Finn_voiceOnLearn;
    item.guiThumbailSmall = itemInstantiator.item.guiThumbailSmall;
    item.title = itemInstantiator.item.title;
}
if (item == null) return;
InitWithItemBase();
}
public virtual void  InitWithItemBase()
{
Quaternion rotacio = Quaternion.identity;

// Rotation: HEROICO_ALHELY keeps identity, other IDs lie at 270 degrees on X, and scroll IDs are
// overridden just below to 180 degrees on Y.
if (item.itemID != ItemEnum.HEROICO_ALHELY) rotacio = Quaternion.Euler(270, 0, 0);
if (item.itemID >= ItemEnum.TURN_INVISIBLE) 
{
    rotacio = Quaternion.Euler(0, 180, 0);
    go =  (GameObject) (GameObject.Instantiate(ScrollIconFactory.Instance.GetModel(item.itemID), transform.position, rotacio));
    ScrollIconFactory.Instance.AddScroll(gameObject);
}
else go =  (GameObject) (GameObject.Instantiate(item.dropModel, transform.position, rotacio));

// Parenting the model moves it with the pickup and keeps it in go, so UpdateModel can destroy it.
go.transform.parent = transform;

}
public override void  FixedUpdate()
{
base.FixedUpdate();
}
public override void  PickUp()
{
if (!pickUpDisabled) 
{
    if (item.itemID >= ItemEnum.TURN_INVISIBLE) Tutorial.Get().ShowEnchidrion();
    ScrollIconFactory.Instance.RemoveScroll(gameObject);
    // The pickup stays in the world when GiveItem returns false. On success, quest progress is
    // reported by a substring of the object name before the base pickup runs.
    if (PlayerInventory.getInventory().GiveItem(item)) 
    {
        if (gameObject.name.Contains("Scroll") && KeyPerNPC.Get()) KeyPerNPC.Get().DidSomething(QuestObjectiveType.PAGES);
        if (gameObject.name.Contains("TreeTrunk") && KeyPerNPC.Get()) KeyPerNPC.Get().DidSomething(QuestObjectiveType.TREE_TRUNK);
        base.PickUp();
        GameObject.Destroy(gameObject);
    }
}
}
public override void  OnPickUpVoice()
{
// Scrolls already learned use the IfLearned voice of the current character instead of the usual
// pickup voice.
if (item.itemID >= ItemEnum.TURN_INVISIBLE && ScrollIconFactory.Instance.IsScrollLearned(item.itemID)) AudioManager.Get().playSound3D(PlayerController.getPlayer(), (!PlayerController.GetPlayerRef().IsFinn()) ? Jake_voiceOnPickIfLearned : Finn_voiceOnPickIfLearned);
else base.OnPickUpVoice();
}
public virtual void  UpdateModel()
{
GlobalEffectManager.Get().DropCommonEffect(CommonEffectsEnum.RANDOMIZE_SCROLL, Quaternion.identity, new Vector3(0.0f, 1.0f, 0.0f), this.transform.position);
GameObject.Destroy(go);
// The old model is destroyed now, and the coroutine waits 0.4 seconds before spawning the model
// for the current itemID.
StartCoroutine(SwitchModel());
}
public virtual IEnumerator SwitchModel()
{
yield return  new WaitForSeconds(0.4f);
go =  (GameObject) (GameObject.Instantiate(ScrollIconFactory.Instance.GetModel(item.itemID), transform.position, Quaternion.Euler(0, 180, 0)));
go.transform.parent = transform;
}
}
