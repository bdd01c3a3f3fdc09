using System;
using System.Collections;
using UnityEngine;
using Array = UnityScript.Lang.Array;

/// <summary>
/// The companions that exist, in the order they started. Companions outlive scene loads, so the
/// list does too; destroyed ones are skipped and dropped by the reset.
/// </summary>
[Serializable]
public class CompanionManager
{
	[NonSerialized]
	private static CompanionManager manager;
	[NonSerialized]
	private static Array companions = new Array();

	public static CompanionManager getManager()
	{
		if (manager == null)
			manager = new CompanionManager();
		return manager;
	}

	public virtual Array getList()
	{
		return companions;
	}

	public static Array getCompanions()
	{
		return companions;
	}

	public static void addCompanion(Symeria companion)
	{
		if (!((IList)companions).Contains(companion))
			companions.Push(companion);
	}

	/// <summary>
	/// Drops destroyed companions and adds those in the scene whose Start has not run yet.
	/// </summary>
	public static void ResetTheMissignCompnanionsThatNeverHaveBeenInitializedToTheArrayForEverAndEverAgainIfThePlayerNeedsToZalvonorDotCom()
	{
		for (int i = companions.length - 1; i >= 0; i--)
			if ((Symeria)companions[i] == null)
				companions.RemoveAt(i);
		foreach (UnityEngine.Object c in UnityEngine.Object.FindObjectsOfType(typeof(Symeria)))
			addCompanion((Symeria)c);
	}

	/// <summary>
	/// Before a level change: EntityManager turns them on again when the next level starts.
	/// </summary>
	public static void turnOff()
	{
		foreach (Symeria c in Alive())
			c.enabled = false;
	}

	/// <summary>
	/// While the player is locked the companions stand still.
	/// </summary>
	public static void lockCompanions(bool lockThem)
	{
		foreach (Symeria c in Alive())
		{
			c.enabled = !lockThem;
			if (lockThem && c.entityMain != null)
				c.entityMain.StopGoto();
		}
	}

	/// <summary>
	/// After the player is placed: each companion comes back to life beside the player.
	/// </summary>
	public static void respawnCompanions()
	{
		foreach (Symeria c in Alive())
			c.Respawn();
	}

	private static Symeria[] Alive()
	{
		ArrayList alive = new ArrayList();
		foreach (object o in companions)
			if ((Symeria)o != null)
				alive.Add(o);
		return (Symeria[])alive.ToArray(typeof(Symeria));
	}
}
