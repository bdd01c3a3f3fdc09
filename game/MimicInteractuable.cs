/*
 * On interaction, this disables further interaction and makes the sibling
 * MimicMonsterEnemyBehaviour aggressive.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class MimicInteractuable : Interactuable
{
	public MimicInteractuable()
	{
	}
	public override void  Interacting()
{
base.Interacting();
interactionEnabled = false;
MimicMonsterEnemyBehaviour behaviour = ((MimicMonsterEnemyBehaviour)GetComponent(typeof(MimicMonsterEnemyBehaviour)));
behaviour.GetAggresive();
}
}
