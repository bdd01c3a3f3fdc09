/*
 * Instantiates a level prefab from resources under this object once each time the static
 * INIT_LEVEL flag is raised. Callers first set the level index and world through SetNextLevel,
 * then raise the flag. Update builds the resource path from the two values.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class DungeonSelector : MonoBehaviour
{
	public GameObject[] levels;

	[NonSerialized]
	private static int nextLevel;

	[NonSerialized]
	public static bool INIT_LEVEL;

	[NonSerialized]
	private static int world;

	public static void SetNextLevel(int _nextLevel, int world)
	{
		nextLevel = _nextLevel;
		DungeonSelector.world = world;
	}

	public virtual void Update()
	{
		if (!INIT_LEVEL)
		{
			return;
		}
		// Cleared first so that each request spawns only one level.
		INIT_LEVEL = false;
		// The index is zero-based and the suffix one-based: nextLevel 0 gives "_01".
		string levelSuffix = RuntimeServices.op_Addition("_0", nextLevel + 1);
		string worldName = null;
		// Worlds other than 0, 1 or 2 leave worldName null.
		if (world == 0)
		{
			worldName = "Garden";
		}
		else if (world == 1)
		{
			worldName = "Fire";
		}
		else if (world == 2)
		{
			worldName = "Dead";
		}
		// World 1 with nextLevel 2 gives "scenes/Fire_03".
		string objectPath = RuntimeServices.op_Addition(RuntimeServices.op_Addition("scenes/", worldName), levelSuffix);
		Debug.Log(RuntimeServices.op_Addition("Loading from resources: ", objectPath));
		UnityEngine.Object levelPrefab = Resources.Load(objectPath);
		GameObject level = (GameObject)UnityEngine.Object.Instantiate(levelPrefab);
		level.transform.parent = base.transform;
	}
}
