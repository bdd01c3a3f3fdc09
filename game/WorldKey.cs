/*
 * A pickup that spawns dropModel as a child on start. When collected, it gives keyCount keys (1 by
 * default), shows the keys tutorial and destroys itself.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class WorldKey : WorldPickupable
{
	public int keyCount;
	public GameObject dropModel;

	public WorldKey()
	{
		keyCount = 1;
	}
	public override void  Start()
{
base.Start();
GameObject t =  (GameObject) (GameObject.Instantiate(dropModel, transform.position, Quaternion.identity));
t.transform.parent = transform;
}
public override void  FixedUpdate()
{
base.FixedUpdate();
}
public override void  PickUp()
{
base.PickUp();
Tutorial.Get().ShowKeys();
PlayerInventory.getInventory().GiveKeys(keyCount);
GameObject.Destroy(gameObject);
}
}
