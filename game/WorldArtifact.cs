/*
 * A pickup creates its dropModel as a child and adds itself to a static per-level artifact count.
 * When picked up, it shows level-up feedback, gives keyCount artifacts to the inventory and
 * destroys itself.
 */
using UnityEngine;

[System.Serializable]
public  class WorldArtifact : WorldPickupable
{
	public int keyCount = 1;
	public GameObject dropModel;
	
	[System.NonSerialized] public static int artifactsOnThisLevel;
	[System.NonSerialized] public static int pickedArtifacts;
	
	override public void Start()
	{
		base.Start();
		// The model is created and counted only when the base class has not marked this pickup as
		// destroyed.
		if(!this.wasDestroyed)
		{
			GameObject model  = (GameObject)Object.Instantiate(dropModel, this.transform.position, Quaternion.identity);
			model.transform.parent = this.transform;
			artifactsOnThisLevel++;
		}
	}
	
	/// <summary>
	/// Static counters keep their values across scene loads, so they have to be reset before each
	/// level counts its artifacts.
	/// </summary>
	public static void ResetArtifactCount()
	{
		artifactsOnThisLevel = 0;
		pickedArtifacts = 0;
	}
	
	override public void FixedUpdate()
	{
		base.FixedUpdate();
	}	

	override public void PickUp()
	{	
		base.PickUp();
		PlayerController.GetPlayerEntity().DropLevelUpFeedback();
		PlayerInventory.getInventory().GiveArtifact(keyCount);	
	
		Object.Destroy(this.gameObject);
	}

}
