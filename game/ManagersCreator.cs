/*
 * At start, instantiates each prefab whose name matches no object already in the scene. Each copy
 * keeps the prefab's name and sits at the scene root, so a second run finds it and skips it.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class ManagersCreator : MonoBehaviour
{
	public GameObject[] prefabs;

	public virtual void Start()
	{
		for (int i = 0; prefabs != null && i < Extensions.get_length(prefabs); i++)
		{
			GameObject prefab = prefabs[i];
			// Null slots are skipped.
			GameObject instance = prefab ? GameObject.Find(prefab.name) : null;
			if ((bool)prefab && instance == null)
			{
				instance = (GameObject)UnityEngine.Object.Instantiate(prefab);
				instance.name = prefab.name;
				instance.transform.parent = null;
			}
		}
	}
}
