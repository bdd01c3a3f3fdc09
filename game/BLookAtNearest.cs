using System;
using UnityEngine;

/// <summary>
/// On the player's camera: shifts the view from the player toward what it looks at. A quest
/// script's lookAt target is centred (or leaned toward by the given percent) until endScript;
/// otherwise the view leans toward the nearest living enemy in range by the shared percentage,
/// which is playerPercentage in normal play (0: the view stays on the player).
/// </summary>
[Serializable]
public class BLookAtNearest : MonoBehaviour
{
	[NonSerialized]
	public static float playerPercentage = 0;
	[NonSerialized]
	private static float percentage = playerPercentage;
	public float range = 10;
	public float speed = 2;
	private Vector3 restLocalPosition;
	private bool scripted;
	private Vector3 scriptedTarget;
	private float scriptedPercentage;

	public static void setPercentage(float newPercentage)
	{
		percentage = newPercentage;
	}

	public virtual void Start()
	{
		restLocalPosition = transform.localPosition;
	}

	public virtual void lookAt(Vector3 target)
	{
		lookAt(target, 100);
	}

	public virtual void lookAt(Vector3 target, int percent)
	{
		scripted = true;
		scriptedTarget = target;
		scriptedPercentage = percent;
	}

	public virtual void endScript()
	{
		scripted = false;
	}

	public virtual void LateUpdate()
	{
		Vector3 player = PlayerController.getPlayer().transform.position;
		Vector3 lean = Vector3.zero;
		if (scripted)
			lean = (scriptedTarget - player) * scriptedPercentage / 100;
		else if (percentage != 0)
		{
			GameObject nearest = GetNearestEnemy(player);
			if (nearest != null)
				lean = (nearest.transform.position - player) * percentage / 100;
		}
		lean.y = 0;
		Vector3 goal = restLocalPosition + transform.parent.InverseTransformDirection(lean);
		transform.localPosition = Vector3.Lerp(transform.localPosition, goal, Time.deltaTime * speed);
	}

	public virtual GameObject GetNearestEnemy(Vector3 from)
	{
		GameObject nearest = null;
		float best = range * range;
		UnityScript.Lang.Array enemies = EntityManager.getManager().GetEnemies();
		for (int i = 0; enemies != null && i < enemies.length; i++)
		{
			GameObject e = enemies[i] as GameObject;
			if (e == null || !((EntityMain)e.GetComponent(typeof(EntityMain))).IsAlive())
				continue;
			float d = SymeriaUtils.GetDist2D(from, e.transform.position);
			if (d < best)
			{
				best = d;
				nearest = e;
			}
		}
		return nearest;
	}
}
