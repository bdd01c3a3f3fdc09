/*
 * Static helper that clones a prefab at a given position and rotation and returns the clone typed
 * as GameObject.
 */
using UnityEngine;

[System.Serializable]
public class InstantiateFactory : MonoBehaviour {

	public static GameObject Instantiate(GameObject prefab, Vector3 position, Quaternion rotation) {
        return (GameObject)Object.Instantiate(prefab, position, rotation);
    }
	
}
