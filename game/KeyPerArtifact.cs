/*
 * A barrier that destroys itself once the player has at least neededArtifacts artifacts, or, when
 * neededArtifacts is zero or less, once every artifact on the level is picked up. Interacting
 * while short of artifacts shows a popup.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class KeyPerArtifact : Interactuable
{
	private  float waitFor;
	public int neededArtifacts;

	public KeyPerArtifact()
	{
waitFor = 8;
}
public override void  Start()
{
base.Start();
CapsuleCollider cc = (CapsuleCollider) (gameObject.AddComponent(typeof(CapsuleCollider)));
// Vector3 is a struct, so the center is copied, raised to y 0.46 and written back; assigning
// cc.center.y directly wouldn't compile.
Vector3 center = cc.center;
center.y = 0.46f;
cc.center = center;
}
public override void  Update()
{
base.Update();
if (neededArtifacts <= 0) 
{
    if (WorldArtifact.artifactsOnThisLevel - WorldArtifact.pickedArtifacts == 0) GameObject.Destroy(gameObject);
}
else  if (PlayerInventory.getInventory().artifactsTOTAL >= neededArtifacts) GameObject.Destroy(gameObject);
}
public virtual void  NoFunc()
{
}
public override void  Interacting()
{
if (PlayerInventory.getInventory().artifactsTOTAL < neededArtifacts) UPopChoice.Get().Show("Key-per:\nYou haven\'t got the required artifacts. Go fetch them.", new DelegateCallable(NoFunc), true);
}
}
