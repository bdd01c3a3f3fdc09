/*
 * Holds a scene-wide list of prefabs and finds which prefab a game object was made from by
 * comparing names.
 */
using UnityEngine;

[System.Serializable]
public class PrefabSndSet : MonoBehaviour
{
	public GameObject[] prefabs;

	[System.NonSerialized]
	private static PrefabSndSet self;

	public static PrefabSndSet Get() 
	{
		return self;
	}

	public virtual void Start () 
	{
		self = this;
	}

	public virtual void Update () 
	{
	}

	public virtual GameObject GetProto (GameObject go) 
	{
		for (int i = 0; i < prefabs.Length; ++i) 
		{
			if ( prefabs[i] != null ) 
			{
				// Either name may contain the other; a length gap of at most 7 allows "Bat" to
				// match "Bat(Clone)".
				if ( (prefabs[i].name.Contains(go.name)) || go.name.Contains(prefabs[i].name) ) 
				{
					if ( Mathf.Abs(go.name.Length - prefabs[i].name.Length) <= 7 ) 
						return prefabs[i];
				}
			}
		}

		return null;
	}
}
