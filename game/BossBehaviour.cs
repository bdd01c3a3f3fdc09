using System;
using UnityEngine;

/// <summary>
/// A boss component outside EnemyBehaviour, as EntityMain and QuestSystem read it: its character,
/// title and BossState, set to WAITING and WORKING by EntityMain.EnemyWait/EnemyStopWaiting.
/// The bosses of this code (DeathBoss, FlameKing, GardenWitch) are EnemyBehaviours with isBoss
/// and are reached through EntityMain's enemy path instead.
/// </summary>
[Serializable]
[RequireComponent(typeof(EntityMain))]
public class BossBehaviour : MonoBehaviour
{
	public Enemy components;
	public string title = "";
	public bool IsABoss = true;
	private BossState state;

	public virtual void SetState(BossState newState)
	{
		state = newState;
	}

	public virtual BossState GetState()
	{
		return state;
	}

	public virtual float GetAngleLooking()
	{
		return transform.rotation.eulerAngles.y;
	}
}
