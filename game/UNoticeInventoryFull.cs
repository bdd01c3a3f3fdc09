/*
 * The static show restarts the countdown from timeToShow and enables the notice. Each tree update
 * then counts it down and disables it at zero.
 */
using System;
using UnityEngine;

/// <summary>
/// Notice that the inventory is full, shown for timeToShow seconds.
/// </summary>
[Serializable]
public class UNoticeInventoryFull : USprite
{
	[NonSerialized] private static UNoticeInventoryFull instance;
	public float timeToShow = 3;
	private float timer;

	public static void show()
	{
		// Does nothing until initialize has set the instance.
		if (instance == null) return;
		instance.timer = instance.timeToShow;
		instance.enabled = true;
	}

	public override void initialize()
	{
		base.initialize();
		instance = this;
	}

	public override void update(Vector3 tPosition, Vector3 tScale)
	{
		base.update(tPosition, tScale);
		timer -= Time.deltaTime;
		if (timer <= 0) enabled = false;
	}
}
