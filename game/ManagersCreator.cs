using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class ManagersCreator : MonoBehaviour
{
	public GameObject[] prefabs;

	/// <summary>
	/// Each prefab is spawned once at root, under its prefab name, so later scenes find the
	/// existing copy by name and skip it.
	/// </summary>
	public virtual void Start()
	{
		for (int i = 0; prefabs != null && i < Extensions.get_length(prefabs); i++)
		{
			GameObject gameObject = prefabs[i];
			GameObject gameObject2 = gameObject ? GameObject.Find(gameObject.name) : null;
			if ((bool)gameObject && gameObject2 == null)
			{
				gameObject2 = (GameObject)UnityEngine.Object.Instantiate(gameObject);
				gameObject2.name = gameObject.name;
				gameObject2.transform.parent = null;
			}
		}
	}
}
