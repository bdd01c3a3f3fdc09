/*
 * Pauses the editor at start when no QuestSystem.QS instance exists.
 */
using UnityEngine;

//------------------------------------
[System.Serializable]
public class DontLoadScene : MonoBehaviour {
	public void Start() {
		if (QuestSystem.QS == null)
			Debug.Break();
	}
}
